/*
 * Holds fixed settings values: six handled screen resolutions and a maximum quality level.
 */
using UnityEngine;

public static class GameSettingsUtil
{
    /// <summary>
    /// A new array is built on each read, so changing it affects no other caller. Entries run in
    /// ascending width, from 1176x664 to 1920x1080.
    /// </summary>
    public static Resolution[] HandledResolutions
    {
        get
        {
            return new Resolution[] {
                
                new Resolution()
                {
                    x = 1176,
                    y = 664
                }, 
                new Resolution()
                {
                    x = 1280,
                    y = 720
                }, 
                new Resolution()
                {
                    x = 1360,
                    y = 768
                }, 
                new Resolution()
                {
                    x = 1366,
                    y = 768
                }, 
                new Resolution()
                {
                    x = 1600,
                    y = 900
                }, 
                new Resolution()
                {
                    x = 1920,
                    y = 1080
                }
            };
        }
    }

    /// <summary>
    /// Despite the Get prefix this is a property that always returns 6.
    /// </summary>
    public static int GetMaxQualityLevel
    {
        get
        {
            return 6;
        }
    }
}
