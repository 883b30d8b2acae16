/*
 * When a Player-tagged collider enters, adds addH to the assigned player's health, capped at
 * maxHealth, plays a sound and destroys the pack.
 */
using UnityEngine;

public class HealthPack : MonoBehaviour {

    public int addH;
    public Player player;
    public Transform pos;

    private void OnTriggerEnter(Collider other) {
        if (other.tag == "Player") {
            NearPlayer();
        }
    }

    void NearPlayer() {
        GameObject.Find("sndHealthPack").GetComponent<AudioSource>().Play();
        player.health += addH;
        if (player.health > player.maxHealth) {
            player.health = player.maxHealth;
        }
        Destroy(gameObject);
    }
}
