/*
 * Drives the main menu. Start loads every location's progress, score, mode and location from
 * PlayerPrefs, marks bought locations, and after a mission can open the level list directly.
 * Choosing a location either opens its level list or starts survival; choosing a level checks the
 * unlock rule, writes all progress back and loads that location's game scene. Locations are bought
 * with score, and UpdateStars draws each level button as locked, next or finished with its stars.
 */
using UnityEngine;
using UnityEngine.UI;


public class MenuManager : MonoBehaviour {

    public const int mainMenuSelector = 0;
    public const int locationsSelector = 1;
    public const int levelsSelector = 2;

    //bool value for UI
    bool isSurvival;

    public RectTransform MainMenu;
    public RectTransform LocationsMenu;
    public RectTransform LevelMenu;

    public Sprite blocked;
    public Sprite unlocked;

    public Sprite[] star;

    public GameObject[] lvlButtons;
    public GameObject[] locationButtons;

    public GameObject textLoading;

    public PlayerData playerInfo;

    /// <summary>
    /// Buy button and lock image per location index, parallel to spent, which holds each location's
    /// price.
    /// </summary>
    public GameObject[] Buybtn;
    public GameObject[] CloseImage;
    public float[] spent;
    /// <summary>
    /// When set, Start adds 100000 to the score, and LoadPlayerData reports 20 for each location
    /// that already has stored progress.
    /// </summary>
    public bool giveall;
    public bool giveone;

    public Text ScoreText;
    // Use this for initialization
    void Start() {

        // The progress arrays get one slot per location button. LevelsMax is not sized here and
        // must already cover every location index used.
        playerInfo.LevelsCurrent = new int[locationButtons.Length];
        playerInfo.LevelsEnded = new int[locationButtons.Length];

        LoadPlayerData();

        if (giveall) { playerInfo.Score += 100000; }

        LoadLocation();
        UpdateScore();

        // Without a "levels" key, no panel is switched. Values other than 1, such as 0 or 10, open
        // the main menu.
        if (PlayerPrefs.HasKey("levels"))
        {
            // A value of 1 comes from returning after a mission: the level list of the stored
            // location opens with its stars refreshed, and the key is cleared so the next menu
            // start opens normally.
            if (PlayerPrefs.GetInt("levels", 0) == 1)
            {
                SelectMenu(levelsSelector);
                UpdateStars(lvlButtons.Length);
                PlayerPrefs.SetInt("levels", 0);
            }
            else
            {
                SelectMenu(mainMenuSelector);
            }
        }
    }

    /// <summary>
    /// Activates only the panel whose id equals i; an unknown id hides all three.
    /// </summary>
    void SelectMenu(int i)
    {
        LevelMenu.gameObject.SetActive((i == levelsSelector) ? true : false);
        LocationsMenu.gameObject.SetActive((i == locationsSelector) ? true : false);
        MainMenu.gameObject.SetActive((i == mainMenuSelector) ? true : false);
    }

    public void SetCaptureMod(int mod)
    {
        PlayerPrefs.SetInt("Capture", mod);
    }

    public void UpdateScore() { ScoreText.text = playerInfo.Score.ToString(); }

    /// <summary>
    /// CloseImage must be at least as long as Buybtn. A location counts as bought only when its
    /// "LocationHave" flag is 1.
    /// </summary>
    public void LoadLocation()
    {
        for (int i = 0; i < Buybtn.Length; i++)
        {
            if (PlayerPrefs.GetInt("LocationHave" + i, 0) == 1)
            {
                Buybtn[i].SetActive(false);
                CloseImage[i].SetActive(false);
            }
            else
            {

                Buybtn[i].SetActive(true);
                CloseImage[i].SetActive(true);
            }
        }
    }

    /// <summary>
    /// A missing LevelCurrent key leaves the freshly allocated 0, and a missing LevelEnded key or
    /// score gives 0. GAMEMODE and Location keep their serialized values when absent.
    /// </summary>
    void LoadPlayerData() {
        if (!giveall) {
            for (int location = 0; location < locationButtons.Length; location++) {
                if (PlayerPrefs.HasKey("LevelCurrent" + location)) {
                    playerInfo.LevelsCurrent[location] = PlayerPrefs.GetInt("LevelCurrent" + location);
                }

                if (PlayerPrefs.HasKey("LevelEnded" + location)) {
                    playerInfo.LevelsEnded[location] = PlayerPrefs.GetInt("LevelEnded" + location);
                } else {
                    playerInfo.LevelsEnded[location] = 0;
                }
            }
        } else {
            // Only locations that already have keys are set to 20; the others get the same values
            // as in the regular branch.
            for (int location = 0; location < locationButtons.Length; location++) {
                if (PlayerPrefs.HasKey("LevelCurrent" + location)) {
                    playerInfo.LevelsCurrent[location] = 20;
                }

                if (PlayerPrefs.HasKey("LevelEnded" + location)) {
                    playerInfo.LevelsEnded[location] = 20;
                } else {
                    playerInfo.LevelsEnded[location] = 0;
                }
            }
        }

        if (PlayerPrefs.HasKey("Score")) {
            playerInfo.Score = PlayerPrefs.GetInt("Score");
        } else {
            playerInfo.Score = 0;
        }

        if (PlayerPrefs.HasKey("GAMEMODE")) {
            playerInfo.GAMEMODE = PlayerPrefs.GetInt("GAMEMODE");
        }

        if (PlayerPrefs.HasKey("Location")) {
            playerInfo.Location = PlayerPrefs.GetInt("Location");
        }
    }

