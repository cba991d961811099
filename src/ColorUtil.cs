using UnityEngine;

public static class ColorUtil
{
    /// <summary>
    /// Each channel of t interpolates its own channel of start and end.
    /// </summary>
    public static Color Lerp(Color start, Color end, Color t)
    {
        return new Color(
            Mathf.Lerp(start.r, end.r, t.r),
            Mathf.Lerp(start.g, end.g, t.g),
            Mathf.Lerp(start.b, end.b, t.b),
            Mathf.Lerp(start.a, end.a, t.a));
    }
}
