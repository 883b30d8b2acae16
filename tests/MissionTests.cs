/*
 * Walks through the menu, the shop and a mission using their public calls. Each test seeds prefs
 * inside the Load callback, because Load clears all prefs first. Progress is stored in PlayerPrefs
 * keys such as Score, LocationHaveN, LevelEndedN and lvlN_M, and the tests check both those keys
 * and the UI built from them. StartMission here loads nothing; it only closes the shop and resumes
 * play, so each test loads its scene first. The last test covers the separate "game" scene and its
 * GameManager state machine.
 */
using UnityEngine;
using Xunit;

/// <summary>The menu and a mission, through the scenes as the example builds them and the game's own calls.</summary>
public class MissionTests
{
    static GameController Game { get { return Play.Find<GameController>(); } }
    static PlayerController Hero { get { return Play.Find<PlayerController>(); } }

    static void StartMission()
    {
        Game.CloseShop();
        Game.SetPause(true);
    }

    [Fact]
    public void MenuShowsTheSavedScoreAndBuysALocationWithIt()
    {
        // A score of 3200 buys location 1 and drops to 200, so that location costs 3000; location
        // 0 is marked owned.
        Play.Load("menu", () => { PlayerPrefs.SetInt("Score", 3200); PlayerPrefs.SetInt("LocationHave0", 1); });
        MenuManager m = Play.Find<MenuManager>();
        Assert.Equal("3200", m.ScoreText.text);
        // Owned location 0 has no lock image, while location 1 shows both its lock and its buy
        // button.
        Assert.False(m.CloseImage[0].activeSelf);
        Assert.True(m.CloseImage[1].activeSelf && m.Buybtn[1].activeSelf);
        m.buyloc(1);
        Assert.Equal("200", m.ScoreText.text);
        Assert.False(m.CloseImage[1].activeSelf || m.Buybtn[1].activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("LocationHave1"));

        // 2999 is one short of the 3000 price, so the purchase changes nothing.
        Play.Load("menu", () => PlayerPrefs.SetInt("Score", 2999));
        m = Play.Find<MenuManager>();
        m.buyloc(1);
        Assert.Equal("2999", m.ScoreText.text);
        Assert.True(m.CloseImage[1].activeSelf);
    }

    [Fact]
    public void ALocationListsItsLevelsWithLocksAndStarsAndLoadsTheOpenOnes()
    {
        // LevelEnded1 of 2 marks levels 1 and 2 as finished, which opens level 3 and keeps level 4
        // locked; lvl1_1 and lvl1_2 hold 3 and 1 stars.
        Play.Load("menu", () => { PlayerPrefs.SetInt("LevelEnded1", 2); PlayerPrefs.SetInt("lvl1_1", 3); PlayerPrefs.SetInt("lvl1_2", 1); });
        MenuManager m = Play.Find<MenuManager>();
        m.SelectLocation(1);
        Assert.True(m.LevelMenu.gameObject.activeSelf);
        Assert.False(m.MainMenu.gameObject.activeSelf);
        // Local helper that reads the star image on a level button.
        Sprite Stars(int i) { return m.lvlButtons[i].transform.Find("Image").GetComponent<UnityEngine.UI.Image>().sprite; }
        // Buttons show star[3] and star[1] for the finished levels, star[0] for the open level 3
        // and star[4] for the locked level 4; the locked button also hides its number.
        Assert.Equal(new[] { m.star[3], m.star[1], m.star[0], m.star[4] }, new[] { Stars(0), Stars(1), Stars(2), Stars(3) });
        Assert.Same(m.unlocked, m.lvlButtons[2].GetComponent<UnityEngine.UI.Image>().sprite);
        Assert.Same(m.blocked, m.lvlButtons[3].GetComponent<UnityEngine.UI.Image>().sprite);
        Assert.False(m.lvlButtons[3].transform.Find("Text").gameObject.activeSelf);

        // Level 4 is locked, so the scene stays menu. Level 3 is open, and location 1 loads game2
        // with level 3's mission.
        m.LoadLevel(4);
        Play.Run();
        Assert.Equal("menu", Engine.sceneName);
        m.LoadLevel(3);
        Play.Run(0.1f);
        Assert.Equal("game2", Engine.sceneName);
        Assert.Equal(3, Game.currentLevel);
        Assert.Equal("KILL 20 ENEMIES IN 200 SECONDS", Game.MissionInfo.text);
    }

    [Fact]
    public void SurvivalLoadsLevel21WithTheDefaultMission()
    {
        Play.Load("menu");
        MenuManager m = Play.Find<MenuManager>();
        // In survival mode, selecting a location starts level 21 at once; here that is location
        // 0's scene, game1.
        m.SwitchSurvival(true);
        m.SelectLocation(0);
        Play.Run(0.1f);
        Assert.Equal("game1", Engine.sceneName);
        Assert.Equal(21, Game.currentLevel);
        Assert.Equal("KILL 15 ENEMIES IN 120 SECONDS", Game.MissionInfo.text);
    }

