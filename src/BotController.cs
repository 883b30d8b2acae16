/*
 * Runs one enemy through three states held in state: 2 patrols random Wp-tagged objects, 0 chases
 * the player on the NavMeshAgent, and 1 stands and fires through WeaponController. Start
 * increments GameController.botNum, and Death and the off-navmesh removal decrement it again. Once
 * Death clears isActive, Update only counts DeathTimer down to destruction, while DeathAction
 * credits the player with a kill and 25 money.
 */
using UnityEngine;

public class BotController : MonoBehaviour {
	public bool isActive = true;
	public int health;
	Transform player;
	Vector3 p_dv;
    NavMeshAgent agent;
    public bool IsBos = false;
	public int state;
	public WeaponController weapons;
	public GameObject[] weaponsMesh;
	public GameObject[] Wp;
	public GameObject WpCur;
	public GameObject PrevWp;

	public float RayRange;
	
	public GameObject coin;
	public Animation anim;
	public Animator animator;
	public GameObject BotRagDoll;

	public GameObject sndDeath;
	public float DeathTimer = 0;
	public int botID;
	public Material[] Shaders;
    public SkinnedMeshRenderer meshObj;

    /// <summary>
    /// The chase raycast combines these masks with |, so the ray stops at whichever of the two
    /// layers it meets first; bullet starts equal to playerlayer.
    /// </summary>
    private static LayerMask playerlayer = (1 << 8);
    private static LayerMask envi = (1 << 10);
    public static LayerMask bullet = playerlayer;

	int weaponIndex;

    GameController gm;
    void Start()
    {
        gm = FindObjectOfType<GameController>();
        RayRange = 15;
        state = 2;
		Wp = GameObject.FindGameObjectsWithTag("Wp");
        WpCur = Wp[Random.Range(0, Wp.Length)];
        GameObject.Find("GameController").GetComponent<GameController>().botNum += 1;
       
        player = GameObject.Find("FPSController").transform;
        agent = GetComponent<NavMeshAgent>();
		p_dv = Vector3.zero;
		
		// Integer Random.Range excludes the upper bound, so weaponIndex is 0 to 3; it indexes
		// weaponsMesh and picks the weapon fired in state 1.
		weaponIndex = Random.Range(0, 4);
	}
	
	void Update () {	
	
		if (isActive){
			if (state == 0) {
				agent.speed = Random.Range (5, 7);
				weaponsMesh [weaponIndex].SetActive (true);
				animator.Play ("Run");
				if (!agent.isActiveAndEnabled)
					agent.Resume ();	
				if (agent.isActiveAndEnabled) {
					if (agent.isOnNavMesh) {
						agent.SetDestination (player.position + p_dv);
					} else {
						gm.botNum -= 1;
						Destroy (this.gameObject);
					}
				}
				
				// Within 30 units, every 10th frame, the bot turns toward the player and casts a ray at
				// it; a ray that reaches the player within RayRange makes the bot stand and fire.
				if(Vector3.Distance(transform.position, player.position) < 30)
				if (Time.frameCount % 10 == 0) {
					transform.LookAt (player.position);
					float y = transform.rotation.eulerAngles.y;
					transform.rotation = Quaternion.Euler (new Vector3 (0, y, 0));
					RaycastHit hit = new RaycastHit ();
					
					Vector3 heading = player.position - transform.position;
					heading.Normalize ();
					if (Physics.Raycast (transform.position, heading, out hit, RayRange, playerlayer | envi) && hit.collider.gameObject == player.gameObject)
						state = 1;
				}
				// Every 80 frames the chase target shifts by up to 3 units on x and z.
				if (Time.frameCount % 80 == 0) {
					float t = 3;
					p_dv = new Vector3 (Random.Range (-1f, 1f) * t, 0, Random.Range (-1f, 1f) * t);
				}
			}
			if (state == 1) {
				agent.Stop ();
				// Turning and firing run only every third frame, and each time there is a 1 in 5
				// chance to fire and a 1 in 30 chance to go back to chasing.
				if (Time.frameCount % 3 == 0) {
					
					transform.LookAt (player.position);
					float y = transform.rotation.eulerAngles.y;
					transform.rotation = Quaternion.Euler (new Vector3 (0, y, 0));
					
					if (Random.Range (0, 5) == 1) {
						weapons.Fire ();
						weapons.AimAt (player.position + new Vector3 (Random.Range (-0.5f, 0.5f), Random.Range (-0.5f, 0.5f), Random.Range (-0.5f, 0.5f)));
						weapons.ChangeWeaponTo (weaponIndex);
						// Weapon ids 0 and 1 share the belt firing animation, 3 plays the standing
						// one, and 2 plays none.
						if (weapons.currentWeaponId == 0) {
							animator.Play ("Fire_Belt");
						}
						if (weapons.currentWeaponId == 1) {
							animator.Play ("Fire_Belt");
						}
						if (weapons.currentWeaponId == 3) {
							animator.Play ("Fire_standing");
						}
					}

					if (Random.Range (0, 30) == 1) {
						state = 0;
						agent.Resume ();
					}
				}
			}
			if (state == 2) {
				agent.speed = Random.Range (2, 4);
				anim.Play ("walk");
				agent.SetDestination (WpCur.transform.position);
				// Within 4 units of the target, new waypoints are drawn until one differs from the
				// previous, so this loop ends only if the scene has at least two Wp objects.
				if (agent.remainingDistance < 4) {
					
					PrevWp = WpCur;
					WpCur = Wp[Random.Range(0, Wp.Length)].gameObject;
					while (PrevWp == WpCur){
						WpCur = Wp[Random.Range(0, Wp.Length)].gameObject;
					}
				}
				// A bot that sees the player leaves patrol to chase it.
				if (CanSeePlayer ())
					state = 0;
			}
		}else{
			DeathTimer-= Time.deltaTime;
			// Destruction happens once no more than one frame's delta remains, so the 5 seconds
			// set by Death end about a frame early.
			if (DeathTimer <= Time.deltaTime) Destroy(gameObject);
		}
	}

