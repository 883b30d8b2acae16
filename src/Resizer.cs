/*
 * Scales the x positions of the btn objects, captured in Awake, by the ratio of the screen's
 * aspect to the w/h design aspect. Pressing U recomputes the layout.
 */
using UnityEngine;

public class Resizer : MonoBehaviour
{
    public GameObject[] btn;
    public void ResizeGUI()
    {
        k = w / h;
        cw = Screen.width;
        ch = Screen.height;
        ck = cw / ch;
        for (int i = 0; i < btn.Length; i++)
        {
            // For example, on a 16:9 screen with w/h of 4:3, x is scaled by 1.778/1.333 ≈ 1.33.
            btn[i].transform.position = new Vector3(vbtn[i].x * ck / k, vbtn[i].y, vbtn[i].z);

        }
    }
    Vector3[] vbtn;
    float cw;
    float ch;
    float ck;
    public float w = 4;
    public float h = 3;
    float k = 1;   // отношение зоны назначения

    public void Awake()
    {
        vbtn = new Vector3[btn.Length];
        for (int i = 0; i < btn.Length; i++)
        {
            vbtn[i] = btn[i].transform.position;
        }
        ResizeGUI();
    }
    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.U))
        {
            ResizeGUI();
        }
    }
}
