/*
 * Runs one mission in a game scene. Start reads the chosen location, mode and stored level from
 * PlayerPrefs; outside death match, LoadMission sets that level's kill goal and time limit on the
 * PlayerController, shows the goal text, and opens the shop with play paused. Closing the shop the
 * first time runs the tutorial check, which decides whether play resumes. SetPause switches
 * Time.timeScale and the living Player objects together, while bot spawning near the player runs
 * on a countdown in Update, capped by CanMakeBot. NextLevel, Replay and LoadMenu write score and
 * progress to PlayerPrefs before loading a scene that reads them back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour {
    public Transform player;
    public PlayerController playerController;
    public WeaponController playerWeapons;
    /// <summary>
    /// Upper bound for botNum: CanMakeBot refuses spawns once botNum reaches it. Every mission in
    /// LoadMission sets it to 10.
    /// </summary>
    public int botMax;
    public int botNum = 0;
    /// <summary>
    /// Seconds left until the next spawn attempt. Update counts it down and resets it to
    /// botAddDelay after each attempt.
    /// </summary>
    private float _t;
    /// <summary>
    /// Turns the timed spawning in Update on or off. Every case in LoadMission sets it to false.
    /// </summary>
    public bool MakeBotArroundPlayer = false;
    public float botAddDelay;
    /// <summary>
    /// Flat distance from the player at which MakeBot places new bots.
    /// </summary>
    public float radius;
    public GameObject[] bot;
    public int currentLevel;
    /// <summary>
    /// Location index from PlayerPrefs, 0 when unset. It picks both the level key and the scene
    /// name, e.g. location 0 uses "LevelCurrent0" and scene "game1".
    /// </summary>
    public int location;
    public GameObject[] missions;
    public GameObject ScreenWin;
    public GameObject ScreenLose;
    public Text MissionInfo;

    public GameObject tutor;
    /// <summary>
    /// Limits OpenTutor to one run per scene load, so the stored tutorial countdown drops at most
    /// once per mission.
    /// </summary>
    bool tutorOpened = false;

    /// <summary>
    /// True only when the menu stored 1 under "isDeathMatch". It skips mission loading and blocks
    /// MakeBot.
    /// </summary>
    bool isDeathMatch = false;
    public GameObject GAME;
    public GameObject SHOP;
    /// <summary>
    /// False until the first CloseShop. After that, closing the shop hides GAME instead of running
    /// the tutorial check.
    /// </summary>
    public bool shopOpened;

    public GameObject joy1;
    public GameObject joy2;

    public Text miss1;
    public Text miss2;

    public GameObject miss;

    public void OpenGameURL(string sURL)
    {
        Application.OpenURL(sURL);

    }


    void Start() {
        // Any value other than 1, including a missing key read as 0, keeps regular mission mode.
        if (PlayerPrefs.GetInt("isDeathMatch") == 1) {
            isDeathMatch = true;
        }
        location = (PlayerPrefs.HasKey("Location")) ? PlayerPrefs.GetInt("Location") : 0;

        if (!isDeathMatch) {
            
            HideJOY();
            if (MakeBotArroundPlayer) {
                // Starts the countdown at the full delay, so the first bot does not appear on the
                // first frame.
                _t = botAddDelay;
            }
            // Level 1 is the default for a location with no stored progress.
            currentLevel = (PlayerPrefs.HasKey("LevelCurrent" + location)) ? PlayerPrefs.GetInt("LevelCurrent" + location) : 1;
            LoadMission();
        }

        // Runs in both modes, so the player starts every scene with weapon 0.
        playerWeapons.ChangeWeaponTo(0);


    }
    /// <summary>
    /// Hides the mission banner 3 seconds after LoadMission starts this. WaitForSeconds counts
    /// scaled time, so while the shop holds Time.timeScale at 0 the banner stays up until play
    /// resumes.
    /// </summary>
    IEnumerator Mission() {
        yield return new WaitForSeconds(3f);
        miss.SetActive(false);
    }

    /// <summary>
    /// Uses a countdown stored under "tutor" that starts at 2. With no key, the tutorial opens and
    /// 1 is stored; the next mission opens it again and stores 0. From then on play is unpaused
    /// directly, and the value keeps dropping below 0. While the tutorial shows, the game stays
    /// paused.
    /// </summary>
    public void OpenTutor() {
        if (!tutorOpened) {
            int t = (PlayerPrefs.HasKey("tutor")) ? PlayerPrefs.GetInt("tutor") : 2;
            if (t > 0) {
                tutor.SetActive(true);
                SetPause(false);

            } else {
                SetPause(true);

            }
            t--;
            PlayerPrefs.SetInt("tutor", t);
            tutorOpened = true;
        }
    }

    /// <summary>
    /// Saves the shop state on every close. GameObject.Find only returns active objects, so an
    /// active object named "Shop" must exist when this runs.
    /// </summary>
    public void CloseShop() {
        if (!shopOpened) {
            SHOP.SetActive(false);
            GameObject.Find("Shop").GetComponent<Shop>().SaveShopPrefs();
            OpenTutor();
            shopOpened = true;
        } else {
            SHOP.SetActive(false);
            GameObject.Find("Shop").GetComponent<Shop>().SaveShopPrefs();
            GAME.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the game and shop panels, then pauses: SetPause(false) sets Time.timeScale to 0 and
    /// passes false to each living Player until the shop or tutorial resumes play.
    /// </summary>
    void StartShop() {
        GAME.SetActive(true);
        GameObject.Find("Shop").GetComponent<Shop>().Open();
        SHOP.SetActive(true);
        SetPause(false);
    }

    public void HideJOY() {
    }

    public void ShowJOY() {

    }

    /// <summary>
    /// Opens the shop first, then sets spawn limits and the PlayerController kill goal and time
    /// limit for currentLevel. Only kills and seconds differ: level 1 is 5 in 60, 2 is 15 in 150, 3
    /// is 20 in 200, 4 is 50 in 500, 5 is 10 in 80, 6 is 10 in 100, and any other level is 15 in
    /// 120.
    /// </summary>
    public void LoadMission() {
        StartShop();
        HideJOY();
        string info = string.Empty;
        switch (currentLevel) {

            case 1:
                botMax = 10;
                botNum = 0;
                MakeBotArroundPlayer = false;
                radius = 30;
                botAddDelay = 2;
                playerController.missionFlag_Kills = true;
                playerController.missionFlag_KillsNeed = 5;
                playerController.missionFlag_Timer = true;
                playerController.mission_Timer = 60;
                break;
            case 2:
                botMax = 10;
                botNum = 0;
                MakeBotArroundPlayer = false;
                radius = 30;
                botAddDelay = 2;
                playerController.missionFlag_Kills = true;
                playerController.missionFlag_KillsNeed = 15;
                playerController.missionFlag_Timer = true;
                playerController.mission_Timer = 150;
                break;
            case 3:
                botMax = 10;
                botNum = 0;
                MakeBotArroundPlayer = false;
                radius = 30;
                botAddDelay = 2;
                playerController.missionFlag_Kills = true;
                playerController.missionFlag_KillsNeed = 20;
                playerController.missionFlag_Timer = true;
                playerController.mission_Timer = 200;
                break;
            case 4:
                botMax = 10;
                botNum = 0;
                MakeBotArroundPlayer = false;
                radius = 30;
                botAddDelay = 2;
                playerController.missionFlag_Kills = true;
                playerController.missionFlag_KillsNeed = 50;
                playerController.missionFlag_Timer = true;
                playerController.mission_Timer = 500;
                break;
            case 5:
                botMax = 10;
                botNum = 0;
                MakeBotArroundPlayer = false;
                radius = 30;
                botAddDelay = 2;
                playerController.missionFlag_Kills = true;
                playerController.missionFlag_KillsNeed = 10;
                playerController.missionFlag_Timer = true;
                playerController.mission_Timer = 80;
                break;
            case 6:
                botMax = 10;
                botNum = 0;
                MakeBotArroundPlayer = false;
                radius = 30;
                botAddDelay = 2;
                playerController.missionFlag_Kills = true;
                playerController.missionFlag_KillsNeed = 10;
                playerController.missionFlag_Timer = true;
                playerController.mission_Timer = 100;
                break;

            default:
                botMax = 10;
                botNum = 0;
                MakeBotArroundPlayer = false;
                radius = 30;
                botAddDelay = 2;
                playerController.missionFlag_Kills = true;
                playerController.missionFlag_KillsNeed = 15;
                playerController.missionFlag_Timer = true;
                playerController.mission_Timer = 120;
                break;

        }
        // Builds the goal text from the flags just set, e.g. level 2 yields "KILL 15 ENEMIES IN
        // 150 SECONDS". With the kill flag off, the text stays empty.
        if (playerController.missionFlag_Kills) {
            info += "KILL " + playerController.missionFlag_KillsNeed.ToString() + " ENEMIES";
            if (playerController.missionFlag_Timer) {
                info += " IN " + playerController.mission_Timer.ToString() + " SECONDS";
            }
        }
        MissionInfo.text = info;
        miss1.text = info;
        miss2.text = info;
        // Started by name, so the coroutine method must keep the name Mission.
        StartCoroutine("Mission");
        // Looks up the PlayerController on the object named "FPSController" rather than using the
        // playerController field, so that object must exist and be active.
        GameObject.Find("FPSController").GetComponent<PlayerController>().UpdMissionGUI();

    }

    public void LoadMenu() {
        // The "ReklamaMenu" counter rises from 0 to 2 over the first two calls. It then stays at
        // 2, and every later call invokes GBNHZshow.ShowNow, which needs a GBNHZshow in the scene.
        if (PlayerPrefs.GetInt("ReklamaMenu") <= 1)
        {
            PlayerPrefs.SetInt("ReklamaMenu", PlayerPrefs.GetInt("ReklamaMenu") + 1);
        }
        else if (PlayerPrefs.GetInt("ReklamaMenu") == 2)
        {
            FindObjectOfType<GBNHZshow>().ShowNow();
        }




        PlayerPrefs.SetInt("Score", playerController.money);
        // Level 10 stores "levels" 10, which MenuManager opens as its main menu. Any other level
        // stores 1, which opens the level list.
        if(currentLevel == 10)
        { PlayerPrefs.SetInt("levels", 10);}
        else
        { PlayerPrefs.SetInt("levels", 1); }
        Application.LoadLevel("menu");
        // Time.timeScale is global, so resetting it here undoes a pause carried over from this
        // scene.
        Time.timeScale = 1;
    }

    public void NextLevel() {
        // The next scene reads its level from PlayerPrefs, so the raised level is stored there.
        currentLevel++;
        PlayerPrefs.SetInt("LevelCurrent" + location, currentLevel);
        PlayerPrefs.SetInt("Score", playerController.money);

        if (currentLevel == 10)
        { PlayerPrefs.SetInt("levels", 10); }
        else
        { PlayerPrefs.SetInt("levels", 1); }
        // Location 0 loads scene "game1", location 1 loads "game2", and so on.
        Application.LoadLevel("game" + (location + 1));
        Time.timeScale = 1;
    }

    /// <summary>
    /// Reloads the location's scene without changing the stored level, so Start loads the same
    /// mission again.
    /// </summary>
    public void Replay() {
        PlayerPrefs.SetInt("Score", playerController.money);
        Application.LoadLevel("game" + (location + 1));
        Time.timeScale = 1;
    }

    /// <summary>
    /// true resumes play: living players get SetActive(true) and Time.timeScale becomes 1. false
    /// pauses with timeScale 0. Players with health 0 or less are skipped. Every object tagged
    /// Player must carry a Player component, or this throws.
    /// </summary>
    public void SetPause(bool on) {

        GameObject[] players = GameObject.FindGameObjectsWithTag("Player");

        foreach (GameObject playerObject in players) {

            if (playerObject.GetComponent<Player>().health > 0)
                playerObject.GetComponent<Player>().SetActive(on);
        }
        if (on) {
            Time.timeScale = 1;
            ShowJOY();

        } else {
            Time.timeScale = 0;
            HideJOY();
        }

    }

    /// <summary>
    /// Counts ReklamaPausa calls and is reset to 0 on reaching 3.
    /// </summary>
    public int PauseReklam = 0;

    /// <summary>
    /// Every third call resets the counter and calls GBNHZshow.ShowNow: calls 1 and 2 only count,
    /// call 3 shows, and call 6 shows again.
    /// </summary>
    public void ReklamaPausa() {
        PauseReklam++;
        if (PauseReklam == 3)
        {
            PauseReklam = 0;
            FindObjectOfType<GBNHZshow>().ShowNow();
            Debug.Log("LOLO");

        }
    }

    /// <summary>
    /// Refuses in death match and once botNum has reached botMax. botNum is not changed here or in
    /// MakeBot.
    /// </summary>
    public bool CanMakeBot() {
        if (botNum >= botMax || isDeathMatch) {
            return false;
        } else {
            return true;
        }
    }

    // Update is called once per frame
    void Update() {

        // While timed spawning is on, _t counts down by frame time. At zero it restarts from
        // botAddDelay and one spawn is attempted, e.g. a delay of 2 gives one attempt about every
        // 2 seconds of scaled time.
        if (MakeBotArroundPlayer) {
            _t -= Time.deltaTime;

            if (_t <= 0) {
                _t = botAddDelay;
                MakeBot();
            }
        }
    }
    void MakeBot() {
        if (CanMakeBot()) {
            float angle = Random.Range(0f, 360f);
            // The offset has length radius in the flat plane, so with radius 30 the bot appears 30
            // units from the player at the player's height.
            Vector3 pos = new Vector3(radius * Mathf.Cos(angle), 0, radius * Mathf.Sin(angle));
            // Integer Random.Range excludes its upper bound, so the prefab index stays inside bot
            // and the yaw is a whole degree from 0 to 359. An empty bot array would throw.
            Instantiate(bot[Random.Range(0, bot.Length)], player.position + pos, Quaternion.Euler(new Vector3(0, Random.Range(0, 360), 0)));
        }
    }

    public void Quit() {
         
        Application.Quit();        
    }
}
