using UnityEngine;

public class bloodDelete : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // Each spawned copy removes itself three seconds after Start.
        Destroy(gameObject, 3);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
