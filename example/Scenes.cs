using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;

namespace Example
{
    /// <summary>
    /// Builds in code what Unity would load from the scene files: the objects, components and field
    /// values that the scripts look up or use. Plain placeholders stand in for art and sound.
    /// </summary>
    public static class Scenes
    {
        public static void Register()
        {
            Engine.Register("menu", Menu);
            Engine.Register("game1", Mission);
            Engine.Register("game2", Mission);
            Engine.Register("game", Levels);
        }

        static GameObject Obj(string name, Transform parent = null, bool active = true, params Type[] components)
        {
            GameObject g = new GameObject(name, components);
            if (parent != null) g.transform.SetParent(parent, false);
            g.SetActive(active);
            return g;
        }

        static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
        {
            return (T)Obj(name, parent, active, typeof(T)).GetComponent(typeof(T));
        }

        static Text Label(string name, Transform parent, string text = "")
        {
            Text t = Add<Text>(name, parent);
            t.text = text;
            return t;
        }

        static T[] Many<T>(int count, Func<int, T> make) { return Enumerable.Range(0, count).Select(make).ToArray(); }

        static Sprite Art(string name) { return new Sprite { name = name }; }

        static void Services()
        {
            Add<LANRIDORFlurry>("Flurry");
            Add<GBNHZshow>("Ads");
        }

        static void Menu()
        {
            Transform canvas = Obj("Canvas", null, true, typeof(RectTransform)).transform;
            Obj("PanelLoading", canvas, false);

            MenuManager m = Add<MenuManager>("MenuManager");
            m.MainMenu = Add<RectTransform>("MainMenu", canvas);
            m.LocationsMenu = Add<RectTransform>("LocationsMenu", canvas, false);
            m.LevelMenu = Add<RectTransform>("LevelMenu", canvas, false);
            m.blocked = Art("blocked");
            m.unlocked = Art("unlocked");
            m.star = new[] { Art("stars0"), Art("stars1"), Art("stars2"), Art("stars3"), Art("locked") };
            m.lvlButtons = Many(10, i =>
            {
                Image b = Add<Image>("Level" + (i + 1), m.LevelMenu);
                Add<Image>("Image", b.transform);
                Label("Text", b.transform, (i + 1).ToString());
                return b.gameObject;
            });
            m.locationButtons = Many(2, i => Obj("Location" + (i + 1), m.LocationsMenu));
            m.Buybtn = Many(2, i => Obj("Buy", m.locationButtons[i].transform));
            m.CloseImage = Many(2, i => Obj("Lock", m.locationButtons[i].transform));
            m.spent = new float[] { 0, 3000 };
            m.textLoading = Label("Loading", canvas, "LOADING...").gameObject;
            m.textLoading.SetActive(false);
            m.ScoreText = Label("Score", m.MainMenu);
            m.playerInfo.LevelsMax = new[] { 10, 10 };

            Transform lobby = Obj("Multiplayer", canvas).transform;
            MultiPlayerMenuManager mp = Add<MultiPlayerMenuManager>("MultiPlayerMenuManager");
            mp.PanelNickCreation = Obj("PanelNickCreation", lobby);
            mp.PlayerID = Add<InputField>("Nick", mp.PanelNickCreation.transform);
            mp.NickName_btn = Add<Button>("NickButton", mp.PanelNickCreation.transform);
            mp.PanelRoomCreation = Obj("PanelRoomCreation", lobby);
            mp.RoomID = Add<InputField>("RoomName", mp.PanelRoomCreation.transform);
            mp.RoomID.text = "Room1";
            mp.Connect_Btn = Add<Button>("CreateButton", mp.PanelRoomCreation.transform);
            mp.btn_CreaRoom = Obj("btn_CreaRoom", lobby);
            mp.btn_refresh = Obj("btn_refresh", lobby);
            mp.RoomContainer = Add<RectTransform>("RoomContainer", lobby);
            mp.Room = Engine.Prefab(Obj("Room", null, true, typeof(RectTransform), typeof(Button), typeof(RoomConnecter)));
            Label("Name", mp.Room.transform);
            Label("Players", mp.Room.transform);
            Services();
        }

        static GameObject Prefab(string name, params Type[] components)
        {
            return Engine.Prefab(Obj(name, null, true, components));
        }

        /// <summary>An effect that removes itself after a while; bullets carry a Rigidbody.</summary>
        static GameObject Effect(string name) { return Prefab(name, typeof(bloodDelete), typeof(Rigidbody)); }

