/*
 * Measures the frame rate over windows of at least half a second of real time; for example, 30
 * frames in 0.5 s gives 60.
 */
using UnityEngine;

public class Fps : MonoBehaviour
{
    private int frameCount;
    private float prevTime;

    /// <summary>
    /// Reads 1000 until the first window completes.
    /// </summary>
    public float fps = 1000;

	void Start()
	{

        frameCount = 0;
        prevTime = 0.0f;

    }

    void Update()
    {
        ++frameCount;
        float time = Time.realtimeSinceStartup - prevTime;

        if (time >= 0.5f)
        {
            fps = frameCount / time;

            frameCount = 0;
            prevTime = Time.realtimeSinceStartup;
        }
    }

}
