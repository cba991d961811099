using System.Collections;
using UnityEngine;
using ZenteNix.Unity.Animation;

/// <summary>
/// A card's multiplier label. SetMultiplier only keeps the value: it shows when animated, at once
/// or with the burst clip.
/// </summary>
[RequireComponent(typeof(Animation))]
public class MultiplierBurstController : MonoBehaviour
{
    public TextFormatter Text;
    public AnimationClip BurstAnimation;

    private int multiplier;

    public void SetMultiplier(int multiplier)
    {
        this.multiplier = multiplier;
    }

    public void AnimateImmediately()
    {
        Text.SetTextByParams(multiplier);
    }

    public IEnumerator AnimateMultiplierChange()
    {
        Text.SetTextByParams(multiplier);
        animation.PlayClip(BurstAnimation);
        yield return StartCoroutine(CustomYields.WaitForAnimation(animation, BurstAnimation.name));
    }
}