        static Weapon Gun(string name, Transform arm, int energy, int mag, GameObject bullet, bool isBot, bool mp)
        {
            Weapon w = Add<Weapon>(name, arm);
            w.anim = w.gameObject.AddComponent<Animation>();
            w.weaponObject = w.gameObject;
            w.weaponName = name;
            w.weaponType = 1;
            w.energy = energy;
            w.bulletsInMag = w.bulletsMagSize = mag;
            w.shootDelay = 0.1f;
            w.rechargeDelay = 1;
            w.bulletPrefab = bullet;
            w.isBot = isBot;
            w.isFlare = !isBot;
            w.MultiPlayer = mp;
            return w;
        }

        static WeaponController Arms(GameObject owner, GameObject bullet, bool isBot, bool mp)
        {
            WeaponController wc = owner.AddComponent<WeaponController>();
            wc.isBot = isBot;
            wc.arm = Obj("arm", owner.transform).transform;
            wc.weapons = Many(4, i => Gun("w" + (i + 1), wc.arm, isBot ? 20 : 80, isBot ? 1000 : 30, bullet, isBot, mp));
            return wc;
        }

        static void Place(GameObject g, float x, float z, float radius, bool trigger, int layer = 0)
        {
            g.transform.position = new Vector3(x, 0, z);
            SphereCollider c = g.AddComponent<SphereCollider>();
            c.radius = radius;
            c.isTrigger = trigger;
            g.layer = layer;
        }