    public void SetGameMode(int mode) {
        playerInfo.GAMEMODE = mode;
    }

    /// <summary>
    /// In survival mode the location starts at once. Otherwise its level list opens, with stars for
    /// the newly chosen location.
    /// </summary>
    public void SelectLocation(int locNum) {
        playerInfo.Location = locNum;
        if (isSurvival) {
            LoadSurvival();
        } else {
            SelectMenu(levelsSelector);
            UpdateStars(lvlButtons.Length);

        }
    }

    public void Click_YoutubeButton() {
        Application.OpenURL("https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID?sub_confirmation=1");
    }

    void SavePlayerData() {
        for (int location = 0; location < locationButtons.Length; location++) {
            PlayerPrefs.SetInt("LevelCurrent"+ location, playerInfo.LevelsCurrent[location]);
            PlayerPrefs.SetInt("LevelEnded" + location, playerInfo.LevelsEnded[location]);
        }
        PlayerPrefs.SetInt("Score", playerInfo.Score);
        PlayerPrefs.SetInt("GAMEMODE", playerInfo.GAMEMODE);
        PlayerPrefs.SetInt("Location", playerInfo.Location);
    }

    public void LoadLevel(int levelID) {
        int location = playerInfo.Location;

        // A level is playable up to one past the last finished level and not beyond the location's
        // maximum. With LevelsEnded 3 and LevelsMax 10, levels 1 to 4 load and 5 is ignored.
        if (levelID <= playerInfo.LevelsEnded[location] + 1 && levelID <= playerInfo.LevelsMax[location]) {
            playerInfo.LevelsCurrent[location] = levelID;


            SavePlayerData();
            textLoading.SetActive(true);
            // Reports the selection as a named event with location and level values.
            LANRIDORFlurry.Instance.pSetEventNameKeyVal("Select New Level", "Location" + (playerInfo.Location + 1), "Lvl" + levelID.ToString());
            Debug.Log("Loading level " + levelID.ToString() + " in location " + location);

            // Location 0 loads "game1", and that scene reads the stored current level for the
            // location.
            Application.LoadLevel("game" + (playerInfo.Location + 1));
        }
    }
    public void SwitchSurvival(bool on) {
        isSurvival = on;
    }

    /// <summary>
    /// Stores 21 as the chosen location's current level and loads its scene without the unlock
    /// check that LoadLevel applies.
    /// </summary>
    public void LoadSurvival() {
        int location = playerInfo.Location;

        Debug.Log("SURVIVAL MODE ACTIVATED");

        playerInfo.LevelsCurrent[location] = 21;
        SavePlayerData();
        textLoading.SetActive(true);
        Application.LoadLevel("game" + (playerInfo.Location + 1));
    }

    public void buyloc(int locnumber) {
        // Buys only when the score covers the price. The cast truncates a fractional price, e.g.
        // 1500.7 deducts 1500. The ownership flag is stored at once, while the lowered score is
        // written by a later SavePlayerData.
        if (playerInfo.Score - spent[locnumber] >= 0f) {
            playerInfo.Score -= (int)spent[locnumber];
            UpdateScore();
            Buybtn[locnumber].SetActive(false);
            CloseImage[locnumber].SetActive(false);
            PlayerPrefs.SetInt("LocationHave" + locnumber, 1);
        }
    }

    /// <summary>
    /// Button i stands for level i+1. It is locked when i is past LevelsEnded or at or beyond
    /// LevelsMax, shows the empty star sprite when i equals LevelsEnded, and shows stored stars
    /// otherwise. With LevelsEnded 2 and LevelsMax 10, buttons 0 and 1 show stars, button 2 is
    /// open, and buttons 3 onward are locked.
    /// </summary>
    void UpdateStars(int n) {
        int location = playerInfo.Location;
        for (int i = 0; i < n; i++) {
            if (i > playerInfo.LevelsEnded[location] || i >= playerInfo.LevelsMax[location]) {
                // star[4] is the locked image, so star needs five sprites.
                lvlButtons[i].transform.FindChild("Image").GetComponent<Image>().sprite = star[4];
                lvlButtons[i].transform.FindChild("Text").gameObject.SetActive(false);
                lvlButtons[i].GetComponent<Image>().sprite = blocked;
            } else if (i == playerInfo.LevelsEnded[location]) {
                lvlButtons[i].transform.FindChild("Image").GetComponent<Image>().sprite = star[0];
                lvlButtons[i].transform.FindChild("Text").gameObject.SetActive(true);
                lvlButtons[i].GetComponent<Image>().sprite = unlocked;
            } else {
                int stars = 0;
                // Key per location and level, e.g. "lvl0_3" for level 3 of location 0, as GameManager
                // and PlayerController write it.
                string key = "lvl" + location + "_" + (i + 1).ToString();
                if (PlayerPrefs.HasKey(key)) {
                    stars = PlayerPrefs.GetInt(key);
                }

                // A stored value outside 0 to 3 leaves the button's star sprite unchanged.
                if (stars >= 0 && stars < 4) {
                    lvlButtons[i].transform.FindChild("Image").GetComponent<Image>().sprite = star[stars];
                }
                lvlButtons[i].transform.FindChild("Text").gameObject.SetActive(true);
                lvlButtons[i].GetComponent<Image>().sprite = unlocked;
            }
        }
    }

    public void OpenGameURL(string sURL)
    {
        Application.OpenURL(sURL);
      
    }

    public void SetGameRegime(int i)
    {
        // GameController treats 1 as death match; any other value plays missions.
        PlayerPrefs.SetInt("isDeathMatch", i);
    }
}
