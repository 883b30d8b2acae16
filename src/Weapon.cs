/*
 * One gun or launcher, held by either the player or a bot. Fire starts the FireAction coroutine,
 * which clears canFire, plays the animation, the fireP effect and the sound, and calls FireType to
 * apply the shot. It then waits shootDelay and either re-enables firing or, in single-player mode
 * with an empty magazine, starts the reload animation. FireType either casts a randomly offset ray
 * that damages bots, networked players or the player, or launches a grenade prefab. Update decays
 * the minigun spin, hides fireP and times out the shared flare through wp, the owning
 * WeaponController that sets that reference in its Awake.
 */
using UnityEngine;
using System.Collections;

public class Weapon : MonoBehaviour {

    public bool isBot;
    public bool hasSound;
    public bool isActive;
    public string weaponName;
    public int energy;
    public int bulletsInMag;
    public int bulletsMagSize;
    public Animation anim;
    public float shootDelay;
    public float rechargeDelay;
    public GameObject weaponObject;
    public bool canFire = true;
    AudioSource sound;
    public AudioClip soundFire;
    public AudioClip soundRecharge;

    /// <summary>
    /// FireType handles only 1 (raycast shot) and 2 (thrown projectile); any other value fires
    /// nothing.
    /// </summary>
    public int weaponType;
    public float weaponGranade_force;
    public float weaponGranade_forceH;
    public float weaponGranade_rotation;
    public GameObject bulletPrefab;
    public bool isFlare;
    public WeaponController wp;
    /// <summary>
    /// Counts frames, not seconds, after a flare hit. It is set to 10 and counted down in Update.
    /// </summary>
    int flareTime;
    /// <summary>
    /// Maximum random shift on each axis of the ray origin for raycast shots.
    /// </summary>
    public float OFFSET;

    public bool recharging = false;

    public bool isMiniGun;

    public Transform MiniGun_gun;
    public float MiniGun_speed;

    /// <summary>
    /// Current minigun barrel spin, in degrees per frame. Each shot adds 1.75 and Update decays it.
    /// </summary>
    private float _minigunA;

    public bool fireBall;
    public GameObject fireP;
    /// <summary>
    /// Seconds left before fireP is hidden again. Each shot sets it to _ft_max.
    /// </summary>
    private float _ft_s;
    private float _ft_max = 0.1f;

    public float BlinkTime;
    public GameObject BlinkedBullet;
    public GameObject BlinkedTimer;
    private MultiPlayerController MPC;

    [Header("Multiplayer_Setter")]
    public bool MultiPlayer;
    /// <summary>
    /// The networked-play controller, looked up once in Start. It may be null when no such object
    /// exists, which the single-player branch checks for.
    /// </summary>
    private PlayerIOController PIOC;

	// Use this for initialization
	void Start () {
        // Plays the fire animation at twice its authored speed.
        anim["Take 001"].speed = 2;
        sound = GetComponent<AudioSource>();

        PIOC = FindObjectOfType<PlayerIOController>();
	}


    public void SetActive(bool on)
    {
        if (on)
        {
            isActive = true;
        }
        else {
            isActive = false;
        }
        weaponObject.SetActive(on);
    }

    /// <summary>
    /// The canFire guard stops repeated calls, such as one per frame from WeaponController.Update,
    /// from stacking shots. FireAction clears canFire before its first yield.
    /// </summary>
    public void Fire()
    {
        if (isActive)
        {
            if (canFire)
            {
                StartCoroutine("FireAction");
            }
        }
    }

