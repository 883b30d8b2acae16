/*
 * Links the local player to a PlayerIO room in deathmatch. Start connects with the nickname plus a
 * random suffix and joins or creates the room named in PlayerPrefs, after which a repeating
 * Positioner coroutine sends the player's position whenever an activity flag is set. The
 * connection handler only queues incoming messages. FixedUpdate applies them: it spawns and
 * updates remote MultiPlayerController objects keyed by player ID, applies damage, credits kills
 * and fills the stats texts. Outside deathmatch it only hides the single-player UI list.
 */
using System.Collections.Generic;
using PlayerIOClient;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public class PlayerIOController : MonoBehaviour
{
    private Client _client;
    private Connection _conn;
    public GameObject[] mp;
    private WeaponController WC;

    private string PlayerID;

    private Transform player;

    /// <summary>
    /// isActive1 tracks stick movement, isActive2 is set by SetActive, isActive3 is set by
    /// ResurrectMP and isActive4 mirrors WeaponController.isActive; any one of them makes
    /// Positioner send.
    /// </summary>
    public bool isActive1 = false, isActive2 = false, isActive3 = false;
    public bool isActive4 = false, isFire = false;

    [Header("Задержка в отправлении пакетов")]
    public float delay = 0.3f;

    private PlayerController PC;

    private List<Message> mess = new List<Message>();
    /// <summary>
    /// Remote players by their PlayerID string, added on their first "pos" message and removed on
    /// "PlayerLeft".
    /// </summary>
    private Dictionary<string, MultiPlayerController> mpController = new Dictionary<string, MultiPlayerController>();

    public Text stats_name, stats_date;

    string EnemyID;

    public GameObject ReplayBtn, Blood;

    [Header("HidenUI in Multiplayer")]
    public GameObject[] hidenUIMP;
    [Header("HidenUI in Singleplayer")]
    public GameObject[] hidenUISP;

    private float horizontal;
    private float vertical;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        WC = FindObjectOfType<WeaponController>();
        PC = FindObjectOfType<PlayerController>();

        // A 0 to 999 suffix is appended, and own messages are recognized by comparing against this
        // whole ID.
        PlayerID = PlayerPrefs.GetString("PlayerNick") + Random.Range(0,1000).ToString();

        if (PlayerPrefs.GetInt("isDeathMatch") == 1)
        {
            ReplayBtn.SetActive(false);

            CloseUIInMp(hidenUIMP);

            PlayerIO.Connect(
            "your-playerio-game-id",
            "public",
            PlayerID,
            null, null, null,
            delegate (Client client) {
                _client = client;
                Debug.Log("Server Connect");

                // The join data carries the spawn position and yaw, truncated to ints.
                _client.Multiplayer.CreateJoinRoom(PlayerPrefs.GetString("RoomName"), "test", true, null, new Dictionary<string, string> {
                        {"posx", ((int)player.transform.position.x).ToString()},
                        {"posy", ((int)player.transform.position.y).ToString()},
                        {"posz", ((int)player.transform.position.z).ToString()},
                        {"rot", ((int)player.transform.eulerAngles.y).ToString()}
                    }, delegate (Connection conn) {
                        _conn = conn;
                        Debug.Log("Room Connect");
                        // Messages are received, and positions sent, only after the room
                        // connection exists.
                        _conn.OnMessage += _conn_OnMessage;
                        StartCoroutine("Positioner");

                        FindObjectOfType<LANRIDORFlurry>().pSetEventStr("Multiplayer Enter in Game");
                    });
            }
        );
        }
        else
        {
            CloseUIInMp(hidenUISP);
        }
    }

    void Update()
    {
        horizontal = CrossPlatformInputManager.GetAxis("Horizontal");
        vertical = CrossPlatformInputManager.GetAxis("Vertical");

        if (horizontal == 0 && vertical == 0) isActive1 = false;
        else isActive1 = true;

        isActive4 = WC.isActive;
    }

    private void _conn_OnMessage(object sender, Message e)
    {
        // Only queues the message; FixedUpdate applies the queue and clears it.
        mess.Add(e);
    }

    void FixedUpdate()
    {
        foreach (Message k in mess)
        {
            switch (k.Type)
            {
                case "ping":
                    break;

                case "shoot":
                    // Damage comes straight off Player.health, which Player.Update then checks for
                    // zero; EnemyID keeps the last shooter for Death.
                    PC.player.health -= k.GetInt(0);
                    EnemyID = k.GetString(1);
                    StartCoroutine("DamageReceive");
                    break;

                case "pos":
                    // Own broadcast positions are ignored. The first packet from an unknown ID
                    // spawns mp[0] at the reported position and yaw, and later packets update it
                    // through SetData.
                    if (k.GetString(0) != PlayerID)
                    {
                        if (mpController.ContainsKey(k.GetString(0)))
                        {
                            mpController[k.GetString(0)].SetData(new Vector3(k.GetFloat(1), k.GetFloat(2), k.GetFloat(3)), new Vector3(0, k.GetFloat(4), 0), k.GetInt(5), k.GetBoolean(6));
                        }
                        else
                        {
                            GameObject obj = Instantiate(mp[0], new Vector3(k.GetFloat(1), k.GetFloat(2), k.GetFloat(3)), Quaternion.Euler(0, k.GetFloat(4), 0)) as GameObject;
                            mpController.Add(k.GetString(0), obj.GetComponent<MultiPlayerController>());

                            mpController[k.GetString(0)].PlayerID = k.GetString(0);
                            mpController[k.GetString(0)].SetData(new Vector3(k.GetFloat(1), k.GetFloat(2), k.GetFloat(3)), new Vector3(0, k.GetFloat(4), 0), k.GetInt(5), k.GetBoolean(6));
                        }
                    }
                    break;

                case "PlayerLeft":
                    if (mpController.ContainsKey(k.GetString(0)))
                    {
                        mpController[k.GetString(0)].Destroyer();
                        mpController.Remove(k.GetString(0));
                    }
                    break;

                case "death":
                    if (k.GetString(0) != PlayerID)
                    {
                        if (mpController.ContainsKey(k.GetString(0)))
                        {
                            mpController[k.GetString(0)].isDead = true;
                            mpController[k.GetString(0)].StartCoroutine("Death");
                        }

                        // A kill credited to this player's ID adds 100 money and saves the score.
                        if (k.GetString(1) == PlayerID)
                        {
                            PC.money += 100;
                            PC.UpdateScore();
                        }
                    }
                    break;

                case "stats":
                    // Rows are appended to the texts that Stats cleared when it sent the request.
                    stats_name.text += "\n" + k.GetString(0);
                    stats_date.text += "\nkills: " + k.GetInt(1) + "   death: " + k.GetInt(2);
                    break;
            }
        }
        // Clearing after the loop means each queued message is applied once.
        mess.Clear();
    }

    IEnumerator DamageReceive()
    {
        Blood.SetActive(true);

        yield return new WaitForSeconds(0.1f);

        Blood.SetActive(false);
    }

    IEnumerator Positioner()
    {
        // Sends x, y, z, yaw, the weapon ID and the respawn flag, then clears the one-shot flags.
        // isActive1 is recomputed every Update, and isActive2 keeps its value until SetActive
        // changes it.
        if (isActive1 || isActive2 || isActive3 || isActive4)
        {
            _conn.Send("pos", new object[] { player.transform.position.x, player.transform.position.y, player.transform.position.z, player.transform.eulerAngles.y, WC.currentWeaponId, isActive3 });
            WC.isActive = false;
            isActive3 = false;
            isActive4 = false;
        }
        yield return new WaitForSeconds(delay);
        // Restarts itself, so a packet can go out every delay seconds (0.3 by default) while the
        // object lives.
        StartCoroutine("Positioner");
    }

    void OnDisable()
    {
        // Leaves the room when the object is disabled or destroyed.
        if (_conn != null) _conn.Disconnect();
    }

    public void SetActive(bool i)
    {
        isActive2 = i;
    }

    public void ReceiveDamage(string PlayerID, int Damage)
    {
        // Sends the target's ID, the damage and this player's own ID.
        _conn.Send("shoot", new object[] { PlayerID, Damage, this.PlayerID });
    }

    public void Death()
    {
        _conn.Send("death", new object[] { EnemyID });
    }

    public void Stats()
    {
        if (_conn != null)
        {
            _conn.Send("stats");
            stats_name.text = string.Empty;
            stats_date.text = string.Empty;
        }
    }

    public void CloseUIInMp( GameObject[] go )
    {
        for( int i=0; i<go.Length; i++ )
        {
            go[i].SetActive(false);
        }
    }
}
