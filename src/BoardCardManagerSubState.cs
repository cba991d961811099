using System.Collections;
using UnityEngine;
using ZenteNix.Unity.Animation;

/// <summary>
/// The look of a board card in one variant (pattern or not pattern): its face shows the rank and
/// suit, UsedState is on and UnusedState off once the card is used, and each effect is a clip.
/// A used card shows the used highlight whichever highlight is asked for.
/// </summary>
[RequireComponent(typeof(Animation))]
public class BoardCardManagerSubState : MonoBehaviour
{
    public TextFormatter Face;
    public GameObject UnusedState;
    public GameObject UsedState;
    public AnimationClip UseAnimation;
    public AnimationClip HighlightAnimation;
    public AnimationClip UseHighlightAnimation;
    public AnimationClip UsedHighlightAnimation;
    public AnimationClip GlowAnimation;
    public AnimationClip DanceAnimation;

    private bool glowing;

    public void SetCardType(CardRank rank, CardSuit suit)
    {
        Face.SetTextByParams(rank, suit);
    }

    public void SetUsedState(bool used)
    {
        UsedState.SetActive(used);
        UnusedState.SetActive(!used);
    }

    public IEnumerator UseCard()
    {
        animation.PlayClip(UseAnimation);
        yield return StartCoroutine(CustomYields.WaitForAnimation(animation, UseAnimation.name));
        SetUsedState(true);
    }

    public void OnHighlight(bool used)
    {
        animation.PlayClip(used ? UsedHighlightAnimation : HighlightAnimation);
    }

    public void OnUseHighlight(bool used)
    {
        animation.PlayClip(used ? UsedHighlightAnimation : UseHighlightAnimation);
    }

    /// <summary>
    /// Plays the glow clip over and over until StopGlow.
    /// </summary>
    public IEnumerator Glow()
    {
        glowing = true;
        while (glowing)
        {
            animation.PlayClip(GlowAnimation);
            yield return StartCoroutine(CustomYields.WaitForAnimation(animation, GlowAnimation.name));
        }
    }

    public void StopGlow()
    {
        glowing = false;
        animation.Stop(GlowAnimation.name);
    }

    public void Dance()
    {
        animation.PlayClip(DanceAnimation);
    }
}
