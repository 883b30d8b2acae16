/*
 * Drives the death-match lobby and match while Peer, a second client, joins the same room through
 * PlayerIOClient and records every message it receives. Peer connects with its own id and creates
 * or joins a named room with a MapNumber. It then runs 0.1 seconds of frames so the join callback
 * can store conn. Tests find lobby rows through Listed, send pos, shoot and death messages from
 * the peer to act as the other player, and check the messages the game sends back. Each test
 * disconnects the peer at its end.
 */
using System.Collections.Generic;
using System.Linq;
using PlayerIOClient;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

/// <summary>The death-match lobby and match against the stand-in room server; another player is a
/// second client connected straight through PlayerIOClient, as another device would be.</summary>
public class MultiplayerTests
{
    class Peer
    {
        /// <summary>
        /// Set by the join callback and null until it runs.
        /// </summary>
        public Connection conn;
        /// <summary>
        /// Every message the room sends this client, in the order they arrive.
        /// </summary>
        public readonly List<Message> got = new List<Message>();

        public Peer(string id, string room, string map = "0")
        {
            // CreateJoinRoom creates the room or joins it if it exists, passing MapNumber in the
            // room data; the message handler is attached as soon as the connection arrives.
            PlayerIO.Connect("game", "public", id, null, null, null, c => c.Multiplayer.CreateJoinRoom(room, "test", true,
                new Dictionary<string, string> { { "MapNumber", map } }, null, conn => { this.conn = conn; conn.OnMessage += (s, m) => got.Add(m); }));
            Play.Run(0.1f);
        }

        /// <summary>
        /// Messages of one type, in the order received.
        /// </summary>
        public List<Message> Of(string type) { return got.Where(m => m.Type == type).ToList(); }
    }

    static MultiPlayerMenuManager Lobby { get { return Play.Find<MultiPlayerMenuManager>(); } }
    static PlayerController Hero { get { return Play.Find<PlayerController>(); } }
    static PlayerIOController Io { get { return Play.Find<PlayerIOController>(); } }

