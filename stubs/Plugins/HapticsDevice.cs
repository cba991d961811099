// Stands in for the device's haptics hardware: each effect it is handed is logged, nothing more.
using UnityEngine;

public static class HapticsDevice
{
    public static void PlayEffect(string effectName, float intensity)
    {
        Debug.Log("Haptic effect: " + effectName + " (intensity " + intensity + ")");
    }
}