    /// <summary>
    /// The first branch is for single player and the second for multiplayer. Only the first branch
    /// plays the animation, uses up ammo and starts a reload.
    /// </summary>
    IEnumerator FireAction()
    {
        if (bulletsInMag > 0 && MultiPlayer == false)
        {
            canFire = false;

            if(PIOC != null)
            {
                PIOC.isActive3 = true;
            }
            print("mpFalse");

            anim.Play("Take 001");
            if (fireBall)
            {
                _ft_s = _ft_max;
                fireP.transform.Rotate(0,0,Random.Range(0,180));
                fireP.SetActive(true);
            }
            if (hasSound)
            {
                if(sound.clip.name != soundFire.name)
                {
                    sound.clip = soundFire;
                }
                sound.Play();
            }
            FireType();
            yield return new WaitForSeconds(shootDelay);
            if (MultiPlayer == false)
            {
                bulletsInMag--;
            }
            if (bulletsInMag == 0)
            {
                // The reload coroutine only animates. It leaves canFire false and bulletsInMag at
                // zero, so the weapon fires again only after something refills it, such as
                // WeaponRechargeNow or Shop.Buy.
                StartCoroutine("WeaponRecharge");
                print("recharging...");
            }
            else {
                canFire = true;
            }
        }

        if (bulletsInMag > 0 && MultiPlayer == true)
        {
            canFire = false;
            print("mpTrue");

            if (fireBall)
            {
                _ft_s = _ft_max;
                fireP.transform.Rotate(0, 0, Random.Range(0, 180));
                fireP.SetActive(true);
            }
            if (hasSound)
            {
                if (sound.clip.name != soundFire.name)
                {
                    sound.clip = soundFire;
                }
                sound.Play();
            }
            FireType();
            yield return new WaitForSeconds(shootDelay);
            // MultiPlayer was true when this branch was entered, so ammo is spent here only if the
            // flag is cleared during the wait.
            if (MultiPlayer == false)
            {
                bulletsInMag--;
            }
            // When the magazine is empty in this branch, canFire stays false and no reload starts.
            if (bulletsInMag == 0)
            {
                print("recharging...");
            }
            else
            {
                canFire = true;
            }
        }
    }

    public void WeaponFix()
    {
        // Sets the magazine to 10 whatever bulletsMagSize is.
        bulletsInMag = 10;
        if(gameObject.name == "w4")
        Debug.LogError("bulletsInMag");
    }

    /// <summary>
    /// Refills at once, without the reload animation or sound.
    /// </summary>
    public void WeaponRechargeNow()
    {
        canFire = true;
        bulletsInMag = bulletsMagSize;
        Debug.LogError("Recharged!!!");
    }

    IEnumerator WeaponRecharge()
    {
        canFire = false;
        recharging = true;
        if (hasSound)
        {
            if (sound.clip.name != soundRecharge.name)
            {
                sound.clip = soundRecharge;
            }
            sound.Play();
        }
        Vector3 pos = transform.localPosition;
        // Each half takes steps of rechargeDelay/10 until rechargeDelay/2 is reached, about five
        // steps, and waits rechargeDelay/20 after each. With rechargeDelay 2, the weapon drops by
        // about 0.05 per step, 0.25 in all, and the whole motion lasts about one second.
        for (float i = 0; i < rechargeDelay / 2; i += (rechargeDelay / 10))
        {
            transform.localPosition += new Vector3(0, (-0.05f * rechargeDelay / 2), 0);
            yield return new WaitForSeconds(rechargeDelay / 20);
        }

        for (float i = 0; i < rechargeDelay / 2; i += (rechargeDelay / 10))
        {
            transform.localPosition += new Vector3(0, (0.05f * rechargeDelay / 2), 0);
            yield return new WaitForSeconds(rechargeDelay / 20);
        }
        // Restoring the saved position cancels any leftover float drift from the two loops.
        transform.localPosition = pos;
    }

	// Update is called once per frame
	void Update () {
        if (isActive)
        {
            if (isMiniGun)
            {
                // The spin decays by 1.5% each frame and is capped at MiniGun_speed. A spin of 10
                // becomes 9.85 on the next frame.
                _minigunA *= 0.985f;
                if (_minigunA > MiniGun_speed)
                {
                    _minigunA = MiniGun_speed;
                }
                MiniGun_gun.Rotate(0,_minigunA,0);
            }
            if (fireBall)
            {
                if (_ft_s > 0)
                {
                    _ft_s -= Time.deltaTime;
                    if (_ft_s <= 0)
                    {
                        fireP.SetActive(false);
                    }
                }
            }
        }
        // The flare countdown runs even while this weapon is inactive, so a flare from a weapon
        // just switched away from still switches off.
        if (isFlare)
        {
            if (flareTime > 0)
            {
                flareTime--;
            }
            else {
                if (wp.fireFlare.activeSelf)
                {
                    wp.fireFlare.SetActive(false);
                }
            }
        }
	}