    /// <summary>
    /// Finds the RoomConnecter row for a room name among the lobby list's children, or returns null
    /// when the room is not listed.
    /// </summary>
    static RoomConnecter Listed(string room)
    {
        Transform list = Lobby.RoomContainer;
        return Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i).GetComponent<RoomConnecter>()).FirstOrDefault(r => r.RoomName == room);
    }

    [Fact]
    public void TheLobbyConnectsWithANickListsRoomsAndCreatesOne()
    {
        Play.Load("menu", () => PlayerPrefs.SetInt("isDeathMatch", 1));
        Peer other = new Peer("Other", "Alpha");
        // An empty nick opens the nick panel and lists no rooms; a real nick is saved to
        // PlayerNick and the lobby connects.
        Lobby.PlayerID.text = "";
        Lobby.ConnectToTheServer();
        Play.Run(0.1f);
        Assert.True(Lobby.PanelNickCreation.activeSelf);
        Assert.Null(Listed("Alpha"));

        Lobby.PlayerID.text = "Bob";
        Lobby.ConnectToTheServer();
        Play.Run(0.1f);
        Assert.False(Lobby.PanelNickCreation.activeSelf);
        Assert.Equal("Bob", PlayerPrefs.GetString("PlayerNick"));
        RoomConnecter alpha = Listed("Alpha");
        // The second child's text shows players over capacity: 1 of 8 for Alpha, which holds only
        // the peer.
        Assert.Equal("1 / 8", alpha.transform.GetChild(1).GetComponent<Text>().text);

        // CreateRoom closes the creation panel at once, and the new room is listed with map 1
        // after frames run.
        Lobby.MapNumber(1);
        Lobby.RoomID.text = "Beta";
        Lobby.CreateRoom();
        Assert.False(Lobby.PanelRoomCreation.activeSelf);
        Play.Run(0.1f);
        Assert.Equal(1, Listed("Beta").mapNumber);
        Assert.Equal("Beta", Listed("Beta").transform.GetChild(0).GetComponent<Text>().text);
        Assert.True(Listed("Alpha"));
        other.conn.Disconnect();
    }

    [Fact]
    public void JoiningARoomStoresItAndLoadsItsMapButAFullRoomIsNotJoined()
    {
        Play.Load("menu");
        Peer other = new Peer("Other", "Gamma", "1");
        Lobby.ConnectToTheServer();
        Play.Run(0.1f);
        RoomConnecter gamma = Listed("Gamma");
        // A count of 8 reads as full, so joining does nothing: the scene stays menu and RoomName
        // is not saved. At 7, the button's click joins.
        gamma.PlayersCount = 8;
        gamma.ConnectToTheRoom();
        Play.Run();
        Assert.Equal("menu", Engine.sceneName);
        Assert.False(PlayerPrefs.HasKey("RoomName"));

        gamma.PlayersCount = 7;
        gamma.GetComponent<Button>().onClick.Invoke();
        // Joining shows the loading panel and saves the room name and its map, here 1, as Location
        // before the next frame loads game2.
        Assert.True(GameObject.Find("Canvas").transform.Find("PanelLoading").gameObject.activeSelf);
        Assert.Equal("Gamma", PlayerPrefs.GetString("RoomName"));
        Assert.Equal(1, PlayerPrefs.GetInt("Location"));
        Play.Run();
        Assert.Equal("game2", Engine.sceneName);
        other.conn.Disconnect();
    }

    /// <summary>
    /// Starts a death match as Ann in the named room, with the peer joining; half a second lets
    /// both sides connect and send their first positions.
    /// </summary>
    static Peer Match(string room)
    {
        Play.Load("game1", () => { PlayerPrefs.SetInt("isDeathMatch", 1); PlayerPrefs.SetString("RoomName", room); PlayerPrefs.SetString("PlayerNick", "Ann"); });
        Peer other = new Peer("Other", room);
        Play.Run(0.5f);
        return other;
    }

    [Fact]
    public void TheMatchSendsPositionsWhileThePlayerMovesAndShowsTheOthers()
    {
        Peer other = Match("Delta");
        Assert.False(Io.ReplayBtn.activeSelf);
        Assert.True(Io.hidenUIMP.All(g => !g.activeSelf) && Io.hidenUISP.All(g => g.activeSelf));
        // Health starts at 500 in a match.
        Assert.Equal(500, Hero.player.health);
        // pos messages go out only while the player moves: none during a still second, and three
        // or four during a second of forward input. Argument 3, after the id, x and y, is z, and
        // it grows.
        int sent = other.Of("pos").Count;
        Assert.True(sent >= 1);
        Play.Run(1);
        Assert.Equal(sent, other.Of("pos").Count);
        CrossPlatformInputManager.SetAxis("Vertical", 1);
        Play.Run(1);
        CrossPlatformInputManager.SetAxis("Vertical", 0);
        List<Message> moves = other.Of("pos").Skip(sent).ToList();
        Assert.InRange(moves.Count, 3, 4);
        Assert.True(moves.Last().GetFloat(3) > moves.First().GetFloat(3));

        // The peer's pos carries x, y, z, a fourth float, weapon id 2 and a flag; the first one
        // creates the peer's avatar.
        other.conn.Send("pos", 0f, 0f, 10f, 0f, 2, false);
        Play.Run();
        MultiPlayerController avatar = Play.Find<MultiPlayerController>();
        // Moving forward in z plays Run and sideways in x plays Moving_right; once the avatar
        // reaches the point, it stands in combat mode.
        other.conn.Send("pos", 0f, 0f, 12f, 0f, 2, false);
        Play.Run(0.1f);
        Assert.Equal("Other", avatar.Nick.text);
        Assert.Equal("Run", avatar.anim.playing);
        Assert.Equal(2, avatar.GetComponent<WeaponController>().currentWeaponId);
        other.conn.Send("pos", 3f, 0f, 12f, 0f, 2, false);
        Play.Run(0.1f);
        Assert.Equal("Moving_right", avatar.anim.playing);
        Play.Run(0.5f);
        Assert.Equal(new Vector3(3, 0, 12), avatar.transform.position);
        Assert.Equal("Combat_Mode_Standing", avatar.anim.playing);

        // Disconnecting removes the avatar, so it tests false.
        other.conn.Disconnect();
        Play.Run(0.1f);
        Assert.False(avatar);
    }

    [Fact]
    public void HitsDeathsRespawnAndStatsGoThroughTheRoom()
    {
        Peer other = Match("Epsilon");
        // Ann's id as the room reports it, read from the first pos she sent.
        string ann = other.Of("pos")[0].GetString(0);
        // Puts the peer 5 ahead of Ann so that her shot hits it.
        other.conn.Send("pos", 0f, 0f, 5f, 0f, 0, false);
        Play.Run(0.5f);
        Play.Find<WeaponController>().Fire();
        Play.Run(0.1f);
        // One shoot message goes out, with the damage at 0, in the same 40 to 79 range as against
        // a bot, and Ann's id at 1.
        Message hit = Assert.Single(other.Of("shoot"));
        Assert.InRange(hit.GetInt(0), 40, 79);
        Assert.Equal(ann, hit.GetString(1));

        // A shoot naming Ann with 100 damage takes her from 500 to 400 health and flashes blood
        // for less than 0.2 seconds.
        other.conn.Send("shoot", ann, 100, "Other");
        Play.Run();
        Assert.Equal(400, Hero.player.health);
        Assert.True(Io.Blood.activeSelf);
        Play.Run(0.2f);
        Assert.False(Io.Blood.activeSelf);

        // Another 400 damage kills her: the dead panel shows, and a single death message names Ann
        // and then Other.
        other.conn.Send("shoot", ann, 400, "Other");
        Play.Run(0.1f);
        Assert.True(Hero.DeadPanel.activeSelf);
        Message death = Assert.Single(other.Of("death"));
        Assert.Equal(new[] { ann, "Other" }, new[] { death.GetString(0), death.GetString(1) });
        // ResurrectMP puts her at one of the rndPosPlayer points with her full 500 health.
        Hero.ResurrectMP();
        Assert.Contains(Hero.transform.position, Hero.rndPosPlayer.Select(t => t.position));
        Assert.Equal(500, Hero.player.health);
        Assert.False(Hero.DeadPanel.activeSelf);

        int money = Hero.money;
        // A death message from the peer carrying Ann's id pays her 100.
        other.conn.Send("death", ann);
        Play.Run(0.1f);
        Assert.Equal(money + 100, Hero.money);

        // Stats lists each player on its own line after a leading newline; each has one kill and
        // one death here.
        Io.Stats();
        Play.Run(0.1f);
        Assert.Equal("\n" + ann + "\nOther", Io.stats_name.text);
        Assert.Equal("\nkills: 1   death: 1\nkills: 1   death: 1", Io.stats_date.text);
        other.conn.Disconnect();
    }
}
