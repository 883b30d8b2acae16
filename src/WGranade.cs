/*
 * An explosive that goes off after delay seconds, or on its first trigger contact when isBullet is
 * set. It spawns effect and sound objects and damages every bot-tagged object inside radius, with
 * more damage closer to the centre. Then it destroys itself.
 */
using UnityEngine;
using System.Collections;

public class WGranade : MonoBehaviour {

    public GameObject postEffect;
    public float delay;
    public float radius;
    public float energy;
    public bool isBullet;
    public GameObject explSnd;

    public bool byPlayer = false;



	// Use this for initialization
	void Start () {
        // Contact-fired projectiles also start this timer, so one that touches nothing still
        // explodes after delay.
        StartCoroutine("Action");
	}
	
    IEnumerator Action()
    {
        yield return new WaitForSeconds(delay);
        Explossion();
    }

    void Explossion()
    {
        Instantiate(postEffect, transform.position, Quaternion.Euler(Vector3.zero));
        Instantiate(explSnd, transform.position, Quaternion.Euler(Vector3.zero));
        GameObject[] bots = GameObject.FindGameObjectsWithTag("bot");
        foreach (GameObject bot in bots)
        {
            float d = Vector3.Distance(transform.position, bot.transform.position);
            if (d < radius)
            {
                // Damage falls off linearly with distance. With radius 5, a bot 2 units away and
                // energy 10, it takes (5 - 2) * 10 = 30.
                int e = (int)((radius - d) * energy);
                bot.GetComponent<Player>().health -= e;
                // For explosions the player did not cause, each bot left at zero health or below
                // lowers the PlayerController's mission_Kills counter by one.
                if (!byPlayer)
                {
                    if(bot.GetComponent<Player>().health <= 0)
                        GameObject.Find("FPSController").GetComponent<PlayerController>().mission_Kills --;
                }
            }
        }
        Destroy(gameObject);
    }

    void OnTriggerEnter(Collider coll)
    {
        if (isBullet == true)
        {
            // One explosion only: later contacts before the deferred Destroy are ignored.
            isBullet = false;
            Explossion();
        }
    }
}
