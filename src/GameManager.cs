/*
 * Tracks a level's play state and stores per-location progress and stars in PlayerPrefs. Start
 * loads the stored level, best level and score, resets the earned stars and switches to Play. Win
 * clamps and records the stars, raises the best finished level and shows the win screen; Lose only
 * swaps screens. Progress reaches PlayerPrefs when LevelRestart, LoadMenu or LoadMenulLevel save
 * before loading another scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {

    public GameObject screenGame;
    public GameObject screenPause;
    public GameObject screenWin;
    public GameObject screenLose;

    public GameState gameState;
    public PlayerData playerInfo;

    public Sprite[] star;

    // Progress and stars are kept per location, under the keys the menu reads and writes.
    int location;


    void Start() {
        LoadPlayerData();
        // Stars start at 0 each level, and Win clamps whatever has been added by then.
        playerInfo.Star = 0;
        ChangeState("Play");
    }

    void Update() {
        switch (gameState) {
            case GameState.Play:
                break;
        }
    }

    /// <summary>
    /// Maps a state name to GameState. Only Play and Pause change Time.timeScale; Win and Lose keep
    /// the current scale, and an unknown name logs a warning and keeps the previous state.
    /// </summary>
    public void ChangeState(string state) {
        Debug.Log("Switch game state to " + state);
        switch (state) {
            case "Play":
                gameState = GameState.Play;
                Time.timeScale = 1;
                break;
            case "Pause":
                gameState = GameState.Pause;
                Time.timeScale = 0;
                break;
            case "Win":
                gameState = GameState.Win;
                break;
            case "Lose":
                gameState = GameState.Lose;
                break;
            default:
                Debug.LogWarning("STATE NOT FOUND!");
                break;
        }
    }

    public void LevelRestart() {
        SavePlayerData();
        Time.timeScale = 1;
        // Loads the scene named "game", not a per-location scene.
        Application.LoadLevel("game");
    }

    public void LoadMenu() {
        // "levels" 0 sends the menu to its default screen; LoadMenulLevel writes 1 instead.
        PlayerPrefs.SetInt("levels", 0);
        SavePlayerData();
        Time.timeScale = 1;
        Application.LoadLevel("menu");
    }

    public void LoadMenulLevel() {
        PlayerPrefs.SetInt("levels", 1);
        SavePlayerData();
        Time.timeScale = 1;
        Application.LoadLevel("menu");
    }

    public void Lose() {
        Debug.Log("Lose");
        screenGame.SetActive(false);
        screenLose.SetActive(true);
    }

    public void Win() {
        Debug.Log("Win " + playerInfo.Star.ToString() + " stars" );
        screenGame.SetActive(false);
        screenWin.SetActive(true);

        // Clamping keeps the index into star valid, so star needs four sprites, for 0 to 3 stars.
        playerInfo.Star = Mathf.Clamp(playerInfo.Star, 0, 3);
        SetLevelStar(playerInfo.Star);

        // LevelEnded only grows: finishing level 3 after level 5 keeps 5.
        if (playerInfo.LevelCurrent > playerInfo.LevelEnded) {
            playerInfo.LevelEnded = playerInfo.LevelCurrent;
        }
        screenWin.transform.Find("Image").GetComponent<Image>().sprite = star[playerInfo.Star];
    }

    void LoadPlayerData() {
        // GetInt returns 0 for a missing key, so location defaults to 0. Missing progress keys
        // leave the fields at their serialized values.
        location = PlayerPrefs.GetInt("Location");
        if (PlayerPrefs.HasKey("LevelCurrent" + location)) {
            playerInfo.LevelCurrent = PlayerPrefs.GetInt("LevelCurrent" + location);
        }
        if (PlayerPrefs.HasKey("LevelEnded" + location)) {
            playerInfo.LevelEnded = PlayerPrefs.GetInt("LevelEnded" + location);
        }
        if (PlayerPrefs.HasKey("Score")) {
            playerInfo.Score = PlayerPrefs.GetInt("Score");
        }
    }

    void SavePlayerData() {
        PlayerPrefs.SetInt("LevelCurrent" + location, playerInfo.LevelCurrent);
        PlayerPrefs.SetInt("LevelEnded" + location, playerInfo.LevelEnded);
        PlayerPrefs.SetInt("Score", playerInfo.Score);
        // Save flushes every pending PlayerPrefs change to disk, including star keys SetLevelStar
        // wrote.
        PlayerPrefs.Save();
    }

    int GetLevelStar() {
        int stars = 0;
        string key = "lvl" + location + "_" + playerInfo.LevelCurrent;
        if (PlayerPrefs.HasKey(key)) {
            stars = PlayerPrefs.GetInt(key);
        }
        return stars;
    }

    /// <summary>
    /// Keeps the best result per level: with 2 stars stored, a new 1 is ignored and a new 3
    /// replaces it. A missing key is written directly.
    /// </summary>
    void SetLevelStar(int stars) {
        int star = 0;
        string key = "lvl" + location + "_" + playerInfo.LevelCurrent;
        if (PlayerPrefs.HasKey(key)) {
            star = PlayerPrefs.GetInt(key);
            if (star < stars) {
                PlayerPrefs.SetInt(key, stars);
                Debug.Log("saved stars: ");
                Debug.Log( stars);
            }
        }else {
            PlayerPrefs.SetInt(key, stars);
            Debug.Log("saved stars: ");
            Debug.Log(stars);
        }
    }


    /// <summary>
    /// Serializable, so its inspector values act as defaults when keys are missing.
    /// </summary>
    [System.Serializable]
    public struct PlayerData {
        public int LevelCurrent;
        public int LevelEnded;
        public int LevelMax;
        public int Score;
        public int Star;
    }

    public enum GameState {
        Play,
        Pause,
        Win,
        Lose
    }
}
