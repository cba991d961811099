using UnityEngine;

public static class ColorUtil
{
    /// <summary>
    /// Each channel of t interpolates its own channel of start and end.
    /// </summary>
    public static Color Lerp(Color start, Color end, Color t)
    {
        return new Color(
            start.r + (end.r - start.r) * t.r,
            start.g + (end.g - start.g) * t.g,
            start.b + (end.b - start.b) * t.b,
            start.a + (end.a - start.a) * t.a);
    }
}
