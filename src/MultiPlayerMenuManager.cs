/*
 * Drives a multiplayer lobby. A nickname button connects to PlayerIO, the room list is fetched
 * into RoomContainer as instantiated Room rows, and another button creates a room that carries the
 * selected map number. PIOClient stays null until the connect callback runs, so Refresh and
 * CreateRoom do nothing before then. CreateRoom stores mapNumber under the "MapNumber" room data
 * key, and ListRoom parses it back into each row's RoomConnecter. After each listing, creation or
 * manual refresh, _refresh hides the refresh and create buttons for one second.
 */
using System.Collections;
using System.Collections.Generic;
using PlayerIOClient;
using UnityEngine;
using UnityEngine.UI;

public class MultiPlayerMenuManager : MonoBehaviour
{
    public GameObject[] RoomBtns;
    public InputField PlayerID;
	public InputField RoomID;
    public GameObject btn_CreaRoom,btn_refresh;
    private Client PIOClient;
    public RectTransform RoomContainer;
    public GameObject Room;
    public Button Connect_Btn, NickName_btn;
    public GameObject PanelRoomCreation, PanelNickCreation;
    private int mapNumber;

    private void Start()
    {
        // Falls back to "Player" only when no nickname was ever saved; a saved empty string comes
        // back empty.
        PlayerID.text = PlayerPrefs.HasKey("PlayerNick") ? PlayerPrefs.GetString("PlayerNick") : "Player";

        // This button leads to CreateRoom, while NickName_btn below starts the connection.
        Connect_Btn.onClick.AddListener(() => {
            CreateRoom();
        });

        NickName_btn.onClick.AddListener(() => {
            ConnectToTheServer();
        });
    }

    void Update()
    {

    }

    public void ConnectToTheServer()
    {
        // The nickname is saved before the empty check, so an empty name is stored even though no
        // connection is made.
        PlayerPrefs.SetString("PlayerNick", PlayerID.text);

        if (PlayerID.text != string.Empty)
        {
            PanelNickCreation.SetActive(false);
            PlayerIO.Connect(
            "your-playerio-game-id",
            "public",
            PlayerID.text,
            null, null, null,
            delegate (Client client) {
                PIOClient = client;
                // The room list is fetched as soon as the connection succeeds, so the lobby fills
                // without a manual refresh.
                ListRoom(PIOClient);
                Debug.Log("connect succes");
            }
        );
        }
    }

    void ListRoom(Client cl)
    {
        cl.Multiplayer.ListRooms("test", null, 0, 0,
            delegate (RoomInfo[] rinfo) {
                StartCoroutine("_refresh");

                if (rinfo.Length == 0)
                {
                    // Destroy takes effect at the end of the frame, so childCount stays fixed and
                    // every old row is removed while the loop runs.
                    for (int i = 0; i < RoomContainer.childCount; i++)
                    {
                        Destroy(RoomContainer.GetChild(i).transform.gameObject);
                    }
                }
                else
                {
                    for (int i = 0; i < RoomContainer.childCount; i++)
                    {
                        Destroy(RoomContainer.GetChild(i).transform.gameObject);
                    }

                    for (int j = 0; j < rinfo.Length; j++)
                    {
                        GameObject obj = Instantiate(Room);
                        obj.transform.SetParent(RoomContainer);
                        obj.transform.GetChild(0).GetComponent<Text>().text = rinfo[j].Id.ToString();
                        // Shows the user count against a fixed 8, e.g. "3 / 8".
                        obj.transform.GetChild(1).GetComponent<Text>().text = rinfo[j].OnlineUsers.ToString() + " / " + 8.ToString();

                        obj.transform.GetComponent<RoomConnecter>().RoomName = rinfo[j].Id.ToString();
                        obj.transform.GetComponent<RoomConnecter>().PlayersCount = rinfo[j].OnlineUsers;
                        // int.Parse throws if a room lacks a numeric MapNumber entry; rooms made
                        // by CreateRoom always carry one.
                        obj.transform.GetComponent<RoomConnecter>().mapNumber = int.Parse(rinfo[j].RoomData["MapNumber"]);
                    }
                }
            }
        );
    }

    void CreationRoom()
    {
        // Adds a local row at once with 0 users, before the server replies; the Refresh in the
        // creation callback then rebuilds the list from the server.
        GameObject obj = Instantiate(Room);
        obj.transform.SetParent(RoomContainer);
        obj.transform.GetChild(0).GetComponent<Text>().text = RoomID.text;
        obj.transform.GetChild(1).GetComponent<Text>().text = 0.ToString() + " / " + 8.ToString();

        StartCoroutine("_refresh");
    }

    IEnumerator _refresh()
    {
        btn_refresh.SetActive(false);
        btn_CreaRoom.SetActive(false);

        yield return new WaitForSeconds(1f);

        btn_refresh.SetActive(true);
        btn_CreaRoom.SetActive(true);
    }

    public void Refresh()
    {
        StartCoroutine("_refresh");
        if (PIOClient != null)
            ListRoom(PIOClient);
    }

    public void CreateRoom()
    {
        if (PIOClient != null)
        {
            if (RoomID.text != string.Empty)
            {
                // The room is created visible with the map number in its room data; the callback's
                // Refresh re-lists the rooms once the server answers.
                PIOClient.Multiplayer.CreateRoom(RoomID.text, "test", true, new Dictionary<string, string> { { "MapNumber", mapNumber.ToString() } }, delegate (string NameOfRoom) {
                    Refresh();
                });
                CreationRoom();
                PanelRoomCreation.SetActive(false);
            }
        }
    }

    public void MapNumber( int mn )
    {
        // Kept until the next CreateRoom; it is 0 if never set.
        mapNumber = mn;
    }
}
