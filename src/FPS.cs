/*
 * Counts frames and, every half second by default, publishes frames per second in a static field
 * that other scripts read.
 */
using UnityEngine;

public class FPS : MonoBehaviour
{
    public static float f_Fps;

    public float f_UpdateInterval = 0.5f;
    private float f_LastInterval;//上次刷新的时间  
    private int i_Frames;//从上次刷新到现在  

    void Awake()
    {
        Application.targetFrameRate = 60;
    }

    void Update()
    {
        i_Frames++;

        if (Time.realtimeSinceStartup > f_LastInterval + f_UpdateInterval)
        {
            // Example: 31 frames over 0.52 s gives about 59.6.
            f_Fps = i_Frames / (Time.realtimeSinceStartup - f_LastInterval);
            i_Frames = 0;
            f_LastInterval = Time.realtimeSinceStartup;
        }
    }

}
