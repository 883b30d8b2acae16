/*
 * Holds hit points for a player or bot. Starting health comes from the bot flag and the
 * isDeathMatch preference. Each frame, zero health is passed to the Death of BotController or
 * PlayerController, and SetActive toggles the same controller.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public bool isBot;
    public int health;

    public int maxHealth = 5000;

    private bool isMp;

    void Start()
    {
        if (PlayerPrefs.GetInt("isDeathMatch") == 1) isMp = true;

        if (isBot)
        {
            health=100;
        }
        else if (isMp) {
            health = 500;
            maxHealth = 500;
        }
        else
        {
            health = maxHealth;
        }
    }

    void Update()
    {
        if (isBot)
        {
            if (health <= 0)
            {
                health = 0;
                if (GetComponent<BotController>().isActive)
                    GetComponent<BotController>().Death();
            }
        }
        else {
            if (health <= 0)
            {
                health = 0;
                if (GetComponent<PlayerController>().isActive)
                {
                    GetComponent<PlayerController>().Death();

                    // In deathmatch PlayerController.Death leaves isActive set, so refilling
                    // health here keeps Death from firing again on the next frame.
                    if (isMp)
                    {
                        health = 500;
                    }
                }
            }
        }
    }

    public void SetActive(bool on)
    {
        if (isBot)
        {
            GetComponent<BotController>().isActive = on;
            // Resume runs on both activation and deactivation.
            GetComponent<BotController>().Resume();
        }
        else
        {
            GetComponent<PlayerController>().isActive = on;
        }
    }
}
