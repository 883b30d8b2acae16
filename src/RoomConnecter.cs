/*
 * Each click on the attached UI button joins the named room unless it already reports eight or
 * more players. The room name and map index are saved in PlayerPrefs, and then that map's scene is
 * loaded.
 */
using UnityEngine;

public class RoomConnecter : MonoBehaviour
{
    public string RoomName;
    public int PlayersCount;
    public int mapNumber = 0;

    // Use this for initialization
    void Start()
    {
        GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
        {
            ConnectToTheRoom();
        });
    }
    
    // Update is called once per frame
    void Update()
    {

    }
    public void ConnectToTheRoom() {
        if (PlayersCount < 8) {
            PlayerPrefs.SetString("RoomName", RoomName);
            PlayerPrefs.SetInt("Location", mapNumber);
            // Scene names are one-based, so mapNumber 0 loads "game1". The loading panel is shown
            // after the load call is made.
            Application.LoadLevel("game"+(mapNumber+1));
			GameObject.Find("Canvas").transform.Find("PanelLoading").gameObject.SetActive(true);
        }
	}
}
