/*
 * Deactivates its object timer seconds after each enable, counting unscaled time so it also runs
 * while paused.
 */
using UnityEngine;

public class HideByTimer : MonoBehaviour {
    private float t;
    public float timer = 1;
    private void OnEnable() {
        t = timer;
    }
    void Update () {
        if (t >= 0) {
            t -= Time.unscaledDeltaTime;
        }else
        {
            gameObject.SetActive(false);
        }
	}
}
