/*
 * Plays one randomly chosen clip from sounds through snd, one second after start.
 */
using UnityEngine;
using System.Collections;

public class RandomSound : MonoBehaviour {

    public AudioSource snd;

    public AudioClip[] sounds;

    // Use this for initialization
    void Start () {
        StartCoroutine("Play");
    }

    IEnumerator Play()
    {
        int arrayL = sounds.Length;
        // Integer Random.Range excludes the upper bound, so every index in sounds can be picked.
        int rnd = Random.Range(0, arrayL);
        snd.clip = sounds[rnd];

        yield return new WaitForSeconds(1f);

        snd.Play();
        
    }
}
