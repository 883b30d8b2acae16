/*
 * Runs the local player's mission logic and HUD. Each frame it blinks the low-ammo and low-time
 * warnings and counts down mission_Timer while active, and every fifth frame it checks the enabled
 * goals (distance, kills, timer, destruction, capture) and ends the round with Win or Lose. Every
 * twentieth frame it refreshes ammo, health, mission and weapon texts from WeaponController and
 * Player. Win and Lose clear isActive, pause time, show the GameController result screen, save
 * score and progress to PlayerPrefs and send StopController. In deathmatch, Death reports to
 * PlayerIOController instead and ResurrectMP respawns.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PlayerController : MonoBehaviour
{
    public bool isActive;
    public int money;

    public bool missionFlag_Kills;
    public int missionFlag_KillsNeed;

    public bool missionFlag_ObjectDestruction;
    public int missionFlag_ObjectDestructionNeed;

    public Text killnum;

    public int hpPercentAmount = 1;

    public Text WinLose;

    public bool Capture;
    public bool Capture_attack;
    public bool Capture_defence;
    public int Capture_need;
    public int Capture_now;

    public bool survive;

    public bool missionFlag_Distance;
    public bool missionFlag_Timer;

    public int mission_Kills;
    public int ObjectDestruction;
    public float mission_Distance;
    public float mission_Timer;
    public Vector3 mission_Target;

    public Text[] wtxt;
    public Text weapontxt;
    public Image weaponimage;
    public Sprite[] weaponImass;
    public Image[] WeaponBack;
    public Text score1;
    public Text score2;
    public Text health1;
    public Text health2;
    public Image hpBar;
    public Text Time1;
    public Text Time2;
    public Text Kills1;
    public Text Kills2;
    public Text Destroy1;
    public Text Destroy2;
    public GameObject Ammoout;
    public float timer_Ammo;
    public Text targetText;

    private WeaponController wc;

    public GameController gameController;

    public Player player;

    public Transform[] rndPosPlayer;

    private bool isMP;

    public float BlinkTimeBullet, BlinkTimeTimer;
    public GameObject BlinkedBullet, BlinkedTimer;

    private PlayerIOController PIOC;

    private bool adstime;

    public GameObject DeadPanel;

    void Awake()
    {
        isActive = true;
        wc = GetComponent<WeaponController>();

        // The score persists through the "Score" key, which UpdateScore, Win and Lose write back.
        money = PlayerPrefs.HasKey("Score") ? PlayerPrefs.GetInt("Score") : 0;
        Capture = PlayerPrefs.GetInt("Capture", 0) != 0;
        Capture_attack = PlayerPrefs.GetInt("CaptureA", 0) != 0;
        Capture_defence = PlayerPrefs.GetInt("CaptureD", 0) != 0;

        StartCoroutine("UpdateWGUIALL");

        // Awake runs before Player.Start, so this uses the inspector maxHealth (5000 by default
        // gives 50), not the 500 set later in deathmatch; integer division drops any remainder.
        hpPercentAmount = player.maxHealth / 100;
        UpdateScore();

        wc.ChangeWeaponTo(0);
    }

    void Start()
    {
        if (PlayerPrefs.GetInt("isDeathMatch") == 1) isMP = true;

        PIOC = FindObjectOfType<PlayerIOController>();

        // adstime turns true 120 seconds after start, and Death restarts this wait in deathmatch.
        StartCoroutine("AdsTimer");
    }

    private IEnumerator AdsTimer()
    {
        yield return new WaitForSeconds(120f);

        adstime = true;
    }

    public void UpdMissionGUI()
    {
        Time1.enabled = missionFlag_Timer;
        Time2.enabled = missionFlag_Timer;

        Kills1.enabled = missionFlag_Kills;
        Kills2.enabled = missionFlag_Kills;

        // Survival and capture both force all four texts on; when both flags are set, the capture
        // block runs last and its best-fit setting stands.
        if (survive)
        {
            Kills1.enabled = true;
            Kills2.enabled = true;
            Time1.enabled = true;
            Time2.enabled = true;

            Time1.resizeTextForBestFit = false;
            Time2.resizeTextForBestFit = false;
        }

        if (Capture)
        {
            Kills1.enabled = true;
            Kills2.enabled = true;
            Time1.enabled = true;
            Time2.enabled = true;

            Time1.resizeTextForBestFit = true;
            Time2.resizeTextForBestFit = true;
        }
    }

    public void UpdateScore()
    {
        PlayerPrefs.SetInt("Score", money);

        score1.text = money.ToString();
        score2.text = money.ToString();
    }

    public void UpdateHealth()
    {
        // The float cast keeps the ratio fractional; e.g. 250 health of 500 fills half the bar.
        hpBar.fillAmount = (float)player.health / player.maxHealth;
    }

    IEnumerator UpdateWGUIALL()
    {
        // Fills every weapon's magazine text once, 0.25 seconds after Awake; wtxt needs at least
        // as many entries as wc.weapons.
        yield return new WaitForSeconds(0.25f);
        for (int i = 0; i < wc.weapons.Length; i++)
        {
            wtxt[i].text = wc.weapons[i].bulletsInMag.ToString();
        }
    }

    public void UpdateWGUI()
    {
        wtxt[wc.currentWeaponId].text = wc.weapons[wc.currentWeaponId].bulletsInMag.ToString();
    }

    public void UpdateWeaponGUI()
    {
        // Marks the current weapon's slot red and all others white.
        for (int i = 0; i < WeaponBack.Length; i++)
        {
            if (wc.currentWeaponId == i)
            {
                WeaponBack[i].color = Color.red;
            }
            else
            {
                WeaponBack[i].color = Color.white;
            }
        }

        // timer_Ammo loses one frame's deltaTime per call, and since Update calls this only every
        // twentieth frame it falls far slower than real time; it stops changing once at or below
        // zero.
        if (timer_Ammo <= 0)
        {
        }
        else
        {
            timer_Ammo -= Time.deltaTime;
        }

        weapontxt.text = wc.weapons[wc.currentWeaponId].bulletsInMag.ToString();
    }

    void Update()
    {
        // With 2 or fewer bullets a one-second blink cycle runs: the warning stays off for the
        // first half, shows from 0.5 s, and hides with the counter reset at 1 s.
        if (wc.weapons[wc.currentWeaponId].bulletsInMag <= 2)
        {

            BlinkTimeBullet += Time.deltaTime;
            if (BlinkTimeBullet >= 0.5f)
            {
                BlinkedBullet.SetActive(true);
                if (BlinkTimeBullet >= 1f)
                {
                    BlinkedBullet.SetActive(false); BlinkTimeBullet = 0f;
                }
            }
        }
        else BlinkedBullet.SetActive(false);
        // Same blink cycle for a timed mission with 10 seconds or less left.
        if (missionFlag_Timer && mission_Timer <= 10f)
        {
            BlinkTimeTimer += Time.deltaTime;
            if (BlinkTimeTimer >= 0.5f)
            {
                BlinkedTimer.SetActive(true);
                if (BlinkTimeTimer >= 1f)
                {
                    BlinkedTimer.SetActive(false); BlinkTimeTimer = 0f;
                }
            }
        }
        if (isActive)
        {
            // The timer runs down every active frame, but it matters only when missionFlag_Timer
            // is set.
            mission_Timer -= Time.deltaTime;

            // Goals are checked every fifth frame. Each later check re-tests isActive because Win
            // and Lose clear it, so at most one result fires per pass.
            if (Time.frameCount % 5 == 0)
            {
                if (missionFlag_Distance)
                {
                    mission_Distance = Vector3.Distance(transform.position, mission_Target);
                    // Coming within 2 units of mission_Target wins.
                    if (mission_Distance <= 2)
                    {
                        StopAll();
                        Win();
                    }
                }

                if (isActive && missionFlag_Kills && mission_Kills >= missionFlag_KillsNeed)
                {
                    StopAll();
                    Win();
                }

                if (isActive && missionFlag_Timer && mission_Timer <= 0)
                {
                    // Clamped so the display shows 0:00. An expired timer is a loss for attackers
                    // and plain timed missions but a win for defenders.
                    mission_Timer = 0;

                    if (Capture_attack)
                    {
                        StopAll();
                        Lose();
                    }
                    else if (Capture_defence)
                    {
                        StopAll();
                        Win();

                    }
                    else
                    {
                        StopAll();
                        Lose();
                    }
                }

                if (isActive && missionFlag_ObjectDestruction && ObjectDestruction >= missionFlag_ObjectDestructionNeed)
                {
                    StopAll();
                    Win();
                }

                // Attackers win once Capture_now reaches Capture_need; defenders win only through
                // the timer.
                if (isActive && Capture)
                {
                    if (Capture_attack)
                    {
                        if (Capture_now >= Capture_need)
                        {
                            StopAll();
                            Win();
                        }
                    }
                }
            }
        }

        if (Time.frameCount % 20 == 0)
        {
            UpdateWGUI();
            UpdateHealth();
            UpdateMissionGUI();
            UpdateWeaponGUI();
        }
    }

    public void UpdateMissionGUI()
    {
        if (missionFlag_Kills)
        {
            string a = mission_Kills.ToString();
            Kills1.text = "Kills: " + a + "/" + missionFlag_KillsNeed;
            Kills2.text = "Kills: " + a + "/" + missionFlag_KillsNeed;
        }
        if (Capture)
        {
            string a = Capture_now.ToString() + "/" + Capture_need.ToString();
            if (Capture_attack)
            {
                a = Capture_now.ToString() + "/" + Capture_need.ToString();
                Kills1.text = ("Capture: " + a);
                Kills2.text = ("Capture: " + a);
            }
            else if (Capture_defence)
            {
                // Defence shows what is left, e.g. need 10 and now 3 gives "Defend: 7/10".
                a = (Capture_need - Capture_now).ToString() + "/" + Capture_need.ToString();
                Kills1.text = ("Defend: " + a);
                Kills2.text = ("Defend: " + a);
            }
        }
        // Survival reuses the kill and time texts for the kill count and the stored best, and
        // raises "maxkill" whenever the current kills exceed it.
        if (survive)
        {
            string a = mission_Kills.ToString();
            Kills1.text = "Kills: " + a + "/" + missionFlag_KillsNeed;
            Kills2.text = "Kills: " + a + "/" + missionFlag_KillsNeed;
            string b = PlayerPrefs.GetInt("maxkill", 0).ToString();
            Time1.text = "Best Score: " + b;
            Time2.text = "Best Score: " + b;
            if (PlayerPrefs.GetInt("maxkill", 0) < mission_Kills)
            {
                PlayerPrefs.SetInt("maxkill", mission_Kills);
                print(PlayerPrefs.GetInt("maxkill", 0));
            }
        }

        if (missionFlag_Timer)
        {
            string time;
            // Pads seconds under ten; e.g. 125.7 s gives 2:05, while 70 s gives 1:10.
            if ((int)mission_Timer % 60 < 10)
            {
                time = (((int)mission_Timer / 60).ToString() + ":0" + ((int)mission_Timer % 60).ToString());
            }
            else
            {
                time = (((int)mission_Timer / 60).ToString() + ":" + ((int)mission_Timer % 60).ToString());
            }
            Time1.text = "Time: " + time;
            Time2.text = "Time: " + time;
        }
        if (missionFlag_ObjectDestruction)
        {
            string a = ObjectDestruction.ToString() + "/" + missionFlag_ObjectDestructionNeed.ToString();
            Destroy1.text = "Destroyed: " + a;
            Destroy2.text = "Destroyed: " + a;
        }
    }

    public void Death()
    {
        // In deathmatch the player stays active: the server is told of the death with the last
        // shooter's ID, DeadPanel opens and the 120-second wait restarts.
        if (isMP)
        {
            DeadPanel.SetActive(true);
            PIOC.Death();
            if (adstime)
            {
                adstime = false;
            }
            FindObjectOfType<LANRIDORFlurry>().pSetEventStr("Multiplayer Death");
            StartCoroutine("AdsTimer");
        }
        else
        {
            // A single-player death ends the round as a loss.
            isActive = false;
            Debug.LogWarning("YOU DIE!");
            GameObject.Find("sndDie").GetComponent<AudioSource>().Play();

            StopAll();
            SendMessage("StopController");
            Lose();
        }
    }

    public void ResurrectMP()
    {
        // Integer Random.Range excludes the upper bound, so any spawn point can be picked.
        transform.position = rndPosPlayer[Random.Range(0, rndPosPlayer.Length)].position;
        // Makes PlayerIOController send a position packet with its flag set on the next tick.
        PIOC.isActive3 = true;
        player.health = 500;
        DeadPanel.SetActive(false);

        FindObjectOfType<LANRIDORFlurry>().pSetEventStr("Multiplayer Resurrect");
       
    }

    public void HideGameGUI()
    {
        GameObject.Find("Game").SetActive(false);
    }

    public void Win()
    {
        isActive = false;
        Debug.LogWarning("YOU WIN!");

        LANRIDORFlurry.Instance.pEndTimedEvent("Game Timed - Event");

        GameObject.Find("GameController").GetComponent<GameController>().ScreenWin.SetActive(true);
        GameObject.Find("GameController").GetComponent<GameController>().HideJOY();
        Time.timeScale = 0;
        int location = PlayerPrefs.GetInt("Location");
        int levelEnded = PlayerPrefs.GetInt("LevelEnded" + location);
        int levelCurrent = PlayerPrefs.GetInt("LevelCurrent" + location);

        // Progress advances by one only when the level just played is beyond the last one recorded
        // as ended.
        if (levelCurrent > levelEnded)
        {
            PlayerPrefs.SetInt("LevelEnded" + location, levelEnded + 1);
        }

        PlayerPrefs.SetInt("Score", money);

        // Rank comes from remaining health: above 70% gives 3, above 30% gives 2, anything else 1;
        // e.g. 3000 of 5000 is 0.6, rank 2.
        float f = (float)player.health / player.maxHealth;
        int rank = 1;

        if (f > 0.7f)
        {
            rank = 3;
        }
        else if (f > 0.3f)
        {
            rank = 2;
        }

        // Stored under a key such as "lvl2_5" for location 2, level 5.
        string rankname = "lvl" + location + "_" + levelCurrent.ToString();

        PlayerPrefs.SetInt(rankname, rank);

        WinLose.text = "YOU WIN";
        killnum.text = "You Kills: " + mission_Kills.ToString() + "/" + missionFlag_KillsNeed;


        SendMessage("StopController");

        // Lose shares this counter. It goes 0, 1, 2; on reaching 2 ShowNow runs and the counter
        // resets, so every second win or loss triggers it.
        if (PlayerPrefs.GetInt("ReklamaWinLose") <= 2)
        {
            PlayerPrefs.SetInt("ReklamaWinLose", PlayerPrefs.GetInt("ReklamaWinLose") + 1);
            if (PlayerPrefs.GetInt("ReklamaWinLose") == 2)
            {
                FindObjectOfType<GBNHZshow>().ShowNow();
                PlayerPrefs.SetInt("ReklamaWinLose", 0);
            }
        }
    }

    public void Lose()
    {
        // Survival saves a new best kill count before the round ends.
        if (survive && PlayerPrefs.GetInt("maxkill", 0) < mission_Kills)
        {
            PlayerPrefs.SetInt("maxkill", mission_Kills);
        }
        isActive = false;
        Debug.LogWarning("YOU LOSE!");

        PlayerPrefs.SetInt("Score", money);

        LANRIDORFlurry.Instance.pEndTimedEvent("Game Timed - Event");

        GameObject.Find("GameController").GetComponent<GameController>().ScreenWin.SetActive(true);
        GameObject.Find("GameController").GetComponent<GameController>().HideJOY();
        // Reuses the current HUD text, e.g. "You Kills: 3/10" or "You Capture: 4/6".
        killnum.text = "You " + Kills1.text;
        Time.timeScale = 0;
        WinLose.text = "YOU LOSE";

        SendMessage("StopController");

        if (PlayerPrefs.GetInt("ReklamaWinLose") <= 2)
        {
            PlayerPrefs.SetInt("ReklamaWinLose", PlayerPrefs.GetInt("ReklamaWinLose") + 1);
            if (PlayerPrefs.GetInt("ReklamaWinLose") == 2)
            {
                FindObjectOfType<GBNHZshow>().ShowNow();
                PlayerPrefs.SetInt("ReklamaWinLose", 0);
            }
        }
    }

    public void Ressurect()
    {
        // Restores full health and reopens the game view; RunController goes to every component on
        // this object.
        player.health = player.maxHealth;
        gameController.SetPause(true);
        gameController.ScreenLose.SetActive(false);
        gameController.GAME.SetActive(true);
        SendMessage("RunController");
    }

    public void StopAll()
    {

    }

    public void StartAll()
    {

    }
}
