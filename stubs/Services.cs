// Stand-ins for the analytics service (LANRIDORFlurry) and the advertising service (GBNHZshow):
// MonoBehaviours in the scene that log what they are asked to do.
using UnityEngine;

public class LANRIDORFlurry : MonoBehaviour
{
    public static LANRIDORFlurry Instance;

    void Awake() { Instance = this; }

    public void pSetEventStr(string eventName) { Debug.Log("Analytics event: " + eventName); }
    public void pSetEventKeyVal(string eventName, string value) { Debug.Log("Analytics event: " + eventName + " = " + value); }
    public void pSetEventNameKeyVal(string eventName, string key, string value) { Debug.Log("Analytics event: " + eventName + ", " + key + " = " + value); }
    public void pEndTimedEvent(string eventName) { Debug.Log("Analytics timed event ended: " + eventName); }
}

public class GBNHZshow : MonoBehaviour
{
    public void ShowNow() { Debug.Log("Advert shown"); }
}
