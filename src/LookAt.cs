using UnityEngine;

public class LookAt : MonoBehaviour {

    private Transform aim;

	// Use this for initialization
	void Start () {
        aim = GameObject.FindGameObjectWithTag("Player").transform;
	}
	
	// Update is called once per frame
	void Update () {
        transform.LookAt(aim);
        // Keeps only yaw, so the object turns toward the player without tilting up or down.
        transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
	}
}