    [Fact]
    public void AMissionStartsPausedInTheShopAndItsBannerHidesAfterPlayResumes()
    {
        // On fresh prefs, a mission opens with the shop showing and time stopped.
        Play.Load("game1");
        Assert.True(Game.SHOP.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("KILL 5 ENEMIES IN 60 SECONDS", Game.MissionInfo.text);
        Assert.Equal("KILL 5 ENEMIES IN 60 SECONDS", Game.miss1.text);
        // The banner stays up through five seconds of stopped time and hides between 2.9 and 3.1
        // seconds after play resumes.
        Play.Run(5);
        Assert.True(Game.miss.activeSelf);
        StartMission();
        Assert.Equal(1, Time.timeScale);
        Play.Run(2.9f);
        Assert.True(Game.miss.activeSelf);
        Play.Run(0.2f);
        Assert.False(Game.miss.activeSelf);
    }

    [Fact]
    public void TheShopSellsAmmunitionForMoneyAndClosingItRefillsAndOpensTheTutorial()
    {
        // A saved score of 250 becomes the player's money in the mission.
        Play.Load("game1", () => PlayerPrefs.SetInt("Score", 250));
        Shop shop = Play.Find<Shop>();
        Weapon[] w = Game.playerWeapons.weapons;
        // Item 0 costs 100 and fills weapon 0's magazine to 60, shown on its button. Item 2 gives
        // weapon 2 ten rounds and leaves money at 150.
        shop.Buy(0);
        Assert.Equal(60, w[0].bulletsInMag);
        Assert.Equal(150, Hero.money);
        Assert.Equal("60", shop.btnTxt2[0].text);
        shop.Buy(2);
        Assert.Equal(10, w[2].bulletsInMag);
        Assert.Equal(150, Hero.money);

        // An emptied weapon 1 and a changed mags entry show what closing the shop saves and
        // refills.
        w[1].bulletsInMag = 0;
        w[1].canFire = false;
        shop.mags[6] = 2;
        // Closing saves w1 as 1 and w7 as mags[6], so each wN key is one above its mags index. It
        // also refills weapon 1 to 30 rounds and lets it fire again.
        Game.CloseShop();
        Assert.Equal(1, PlayerPrefs.GetInt("w1"));
        Assert.Equal(2, PlayerPrefs.GetInt("w7"));
        Assert.Equal(30, w[1].bulletsInMag);
        Assert.True(w[1].canFire);
        Assert.False(Game.SHOP.activeSelf);
        // On fresh prefs the tutorial opens and time stays stopped. A tutor value of 1 also shows
        // it, while 0 skips it and resumes time.
        Assert.True(Game.tutor.activeSelf);
        Assert.Equal(0, Time.timeScale);

        Play.Load("game1", () => PlayerPrefs.SetInt("tutor", 1));
        Game.CloseShop();
        Assert.True(Game.tutor.activeSelf);
        Play.Load("game1", () => PlayerPrefs.SetInt("tutor", 0));
        Game.CloseShop();
        Assert.False(Game.tutor.activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void PauseStopsTheMissionAndEveryThirdPauseShowsAnAdvert()
    {
        Play.Load("game1");
        StartMission();
        // After pause i the advert count is i / 3 in integer division, so adverts appear on pauses
        // 3 and 6 only.
        for (int i = 1; i <= 6; i++)
        {
            Game.SetPause(false);
            Game.ReklamaPausa();
            Assert.Equal(0, Time.timeScale);
            Assert.False(Hero.isActive);
            Assert.Equal(i / 3, Play.log.FindAll(l => l == "Log: Advert shown").Count);
            Game.SetPause(true);
            Assert.True(Hero.isActive);
        }
    }

    [Fact]
    public void AMissionIsWonWhenTheKillsAreReached()
    {
        // Location 0, level 1; reaching 5 kills wins on the next frame.
        Play.Load("game1", () => { PlayerPrefs.SetInt("Location", 0); PlayerPrefs.SetInt("LevelCurrent0", 1); });
        StartMission();
        Hero.player.health = 2000;
        Hero.money = 75;
        Hero.mission_Kills = 5;
        Play.Run(0.1f);
        Assert.True(Game.ScreenWin.activeSelf);
        Assert.Equal("YOU WIN", Hero.WinLose.text);
        Assert.Equal(0, Time.timeScale);
        // The win saves 2 stars for this level in lvl0_1, marks level 1 as ended and saves the
        // money of 75 as Score.
        Assert.Equal(2, PlayerPrefs.GetInt("lvl0_1"));
        Assert.Equal(1, PlayerPrefs.GetInt("LevelEnded0"));
        Assert.Equal(75, PlayerPrefs.GetInt("Score"));
    }

    [Fact]
    public void AMissionIsLostWhenTimeRunsOutOrThePlayerDiesAndRessurectContinuesIt()
    {
        Play.Load("game1");
        StartMission();
        // Level 1's limit is 60 seconds: there is no result at 59.8 seconds, and the mission is
        // lost by 60.1.
        Play.Run(59.8f);
        Assert.False(Game.ScreenWin.activeSelf);
        Play.Run(0.3f);
        Assert.Equal("YOU LOSE", Hero.WinLose.text);

        Play.Load("game1");
        StartMission();
        // Zero health loses at once, stopping both time and the player.
        Hero.player.health = 0;
        Play.Run(0.1f);
        Assert.Equal("YOU LOSE", Hero.WinLose.text);
        Assert.False(Hero.isActive);
        Assert.Equal(0, Time.timeScale);

        // Ressurect refills health, and the mission timer then counts down again from where it
        // stopped, one second per second.
        Hero.Ressurect();
        Assert.Equal(Hero.player.maxHealth, Hero.player.health);
        Assert.True(Hero.isActive);
        float left = Hero.mission_Timer;
        Play.Run(1);
        Assert.Equal(left - 1, Hero.mission_Timer, 2);
    }

    [Fact]
    public void AfterAWinTheMenuShowsTheStarsAndNextLevelPlaysTheNextLevel()
    {
        Play.Load("menu");
        // The level is loaded through the menu so that its level and location prefs are set as in
        // real play.
        Play.Find<MenuManager>().LoadLevel(1);
        Play.Run(0.1f);
        StartMission();
        Hero.mission_Kills = 5;
        Play.Run(0.1f);
        // Back in the menu after a win, the level list opens with level 1's stars and level 2's
        // number showing.
        Game.LoadMenu();
        Play.Run(0.1f);
        MenuManager m = Play.Find<MenuManager>();
        Assert.True(m.LevelMenu.gameObject.activeSelf);
        Assert.False(m.MainMenu.gameObject.activeSelf);
        Assert.Same(m.star[3], m.lvlButtons[0].transform.Find("Image").GetComponent<UnityEngine.UI.Image>().sprite);
        Assert.True(m.lvlButtons[1].transform.Find("Text").gameObject.activeSelf);

        m.LoadLevel(1);
        Play.Run(0.1f);
        // Replay keeps level 1. NextLevel moves to level 2, whose mission is 15 kills in 150
        // seconds.
        Game.Replay();
        Play.Run(0.1f);
        Assert.Equal(1, Game.currentLevel);
        Game.NextLevel();
        Play.Run(0.1f);
        Assert.Equal(2, Game.currentLevel);
        Assert.Equal("KILL 15 ENEMIES IN 150 SECONDS", Game.MissionInfo.text);
    }

    [Fact]
    public void GameManagerPlaysPausesStoresStarsAndLoads()
    {
        // Location 1, level 4, with 2 levels ended.
        Play.Load("game", () => { PlayerPrefs.SetInt("Location", 1); PlayerPrefs.SetInt("LevelCurrent1", 4); PlayerPrefs.SetInt("LevelEnded1", 2); });
        GameManager g = Play.Find<GameManager>();
        Assert.Equal(1, Time.timeScale);
        g.ChangeState("Pause");
        Assert.Equal(0, Time.timeScale);
        g.ChangeState("Play");
        Assert.Equal(GameManager.GameState.Play, g.gameState);
        Assert.Equal(1, Time.timeScale);

        // A Star value of 7 is saved as 3 in lvl1_4 and shown as star[3] on the win screen.
        g.playerInfo.Star = 7;
        g.Win();
        Assert.True(g.screenWin.activeSelf);
        Assert.Equal(3, PlayerPrefs.GetInt("lvl1_4"));
        Assert.Same(g.star[3], g.screenWin.transform.Find("Image").GetComponent<UnityEngine.UI.Image>().sprite);
        // Win raises LevelEnded from 2 to the current level, 4, and it is still 4 after the
        // restart.
        Assert.Equal(4, g.playerInfo.LevelEnded);
        g.Lose();
        Assert.True(g.screenLose.activeSelf);

        g.LevelRestart();
        Play.Run(0.1f);
        Assert.Equal("game", Engine.sceneName);
        g = Play.Find<GameManager>();
        Assert.Equal(4, g.playerInfo.LevelEnded);
        // Leaving for the menu opens its level list with level 4's stars and level 5's number now
        // showing.
        g.LoadMenulLevel();
        Play.Run(0.1f);
        Assert.Equal("menu", Engine.sceneName);
        MenuManager m = Play.Find<MenuManager>();
        Assert.True(m.LevelMenu.gameObject.activeSelf);
        Assert.False(m.MainMenu.gameObject.activeSelf);
        Assert.Same(m.star[3], m.lvlButtons[3].transform.Find("Image").GetComponent<UnityEngine.UI.Image>().sprite);
        Assert.True(m.lvlButtons[4].transform.Find("Text").gameObject.activeSelf);
    }
}
