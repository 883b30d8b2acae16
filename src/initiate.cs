using UnityEngine;

public class initiate : MonoBehaviour {

    public GameObject prefab;

	// Use this for initialization
	void Awake () {
        // One copy is spawned each time this object wakes.
        Instantiate(prefab);
	}
}
