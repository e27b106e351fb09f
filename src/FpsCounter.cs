/*
 * Tracks the minimum, maximum and average of frame-rate samples, given directly or as frame times.
 * Results are rounded to two decimals when read.
 */
using UnityEngine;

[System.Serializable]
public class FpsCounter {

    public float fpsmin;
    public float fpsmax;
    private float fpssum;
    private int countIteration;

    public FpsCounter()
    {
        fpsmin = 0;
        fpsmax = 0;
        fpssum = 0;
        // Starting at -1 drops the first sample, and the second sample seeds min and max.
        countIteration = -1;
    }

    public void AddFps(float fps)
    {
        if (countIteration != -1)
        {
            if (countIteration == 0)
            {
                fpsmin = fps;
                fpsmax = fps;
            }
            else
            {
                if (fpsmin > fps) fpsmin = fps;
                if (fpsmax < fps) fpsmax = fps;
            }

            fpssum += fps;
        }
        countIteration++;
    }
 
    public void AddDeltaTime(float deltaT)
    {
        // Non-positive deltas are skipped to avoid dividing by zero; a delta of 0.02 gives 50.
        if (deltaT > 0) AddFps(1 / deltaT) ;
    }

    public float GetMax()
    {
        return Mathf.Round(fpsmax * 100) / 100;
    }

    public float GetMin()
    {
        return Mathf.Round(fpsmin * 100) / 100;
    }

    public float GetAverage()
    {
        if (countIteration <= 0) return 0;

        // After the dropped sample, countIteration equals the number of summed samples: samples
        // 30, 50, 60 give 110 / 2 = 55.
        return Mathf.Round(fpssum / countIteration * 100) / 100;
    }

	public void  Main (){}
}
