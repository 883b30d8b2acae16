using UnityEngine;

/// <summary>
/// Empty component, so attaching it has no effect.
/// </summary>
public class changecolor : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