        /// <summary>"game1" and "game2": a mission or a death match, as the stored prefs say.</summary>
        static void Mission()
        {
            GameObject bullet = Effect("bullet");
            Transform hud = Obj("Game").transform;

            GameObject fps = Obj("FPSController", null, true, typeof(CharacterController), typeof(FirstPersonController), typeof(Player));
            fps.tag = "Player";
            fps.layer = 8;
            Player player = fps.GetComponent<Player>();
            WeaponController wc = Arms(fps, bullet, false, false);
            wc.armRotator = Obj("FirstPersonCharacter", fps.transform).transform;
            wc.blood = Effect("blood");
            wc.blinkerAnimator = Add<Animator>("Blinker", hud);
            Weapon launcher = wc.weapons[3];
            launcher.weaponName = "Grenades";
            launcher.weaponType = 2;
            launcher.bulletsInMag = launcher.bulletsMagSize = 5;
            launcher.bulletPrefab = Prefab("grenade", typeof(WGranade), typeof(Rigidbody));
            WGranade g = launcher.bulletPrefab.GetComponent<WGranade>();
            g.delay = 2;
            g.radius = 12;
            g.energy = 20;
            g.postEffect = Effect("explosion");
            g.explSnd = Effect("sndExplosion");
            Add<Animator>("Model_Hands", wc.arm);

            PlayerController pc = fps.AddComponent<PlayerController>();
            fps.AddComponent<OnTrigger>().attackpower = 50;
            fps.AddComponent<characteranimator>();
            pc.player = player;
            pc.score1 = Label("Score", hud);
            pc.score2 = Label("Score2", hud);
            pc.hpBar = Add<Image>("HealthBar", hud);
            pc.Time1 = Label("Time", hud);
            pc.Time2 = Label("Time2", hud);
            pc.Kills1 = Label("Kills", hud);
            pc.Kills2 = Label("Kills2", hud);
            pc.weapontxt = Label("Ammo", hud);
            pc.wtxt = Many(4, i => Label("AmmoW" + (i + 1), hud));
            pc.WeaponBack = Many(4, i => Add<Image>("SlotW" + (i + 1), hud));
            pc.BlinkedBullet = Obj("BlinkedBullet", hud, false);
            pc.BlinkedTimer = Obj("BlinkedTimer", hud, false);
            pc.DeadPanel = Obj("DeadPanel", hud, false);
            pc.rndPosPlayer = new[] { Obj("Respawn1").transform, Obj("Respawn2").transform };
            pc.rndPosPlayer[0].position = new Vector3(10, 0, -10);
            pc.rndPosPlayer[1].position = new Vector3(-10, 0, -10);
            Obj("GlobalFire");

            GameController gc = Add<GameController>("GameController");
            pc.gameController = gc;
            gc.player = fps.transform;
            gc.playerController = pc;
            gc.playerWeapons = wc;
            gc.GAME = hud.gameObject;
            gc.ScreenWin = Obj("ScreenWin", null, false);
            pc.WinLose = Label("WinLose", gc.ScreenWin.transform);
            pc.killnum = Label("KillNum", gc.ScreenWin.transform);
            gc.ScreenLose = Obj("ScreenLose", null, false);
            gc.MissionInfo = Label("MissionInfo", hud);
            gc.miss = Obj("Mission");
            gc.miss1 = Label("MissionText", gc.miss.transform);
            gc.miss2 = Label("MissionText2", gc.miss.transform);
            gc.tutor = Obj("Tutorial", null, false);
            gc.SHOP = Obj("SHOP", null, false);
            gc.joy1 = Obj("Joystick", hud);
            gc.joy2 = Obj("FireStick", hud);

            Shop shop = Add<Shop>("Shop");
            shop.weaponName = wc.weapons.Select(w => w.weaponName).ToArray();
            shop.btnImg = Many(4, i => Add<Image>("Buy" + (i + 1), gc.SHOP.transform));
            shop.btnTxt = shop.btnImg.Select(b => Label("Name", b.transform)).ToArray();
            shop.btnTxt2 = shop.btnImg.Select(b => Label("Rounds", b.transform)).ToArray();
            shop.mags = new int[7];
            shop.price = new[] { 100, 200, 300, 400 };

            GameObject bot = Prefab("Bot", typeof(NavMeshAgent), typeof(Animation), typeof(Animator), typeof(Player), typeof(BotController));
            bot.tag = "bot";
            Place(bot, 0, 0, 1, false);
            bot.GetComponent<Player>().isBot = true;
            BotController bc = bot.GetComponent<BotController>();
            bc.weapons = Arms(bot, bullet, true, false);
            bc.weaponsMesh = Many(4, i => Obj("mesh" + (i + 1), bot.transform, false));
            bc.anim = bot.GetComponent<Animation>();
            bc.animator = bot.GetComponent<Animator>();
            RandomSound death = Prefab("sndDeath", typeof(AudioSource), typeof(RandomSound)).GetComponent<RandomSound>();
            death.snd = death.GetComponent<AudioSource>();
            death.sounds = new[] { new AudioClip { name = "die1" }, new AudioClip { name = "die2" } };
            bc.sndDeath = death.gameObject;
            gc.bot = new[] { bot };

            for (int i = 0; i < 2; i++)
            {
                BotAdder adder = Add<BotAdder>("BotAdder" + (i + 1));
                adder.transform.position = new Vector3(0, 0, 40);
                adder.radius = 1;
                adder.bot = bot;
                adder.makeNewBots = i == 1;
                adder.botTimeDelay = 5;
            }
            for (int i = 0; i < 2; i++)
            {
                GameObject wp = Obj("Wp");
                wp.tag = "Wp";
                Place(wp, 0, 6 + 18 * i, 1, true, 2);
            }

            foreach (string s in new[] { "sndCoin", "sndDie", "sndHealthPack" }) Add<AudioSource>(s);
            Coin coin = Add<Coin>("Coin");
            coin.addMoney = 50;
            Place(coin.gameObject, 3, 0, 0.5f, true, 2);
            HealthPack pack = Add<HealthPack>("HealthPack");
            pack.addH = 1000;
            pack.player = player;
            Place(pack.gameObject, -3, 0, 0.5f, true, 2);
            gunUP gun = Add<gunUP>("gunUP");
            gun.Weaponsmag = new[] { Obj("PickedW2", hud, false) };
            gun.Weaponsmagshop = new[] { Obj("ShopW2", gc.SHOP.transform, false) };
            Place(gun.gameObject, 0, -3, 0.5f, true, 2);

            PlayerIOController io = Add<PlayerIOController>("PlayerIOController");
            GameObject avatar = Prefab("RemotePlayer", typeof(Animator), typeof(MultiPlayerController));
            avatar.tag = "mpbot";
            Place(avatar, 0, 0, 1, false);
            MultiPlayerController mpc = avatar.GetComponent<MultiPlayerController>();
            mpc.anim = avatar.GetComponent<Animator>();
            mpc.Nick = Obj("Nick", avatar.transform, true, typeof(TextMesh)).GetComponent<TextMesh>();
            Arms(avatar, bullet, true, true);
            io.mp = new[] { avatar };
            io.stats_name = Label("StatsNames", hud);
            io.stats_date = Label("StatsScores", hud);
            io.ReplayBtn = Obj("ReplayButton", gc.ScreenWin.transform);
            io.Blood = Obj("Blood", hud, false);
            io.hidenUIMP = new[] { gc.miss, Obj("ShopButton", hud) };
            io.hidenUISP = new[] { Obj("StatsButton", hud) };
            Services();
        }

        /// <summary>"game": the level flow of GameManager.</summary>
        static void Levels()
        {
            GameManager m = Add<GameManager>("GameManager");
            m.screenGame = Obj("ScreenGame");
            m.screenPause = Obj("ScreenPause", null, false);
            m.screenWin = Obj("ScreenWin", null, false);
            Add<Image>("Image", m.screenWin.transform);
            m.screenLose = Obj("ScreenLose", null, false);
            m.star = new[] { Art("stars0"), Art("stars1"), Art("stars2"), Art("stars3") };
        }
    }
}
