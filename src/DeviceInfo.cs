/*
 * Reads the device's hardware figures from Unity's SystemInfo once into a shared instance and
 * sorts the device into tier 1, 2 or 3. Init must run before GetDeviceLevel, because
 * GetDeviceLevel reads that shared instance.
 */
using UnityEngine;

public class DeviceInfo {
    private int graphicsMemorySize;
    private int graphicsShaderLevel;
    private int processorCount;
    private int processorFrequency;
    private int systemMemorySize;
    private static DeviceInfo g_Instance = null;
    public static void Init()
    {
        if (g_Instance == null)
        {
            g_Instance = new DeviceInfo();
            g_Instance.InitDevice();
        }
    }

    public static int GetDeviceLevel()
    {
        return g_Instance.Level;
    }

    public void InitDevice()
    {
        g_Instance.graphicsMemorySize = SystemInfo.graphicsMemorySize;
        g_Instance.graphicsShaderLevel = SystemInfo.graphicsShaderLevel;
        g_Instance.processorCount = SystemInfo.processorCount;
        g_Instance.processorFrequency = SystemInfo.processorFrequency;
        g_Instance.systemMemorySize = SystemInfo.systemMemorySize;
    }

    public int Level
    {
        get
        {
            // One weak figure is enough for tier 1. Tier 3 needs all three strong figures, and
            // everything else is tier 2. Example: shader 30, 8 cores, 2400 MHz and 6144 MB give 3,
            // while 4 cores, 1800 MHz and 4096 MB give 2.
            if (graphicsShaderLevel < 20 || processorCount < 4 || processorFrequency < 1500 || systemMemorySize < 4000)
            {
                return 1;
                
            }
            else if (processorCount > 6 && processorFrequency > 2000 && systemMemorySize > 5000)
            {
                return 3;
            }
            else {
                return 2;
            }
        }
    }
}
