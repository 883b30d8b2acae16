/*
 * A pickup that, when a Player-tagged collider enters, shows the chosen magazine item and its shop
 * entry and lets the matching weapon fire. It then removes itself.
 */
using UnityEngine;

public class gunUP : MonoBehaviour
{
    public GameObject[] Weaponsmag;
    public GameObject[] Weaponsmagshop;
    public int weapon;

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            // An already unlocked slot leaves the pickup in place.
            if (!Weaponsmag[weapon].activeSelf)
            {
                Weaponsmag[weapon].SetActive(true);
                WeaponController WC = GameObject.Find("FPSController").GetComponent<WeaponController>();
                Weaponsmagshop[weapon].SetActive(true);

                // Weapon indices are one higher than the magazine arrays, so pickup 0 unlocks
                // weapons[1].
                WC.weapons[weapon+1].canFire = true;
                Destroy(gameObject);
            }
        }
    }
}
