/*
 * Sets the GUI camera's orthographic size to suit the screen's aspect ratio. Awake fills two
 * parallel tables, one of aspect ratios scaled by 100 and one of sizes. Start, which Unity runs
 * after Awake, picks the closest ratio and applies the matching size.
 */
using UnityEngine;

public class ResController : MonoBehaviour
{
    public Camera mainCamera;
    public Camera guiCamera;

    int[] resolutions = new int[5];

    int resA = Mathf.RoundToInt((16.0f / 9) * 100);
    int resB = Mathf.RoundToInt((16.0f / 10) * 100);
    int resC = Mathf.RoundToInt((5.0f / 4) * 100);
    int resD = Mathf.RoundToInt((4.0f / 3) * 100);
    int resE = Mathf.RoundToInt((3.0f / 2) * 100);

    public float[] ortosizes = new float[5];

    float sizeA = 5;
    float sizeB = 5.6f;
    float sizeC = 7.2f;
    float sizeD = 6.7f;
    float sizeE = 5.95f;

    float width;
    float height;

    void Awake()
    {
        resolutions[0] = resA;
        resolutions[1] = resB;
        resolutions[2] = resC;
        resolutions[3] = resD;
        resolutions[4] = resE;

        ortosizes[0] = sizeA;
        ortosizes[1] = sizeB;
        ortosizes[2] = sizeC;
        ortosizes[3] = sizeD;
        ortosizes[4] = sizeE;
    }

    void Start()
    {
        width = Screen.width;
        height = Screen.height;

        // For example, a 1920x1080 screen gives 178, which matches the first entry exactly and
        // selects size 5.
        int res = Mathf.RoundToInt((width / height) * 100);
        int temp = 100;
        int index = 1;

        for (int i = 0; i < resolutions.Length; i++)
        {
            // Because the test is strictly less-than, the first of two equally close entries wins.
            // If no entry is within 100, index stays 1.
            if (Mathf.Abs(res - resolutions[i]) < temp)
            {
                index = i;
                temp = Mathf.Abs(res - resolutions[i]);
            }
        }

        guiCamera.orthographicSize = ortosizes[index];

    }
}
