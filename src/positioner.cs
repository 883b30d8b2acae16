/*
 * Snaps the object's local position back to init every ten seconds, and each coroutine run
 * schedules the next one.
 */
using UnityEngine;
using System.Collections;

public class positioner : MonoBehaviour {

    public Vector3 init;

	// Use this for initialization
	void Start () {
        StartCoroutine("poser");
	}
    IEnumerator poser()
    {
        yield return new WaitForSeconds(10);
        transform.localPosition = init;
        StartCoroutine("poser");
    }
}
