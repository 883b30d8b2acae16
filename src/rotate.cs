using UnityEngine;

public class rotate : MonoBehaviour
{
    float a;
    int i;
    // Use this for initialization
    void Start()
    {
        transform.Rotate(0, 1, 0);
        a = 1;
    }

    // Update is called once per frame
    void Update()
    {

        {
            transform.Rotate(0, 1, 0);
            transform.Translate(new Vector3(0, a, 0) * Time.deltaTime * 0.25f);
            // The bob direction flips every ten frames while the object spins one degree per
            // frame, so the bob height depends on the frame rate.
            if (Time.frameCount % 10 == 1)
            {
                a = -a;
            }
        }
    }
}
