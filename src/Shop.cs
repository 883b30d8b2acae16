/*
 * Drives an in-game weapon shop. Open copies the player's money and caches the WeaponController,
 * then refreshes the first three buttons. Buy charges the price, adds a full magazine of ammo to
 * the chosen weapon, and writes the new balance back to the PlayerController. GetShopPrefs and
 * SaveShopPrefs move the per-weapon purchase counts in mags between PlayerPrefs keys w1 to w7.
 * Saving also refills empty magazines and asks the player to refresh its GUI and score.
 */
using UnityEngine;

public class Shop : MonoBehaviour
{
    public string[] weaponName;
    public UnityEngine.UI.Image[] btnImg;
    public UnityEngine.UI.Text[] btnTxt;
    public UnityEngine.UI.Text[] btnTxt2;
    public int[] mags;
    public int[] price;
    public int money;
    private WeaponController wc;

    /// <summary>
    /// Open must run before Buy, because UpdateBtn reads the wc field that only Open sets. money is
    /// a local copy that is pushed back to the PlayerController only when a purchase succeeds.
    /// </summary>
    public void Open()
    {
        wc = GameObject.Find("FPSController").GetComponent<WeaponController>();
        money = GameObject.Find("FPSController").GetComponent<PlayerController>().money;
        UpdateBtn(0);
        UpdateBtn(1);
        UpdateBtn(2);
    }
    /// <summary>
    /// Entries mags[0] to mags[6] are filled from keys w1 to w7. A key that has never been saved
    /// reads as 0, so mags needs at least seven slots.
    /// </summary>
    public void GetShopPrefs()
    {
        mags[0] = PlayerPrefs.GetInt("w1");
        mags[1] = PlayerPrefs.GetInt("w2");
        mags[2] = PlayerPrefs.GetInt("w3");
        mags[3] = PlayerPrefs.GetInt("w4");
        mags[4] = PlayerPrefs.GetInt("w5");
        mags[5] = PlayerPrefs.GetInt("w6");
        mags[6] = PlayerPrefs.GetInt("w7");
    }

    public void SaveShopPrefs()
    {
        PlayerPrefs.SetInt("w1", mags[0]);
        PlayerPrefs.SetInt("w2", mags[1]);
        PlayerPrefs.SetInt("w3", mags[2]);
        PlayerPrefs.SetInt("w4", mags[3]);
        PlayerPrefs.SetInt("w5", mags[4]);
        PlayerPrefs.SetInt("w6", mags[5]);
        PlayerPrefs.SetInt("w7", mags[6]);

        WeaponController WC = GameObject.Find("FPSController").GetComponent<WeaponController>();
        for (int i = 0; i < WC.weapons.Length; i++)
        {
            if (WC.weapons[i].bulletsInMag == 0 && WC.weapons[i])
            {
                WC.weapons[i].WeaponRechargeNow();
            }
        }

		// The coroutine is started by its name, so PlayerController must define a coroutine method
		// called UpdateWGUIALL.
		GameObject.Find ("FPSController").GetComponent<PlayerController>().StartCoroutine("UpdateWGUIALL");
		GameObject.Find ("FPSController").GetComponent<PlayerController>().UpdateScore();
    }

    public void Buy(int id)
    {
        WeaponController WC = GameObject.Find("FPSController").GetComponent<WeaponController>();
        // A purchase is allowed when money equals the price exactly.
        if (money >= price[id])
        {
			LANRIDORFlurry.Instance.pSetEventKeyVal("Buy Item",id.ToString());
            // A partly used magazine is first topped up and then a whole magazine is added on top.
            // With a magazine size of 30 and 5 rounds left, bulletsInMag becomes 30 and then 60.
            if (WC.weapons[id].bulletsInMag < WC.weapons[id].bulletsMagSize)
            {
                WC.weapons[id].bulletsInMag = WC.weapons[id].bulletsMagSize;
            }
            // This purchase count is what SaveShopPrefs persists.
            mags[id]++;
            money -= price[id];
            GameObject.Find("FPSController").GetComponent<PlayerController>().money = money;
            WC.weapons[id].bulletsInMag = WC.weapons[id].bulletsInMag + WC.weapons[id].bulletsMagSize;
            WC.weapons[id].canFire = true;
            UpdateBtn(id);
        }
    }

    void UpdateBtn(int id)
    {
        btnTxt[id].text = weaponName[id];
        btnTxt2[id].text = wc.weapons[id].bulletsInMag.ToString();
        // Text turns white when the item is affordable and dull red when it is not, based on the
        // money value copied in Open.
        if (money >= price[id])
        {
            btnTxt[id].color = new Color(1, 1, 1);
        }
        else {
            btnTxt[id].color = new Color(0.75f, 0.25f, 0.25f);
        }
    }
}
