/*
 * Displays another player from received snapshots. SetData records the pose at arrival and the new
 * target; Update then blends position and rotation toward the target over about 1/speed seconds,
 * playing an idle, run or strafe animation chosen from the movement direction. Weapon and fire
 * state from each snapshot go to the WeaponController, and firing switches off 0.3 s after the
 * latest shot message.
 */
using UnityEngine;
using System.Collections;

public class MultiPlayerController : MonoBehaviour {

    [HideInInspector]
    public string PlayerID;
    public Vector3 pos;
    public Vector3 rot;
    public GameObject ragdoll;
    public Animator anim;
    public float speed = 3f;
    bool triger = true;

    private Vector3 latestCorrectPos;
    private Quaternion latestCorrectRot;
    private Vector3 onUpdatePos;
    private Quaternion onUpdateRot;
    /// <summary>
    /// Blend progress, from 0 at each snapshot to 1 at the target. With speed 3 it reaches 1 after
    /// about a third of a second.
    /// </summary>
    private float fraction;
   
    private Rigidbody rb;
    private float moveAngle;

    int state;
    WeaponController WC;
    private int weaponID;
    private int currWeaponID;
    public bool isFire = false;
    public bool isDead = false;
    public GameObject[] flame;
    public TextMesh Nick;
    void Start() {
        WC = GetComponent<WeaponController>();
        rb = GetComponent<Rigidbody>();
        anim.Play("IDLE");
        Nick.text = PlayerID;
    }

    public void SetData(Vector3 pos, Vector3 rot,int weaponID, bool isFire)
    {
        // WC is set in Start, so a snapshot arriving before Start skips the fire update.
        if (WC != null) { 
        WC.SetFire(isFire);
        }
        if (isFire) {
            // Fire state is cleared 0.3 s after the latest shot message, so firing continues only
            // while messages keep arriving.
            StopCoroutine("CloseYourFire");
            StartCoroutine("CloseYourFire");
        }
        this.weaponID = weaponID;
        isDead = false;
        onUpdatePos = pos;
        onUpdateRot = Quaternion.Euler(rot);

        // Blending starts from the current pose, not the previous target, so a snapshot arriving
        // mid-blend continues from where the object is.
        latestCorrectPos = transform.position;
        latestCorrectRot = transform.rotation;
        fraction = 0;

        moveAngle = Vector3.Angle(onUpdatePos - latestCorrectPos, transform.forward);

        // Picks the animation from the movement direction relative to facing, using four 45-degree
        // cones. A move at exactly 45 degrees matches none and keeps the previous state.
        if (Vector3.Angle(onUpdatePos - latestCorrectPos, transform.forward) < 45)
        { state = 0; }

        if (Vector3.Angle(onUpdatePos - latestCorrectPos, -transform.forward) < 45)
        { state = 1; }

        if (Vector3.Angle(onUpdatePos - latestCorrectPos, transform.right) < 45)
        { state = 2; }

        if (Vector3.Angle(onUpdatePos - latestCorrectPos, -transform.right) < 45)
        { state = 3; }

    }

    IEnumerator CloseYourFire()
    {
        yield return new WaitForSeconds(0.3f);
        WC.SetFire(false);
    }
    void Update() {
        if (!isDead) { Moving(); }
    }

    IEnumerator Death() {
        anim.Play("Die_on_belt");
        yield return new WaitForSeconds(3.16f);
    }

    void Moving() {
       
        if (fraction < 1){ fraction += Time.deltaTime * speed;}
        // Vector3.Lerp and Quaternion.Lerp clamp the factor to 1, so fraction passing 1 does not
        // overshoot.
        transform.position = Vector3.Lerp(latestCorrectPos, onUpdatePos, fraction);
        transform.rotation = Quaternion.Lerp(latestCorrectRot, onUpdateRot, fraction);

        // Vector3 equality is approximate, so the idle animation plays once the blend has reached
        // the target.
        if (transform.position == onUpdatePos) 
        {
            anim.Play("Combat_Mode_Standing");
        }else
        {
            switch (state) {
                case 0:
                    anim.Play("Run");
                    break;
                case 1:
                    anim.Play("Run back");
                    break;
                case 2:
                    anim.Play("Moving_right");
                    break;
                case 3:
                    anim.Play("Moving_left");
                    break;
            }
        }
        // currWeaponID starts at 0, so an incoming weapon 0 causes no switch at first.
        if (currWeaponID != weaponID)
        { currWeaponID = weaponID; WC.ChangeWeaponTo(currWeaponID); }
    }

    public void Destroyer() {
        Destroy(gameObject);


    }
}
