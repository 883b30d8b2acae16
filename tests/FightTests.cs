/*
 * Drives one loaded mission per test through weapons, grenades, bots, spawners and pickups, and
 * asserts on the game's state after running frames. Each test starts with StartMission, which
 * loads game1 on fresh prefs, closes the shop, resumes play and then sets the bot cap. Bot places
 * a bot from the scene's first bot prefab and runs one frame so its scripts start before the test
 * acts on it. The static properties look the controllers up again on every use, so they follow
 * whichever scene was loaded last. Tests run one after another because they share the engine's
 * scene, prefs and log.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Weapons, grenades, bots and pickups in a mission of the example's "game1".</summary>
public class FightTests
{
    /// <summary>
    /// Looked up on each access rather than cached, so it refers to the object in the most recently
    /// loaded scene.
    /// </summary>
    static GameController Game { get { return Play.Find<GameController>(); } }
    static PlayerController Hero { get { return Play.Find<PlayerController>(); } }
    /// <summary>
    /// The player's weapon set, indexed by weapon id; in these tests 0 is the gun and 3 is the
    /// grenade.
    /// </summary>
    static WeaponController Arms { get { return Game.playerWeapons; } }

    /// <summary>
    /// Passing 0 leaves only the bots a test places itself, since the spawner test shows that
    /// botMax caps how many bots the spawners make.
    /// </summary>
    static void StartMission(int botMax = 10)
    {
        Play.Load("game1");
        // On fresh prefs CloseShop alone leaves time stopped while the tutorial shows, so
        // SetPause(true) is needed to bring timeScale back to 1.
        Game.CloseShop();
        Game.SetPause(true);
        Game.botMax = botMax;
    }

    /// <summary>A bot of the scene's prefab; a pinned one does not walk.</summary>
    static Player Bot(float z, bool pinned = true, float yaw = 0)
    {
        // Bots stand on the z axis at the given distance, turned by yaw degrees about y; the chase
        // test's yaw of 180 faces the bot back towards the player.
        GameObject b = (GameObject)Object.Instantiate(Game.bot[0], new Vector3(0, 0, z), Quaternion.Euler(0, yaw, 0));
        // Disabling the NavMeshAgent keeps the bot in place, so assertions that depend on distance
        // stay valid.
        b.GetComponent<NavMeshAgent>().enabled = !pinned;
        // One frame lets the new bot's start-up scripts run before the caller uses it.
        Play.Run();
        return b.GetComponent<Player>();
    }

    [Fact]
    public void AGunHurtsTheBotInFrontSpendsARoundAndShowsBloodAndAnEmptyOneRecharges()
    {
        StartMission(0);
        Player bot = Bot(5);
        Weapon gun = Arms.weapons[0];
        Arms.Fire();
        Play.Run(0.15f);
        // Health starts at 100, so this range means one shot did between 40 and 79 damage.
        Assert.InRange(bot.health, 100 - 79, 100 - 40);
        // One shot spends one round, leaving 9 in the magazine.
        Assert.Equal(9, gun.bulletsInMag);
        Assert.NotNull(GameObject.Find("blood(Clone)"));

        // With one round left, the next shot empties the magazine and starts the recharge.
        gun.bulletsInMag = 1;
        Vector3 at = gun.transform.localPosition;
        Arms.Fire();
        Play.Run(0.3f);
        Assert.Equal(0, gun.bulletsInMag);
        Assert.True(gun.recharging);
        // While recharging, the gun is lowered. A second later it is back at its first local
        // position, but canFire is still false with the magazine at 0.
        Assert.True(gun.transform.localPosition.y < at.y);
        Play.Run(1);
        Assert.Equal(at, gun.transform.localPosition);
        Assert.False(gun.canFire);
    }

    [Fact]
    public void SwitchingWeaponsChangesTheActiveOneAndTheHud()
    {
        StartMission(0);
        // Seven rounds let the HUD text be told apart from the other weapons' counts.
        Arms.weapons[2].bulletsInMag = 7;
        Arms.ChangeWeaponTo(2);
        Play.Run(0.5f);
        Assert.Equal(2, Arms.currentWeaponId);
        // The set has four weapons, and only the chosen one's object stays active.
        Assert.Equal(new[] { false, false, true, false }, Arms.weapons.Select(w => w.gameObject.activeSelf));
        // The HUD marks the chosen slot red and the others white, and shows the chosen weapon's
        // rounds.
        Assert.Equal(Color.red, Hero.WeaponBack[2].color);
        Assert.Equal(Color.white, Hero.WeaponBack[0].color);
        Assert.Equal("7", Hero.weapontxt.text);
    }

    [Fact]
    public void AGrenadeHurtsBotsByDistanceAndOneThePlayerDidNotThrowTakesBackTheKill()
    {
        StartMission(0);
        // Bots at 5, 9 and 14 show damage falling with distance: the near bot dies, the middle one
        // keeps about 20 health and the far one is untouched.
        Player near = Bot(5), mid = Bot(9), far = Bot(14);
        Arms.ChangeWeaponTo(3);
        Arms.Fire();
        // 2.1 seconds covers the throw and the explosion.
        Play.Run(2.1f);
        Assert.False(near.GetComponent<BotController>().isActive);
        Assert.InRange(mid.health, 19, 21);
        Assert.Equal(100, far.health);
        Assert.Equal(1, Hero.mission_Kills);

        // Five more seconds pass, after which the near bot is gone, since a dead bot is removed
        // five seconds after it dies.
        Play.Run(5);
        // A grenade spawned straight from the prefab has no thrower. It finishes the middle bot,
        // yet the kill count stays at 1, so only the player's own throws count as kills.
        Object.Instantiate(Arms.weapons[3].bulletPrefab, mid.transform.position, Quaternion.identity);
        Play.Run(2.1f);
        Assert.False(mid.GetComponent<BotController>().isActive);
        Assert.Equal(1, Hero.mission_Kills);

        // A shell that explodes on contact explodes once, though it touches two bots in one step.
        Player left = Bot(30), right = Bot(32);
        // The shell sits at z 31, between the bots at 30 and 32.
        WGranade shell = ((GameObject)Object.Instantiate(Arms.weapons[3].bulletPrefab, new Vector3(0, 0, 31), Quaternion.identity)).GetComponent<WGranade>();
        // As a bullet with energy 5 and a trigger collider, it explodes on contact. Each bot
        // losing exactly 55 shows that the explosion happened once, not once per bot touched.
        shell.isBullet = true;
        shell.energy = 5;
        shell.gameObject.AddComponent<SphereCollider>().isTrigger = true;
        Play.Run();
        Assert.Equal(100 - 55, left.health);
        Assert.Equal(100 - 55, right.health);
    }

    [Fact]
    public void SpawnersMakeBotsUpToBotMaxAndBotsWalkBetweenWaypoints()
    {
        // The player is moved 200 along x, far from the bots, so that no bot sees it.
        StartMission(3);
        Hero.transform.position = new Vector3(200, 0, 0);
        var reached = new System.Collections.Generic.HashSet<float>();
        // 1500 frames give the spawners time to reach botMax and the bots time to walk. Each frame
        // records the z of any Wp-tagged waypoint that a bot comes within 4 units of.
        for (int i = 0; i < 1500; i++)
        {
            Play.Run();
            foreach (BotController b in Object.FindObjectsOfType<BotController>())
                foreach (GameObject wp in GameObject.FindGameObjectsWithTag("Wp"))
                    if (Vector3.Distance(b.transform.position, wp.transform.position) < 4) reached.Add(wp.transform.position.z);
        }
        Assert.Equal(3, Object.FindObjectsOfType<BotController>().Length);
        Assert.Equal(3, Game.botNum);
        // Two distinct waypoint z values mean the bots travelled between waypoints rather than
        // staying at one.
        Assert.Equal(2, reached.Count);
    }

    [Fact]
    public void ABotThatSeesThePlayerChasesStopsAndFires()
    {
        // Patrol (state 2) turns to chase (0) on the first frame: the player is 14 ahead, in reach of the ray.
        StartMission(0);
        BotController bot = Bot(14, false, 180).GetComponent<BotController>();
        var states = new System.Collections.Generic.List<int> { bot.state };
        // The loop stops at the player's first loss of health, capped at 1500 frames; states
        // records each change of the bot's state in order.
        for (int i = 0; i < 1500 && Hero.player.health == Hero.player.maxHealth; i++)
        {
            Play.Run();
            if (states.Last() != bot.state) states.Add(bot.state);
        }
        // The bot first chases (0) and then stops to fire (1).
        Assert.Equal(new[] { 0, 1 }, states.Take(2));
        Assert.True(Hero.player.health < Hero.player.maxHealth);
    }

    [Fact]
    public void ABotThatDiesCountsAKillAddsMoneyAndIsGoneFiveSecondsLater()
    {
        StartMission(0);
        Player bot = Bot(20);
        int bots = Game.botNum;
        // Zero health is enough for the bot to die on the next frame.
        bot.health = 0;
        Play.Run();
        Assert.Equal(1, Hero.mission_Kills);
        // A kill pays 25 money, which also appears in score1.
        Assert.Equal(25, Hero.money);
        Assert.Equal("25", Hero.score1.text);
        Assert.Equal(bots - 1, Game.botNum);
        // Removal comes five seconds after death: at 4.8 seconds the object is still there, and at
        // 5.1 it is destroyed, so it tests false.
        Play.Run(4.8f);
        Assert.True(bot.gameObject);
        Play.Run(0.3f);
        Assert.False(bot.gameObject);
    }

    [Fact]
    public void PickupsGiveMoneyHealthAndAWeaponAndAZombieOrBossTouchTakesHealth()
    {
        StartMission(0);
        Transform hero = Hero.transform;
        // Moving the player onto a pickup and running a frame triggers that pickup.
        hero.position = GameObject.Find("Coin").transform.position;
        Play.Run();
        // A coin gives 50 money, plays its sound and is then removed.
        Assert.Equal(50, Hero.money);
        Assert.True(GameObject.Find("sndCoin").GetComponent<AudioSource>().isPlaying);
        Assert.Null(GameObject.Find("Coin"));

        // Starting from 4500, the health pack brings health to 5000.
        Hero.player.health = 4500;
        hero.position = GameObject.Find("HealthPack").transform.position;
        Play.Run();
        Assert.Equal(5000, Hero.player.health);

        // The weapon pickup makes weapon 1 usable again and shows its magazine in both the HUD and
        // the shop.
        Arms.weapons[1].canFire = false;
        gunUP pickup = Play.Find<gunUP>();
        hero.position = pickup.transform.position;
        Play.Run();
        Assert.True(pickup.Weaponsmag[0].activeSelf && pickup.Weaponsmagshop[0].activeSelf);
        Assert.True(Arms.weapons[1].canFire);

        // Each enemy is created with its tag at x 20 and z equal to the tag's length (5 for Zombi,
        // 3 for Bos), with a trigger collider. One frame registers it, then the player is moved
        // onto it.
        foreach (string tag in new[] { "Zombi", "Bos" })
        {
            GameObject enemy = new GameObject(tag) { tag = tag };
            enemy.transform.position = new Vector3(20, 0, tag.Length);
            enemy.AddComponent<SphereCollider>().isTrigger = true;
            Play.Run();
            hero.position = enemy.transform.position;
            Play.Run();
        }
        // The two touches together cost 200 health, as 50 and 150.
        Assert.Equal(5000 - 50 - 150, Hero.player.health);
    }
}
