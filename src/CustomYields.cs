using System.Collections;
using UnityEngine;

public static class CustomYields
{
    /// <summary>
    /// Without a clip name this waits until nothing plays on the animation.
    /// </summary>
    public static IEnumerator WaitForAnimation(Animation animation, string clipName = null)
    {
        while (clipName == null ? animation.isPlaying : animation.IsPlaying(clipName))
        {
            yield return null;
        }
    }
}
