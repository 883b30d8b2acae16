/*
 * Lowers this object's Player health when a trigger enters: by attackpower for "Zombi" tags and
 * triple that for "Bos".
 */
using UnityEngine;

public class OnTrigger : MonoBehaviour
{
    public int attackpower;

    void OnTriggerEnter(Collider other)
    {

        if (other.tag == "Zombi")
        {
            transform.GetComponent<Player>().health -= attackpower;
        }

        if (other.tag == "Bos")
        {
            transform.GetComponent<Player>().health -= attackpower*3;
        }
    }
}
