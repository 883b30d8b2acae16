/*
 * Holds the weapons of one player or bot and routes input to the selected one. While isFire is
 * set, Update calls Fire on the current weapon every frame, and that weapon's own canFire flag
 * limits the rate. Awake gives every weapon its wp back-reference before any Start runs. For the
 * player, it also loads 10 rounds into the first three weapons, and Start hides the shared
 * GlobalFire flare. The player's arm follows armRotator each frame, while AimAt points the arm at
 * a target.
 */
using UnityEngine;

public class WeaponController : MonoBehaviour {

    public bool isBot;
    public bool isActive;
    public Weapon[] weapons;
    public int defaultWeaponId;
    public Transform arm;
    public Transform armRotator;
    public int currentWeaponId;
    public bool isFire;
    public GameObject blood;
    public GameObject fireFlare;
    public Animator blinkerAnimator;
    // Use this for initialization
    void Awake()
    {
        if (!isBot)
        {
            weapons[0].WeaponFix();
            weapons[1].WeaponFix();
            weapons[2].WeaponFix();
        }
        // Each controller takes the blinker animator from the WeaponController on the player's
        // object. This lets a bot's hits trigger the player's health-loss animation.
        blinkerAnimator = FindObjectOfType<PlayerController>().GetComponent<WeaponController>().blinkerAnimator;
        foreach (Weapon _w in weapons)
        {
            _w.wp = this;
        }
    }

	// Use this for initialization
	void Start () {
        // Only the player's controller looks up and hides GlobalFire. A bot uses whatever
        // fireFlare was assigned to it.
        if (!isBot)
        {
            fireFlare = GameObject.Find("GlobalFire");
            fireFlare.SetActive(false);
        }
	}
	
	// Update is called once per frame
	void Update () {
        if (isFire)
        {
            Fire();
        }
        if (!isBot)
        {
            arm.rotation = armRotator.transform.rotation;
        }
    }

    public void SetFire(bool on)
    {
        isFire = on;
    }

    public void Fire()
    {
        weapons[currentWeaponId].Fire();
    }

    public void AimAt(Vector3 _v)
    {
        arm.LookAt(_v);
        float _x, _y, _z;
        _x = arm.rotation.eulerAngles.x;
        _y = arm.rotation.eulerAngles.y;
        // Roll is cleared after LookAt so the arm stays level.
        _z = 0;
        arm.rotation = Quaternion.Euler(new Vector3(_x,_y,_z));
    }

    /// <summary>
    /// Only index id is shown. An out-of-range id hides every weapon and leaves currentWeaponId and
    /// isActive unchanged.
    /// </summary>
    public void ChangeWeaponTo(int id)
    {
        for (int i = 0; i < weapons.Length; i++)
        {
            if (i == id)
            {
                weapons[i].SetActive(true);
                currentWeaponId = id;
                isActive = true;
            }
            else
            {
                weapons[i].SetActive(false);
            }
        }
        FindObjectOfType<PlayerController>().timer_Ammo = 0;
    }

    /// <summary>
    /// currentWeaponId is kept. Later Fire calls still reach the hidden weapon, which ignores them
    /// because it is inactive.
    /// </summary>
    public void ChangeWeaponToZERO()
    {
        for (int i = 0; i < weapons.Length; i++)
        {
            weapons[i].SetActive(false);
        }
    }
}
