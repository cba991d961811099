using System;
using UnityEngine;

/// <summary>
/// Penner easing functions: t is the time elapsed of duration, moving from start by change.
/// </summary>
public static class Easing
{
    public static Vector3 QuadEaseOut(float t, Vector3 start, Vector3 change, float duration)
    {
        t /= duration;
        return change * (-t * (t - 2)) + start;
    }

    public static Vector3 QuadEaseInOut(float t, Vector3 start, Vector3 change, float duration)
    {
        t /= duration / 2;
        if (t < 1)
        {
            return change * (0.5f * t * t) + start;
        }
        t--;
        return change * (-0.5f * (t * (t - 2) - 1)) + start;
    }

    public static Vector3 ExpoEaseIn(float t, Vector3 start, Vector3 change, float duration)
    {
        // 2^(10 * (t/d - 1)) is not exactly 0 at t = 0, so the start is returned outright there.
        if (t == 0)
        {
            return start;
        }
        return change * (float)Math.Pow(2, 10 * (t / duration - 1)) + start;
    }
}