    void FireType()
    {
        if(weaponType == 1 && MultiPlayer == false)
        {
            if (isMiniGun)
            {
                _minigunA += 1.75f;
            }
            // Each axis gets an independent offset in [-OFFSET, OFFSET]. The offset moves the
            // ray's start point, which begins 0.25 units ahead, and leaves its direction straight
            // forward.
            float _ox = Random.Range(-1.0f, 1.0f) * OFFSET;
            float _oy = Random.Range(-1.0f, 1.0f) * OFFSET;
            float _oz = Random.Range(-1.0f, 1.0f) * OFFSET;
            Vector3 _o = new Vector3(_ox, _oy, _oz);

            Ray ray = new Ray(transform.position + (transform.forward * 0.25f) + _o, (transform.forward));
            RaycastHit hit;

            // Shots reach at most 100 units, and the projectile prefab below is spawned only when
            // the ray hits something.
            if (Physics.Raycast(ray, out hit, 100))
            {
                Debug.DrawLine(ray.origin, hit.point, new Color(1, 0, 0), 0.1f);
                if (isBot == true)
                {
                    if (hit.collider.tag == "Player")
                    {
                        PlayerController P = hit.transform.GetComponent<PlayerController>();
                        // Unity's integer Random.Range excludes its upper bound, so with energy 20
                        // the damage is 10 to 19.
                        P.player.health -= Random.Range(energy/2, energy);
                        // Triggers the health-loss animation when the remainder of health in
                        // hpPercentAmount-sized steps is below energy/2. For example, with
                        // hpPercentAmount 10 and energy 20, health 47 leaves 7, which is below 10,
                        // so it fires.
                        if((P.player.health % P.hpPercentAmount) < energy/2)
                        {
                            wp.blinkerAnimator.SetTrigger("RemHealth");
                        }
                    }
                    else if (isFlare)
                    {
                        flareTime = 10;
                        if (!wp.fireFlare.activeSelf)
                        {
                            wp.fireFlare.SetActive(true);
                        }
                        wp.fireFlare.transform.position = hit.point;
                    }
                }
                else {
                    if (hit.collider.tag == "bot")
                    {
                        hit.transform.GetComponent<Player>().health -= Random.Range(energy/2, energy);
                        Instantiate(wp.blood, hit.point, Quaternion.identity);
                    }
                    else if (hit.collider.tag == "mpbot")
                    {
                        // Damage to a networked player is sent through PIOC with the target's
                        // PlayerID and is skipped when that player is already dead. Blood spawns
                        // either way.
                        MPC = hit.transform.GetComponent<MultiPlayerController>();

                        if(MPC.isDead == false){
                            PIOC.ReceiveDamage(MPC.PlayerID, Random.Range(energy/2, energy));
                        }
                        Instantiate(wp.blood, hit.point, Quaternion.identity);
                    }
                    else if (isFlare)
                    {
                        flareTime = 10;
                        if (!wp.fireFlare.activeSelf)
                        {
                            wp.fireFlare.SetActive(true);
                        }
                        wp.fireFlare.transform.position = hit.point;
                    }
                }
                GameObject _boolet = (GameObject)Instantiate(bulletPrefab, (transform.position + transform.forward * 1), transform.rotation);
                _boolet.GetComponent<Rigidbody>().AddForce(transform.forward * weaponGranade_force + new Vector3(0,0.5f,0)* weaponGranade_forceH);
            }
        }
        else if (weaponType == 2)
        {
            print("granade");
            GameObject _boolet = (GameObject)Instantiate(bulletPrefab, (transform.position + transform.forward * 1), transform.rotation);
            // The launch force is forward force plus an upward push of 0.5 times
            // weaponGranade_forceH.
            _boolet.GetComponent<Rigidbody>().AddForce(transform.forward * weaponGranade_force + new Vector3(0, 0.5f, 0) * weaponGranade_forceH);
            _boolet.tag = "PlayerBullet";
            if (weaponGranade_rotation != 0)
            {
                float _rx = Random.Range(-1.0f, 1.0f) * weaponGranade_rotation;
                float _ry = Random.Range(-1.0f, 1.0f) * weaponGranade_rotation;
                float _rz = Random.Range(-1.0f, 1.0f) * weaponGranade_rotation;
                _boolet.GetComponent<Rigidbody>().AddTorque(new Vector3(_rx, _ry, _rz));
            }
            // The projectile is pointed at a spot 5 units straight ahead of the weapon.
            _boolet.transform.LookAt(transform.forward * 5 + transform.position);
            if (!isBot)
            {
                _boolet.GetComponent<WGranade>().byPlayer = true;
            }
        }
    }

}