	public void Resume(){
	}
	void OnTriggerEnter(Collider other){
		// PrevWp is overwritten on every trigger, but a new waypoint is drawn only while
		// patrolling and only for colliders named Wp.
		PrevWp = WpCur;
		if (state == 2)
		if (other.name == "Wp"){
			WpCur = Wp[Random.Range(0, Wp.Length)].gameObject;

			while (PrevWp == WpCur){
				WpCur = Wp[Random.Range(0, Wp.Length)].gameObject;
			}
		}
	}

	public void Death () {
		agent.Stop();
        DeathTimer = 5;
		// A roll of 2, 3 or 4 out of 0 to 4 gives a 3 in 5 chance of spawning the death sound
		// object.
		if (Random.Range(0,5) > 1){Instantiate(sndDeath, transform.position, Quaternion.Euler(Vector3.zero));Debug.LogError("ddddddddiiiiiiiiiiiiiiiieeee");}
		GameObject.Find ("GameController").GetComponent<GameController> ().botNum -= 1;
		isActive = false;
		DeathAction ();
		anim.Play("death");
	}

	void DeathAction () {
		player.GetComponent <PlayerController> ().mission_Kills ++;
		player.GetComponent <PlayerController>().money += 25;
		player.GetComponent <PlayerController> ().UpdateScore ();
		Debug.LogWarning ("kill bot");
		Debug.LogWarning ("delete bot");	
	}

	/// <summary>
	/// Returns true when the player is within 10 units and less than 90° off forward. Otherwise it
	/// returns true when the player is within 15° and is the first collider on an unmasked ray of
	/// length RayRange.
	/// </summary>
	bool CanSeePlayer(){
		Vector3 heading = player.transform.position - transform.position;
		if (Vector3.Angle(heading, transform.forward) < 90 && Vector3.Distance(transform.position, player.transform.position) <= 10)
		{
			return true;
		}

		if (Vector3.Angle (heading, transform.forward) < 15) {
			RaycastHit hit = new RaycastHit ();
			if (Physics.Raycast (transform.position, heading, out hit, RayRange)) {
				if (hit.collider.gameObject == player.gameObject) {
					return true;
				}else{
					return false;
				}
			}else{
				return false;
			}
		}else{ 
			return false;
		}
	}
}
