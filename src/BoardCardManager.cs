using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// This component represents a card on the game board.  Gestures/touches on the
/// card are dispatched via the Clicked callback.
/// </summary>
public class BoardCardManager : MonoBehaviour
{
    public BoardCardManagerSubState PatternState;
    public BoardCardManagerSubState NoPatternState;

    // Card use state
    public bool Used { get; set; }

    // SoundEffect to use when card is used
    public AudioClip UseSound;

    // Multiplier text object.
    public MultiplierBurstController[] Multipliers;

    // Position of this card on the game board
    public int Column { get; set; }
    public int Row { get; set; }

    // Is this card a pattern card?
    public bool IsPattern { get; private set; }

    // The method to be called on click events.  The argument is this
    // game object.
    public Action<BoardCardManager> Clicked { get; set; }

    // Helper function to get the state that's currently in use.
    private BoardCardManagerSubState CurrentState
    {
        // Which sub-state is used depends on IsPattern, so SetIsPattern must run before any call
        // that goes through CurrentState.
        get { return IsPattern ? PatternState : NoPatternState; }
    }

    public BoardCardManager()
    {
        // A no-op default lets OnMouseUpAsButton call Clicked without a null check; assigning null
        // would throw on click.
        this.Clicked = (_) => {}; // No-op
        this.Used = false;
    }

    /// <summary>
    /// This method needs to be called before the rest of the component
    /// can be used.
    ///
    /// NOTE: This method is only really needed because we're
    /// creating these from a prefab.
    /// </summary>
    /// <param name="isPattern">Is ths card a pattern card?</param>
    public void SetIsPattern(bool isPattern)
    {
        this.IsPattern = isPattern;
        if( PatternState != null ) {
            // Only the sub-state matching the pattern flag stays active.
            PatternState.gameObject.SetActive( isPattern );
        }
        if( NoPatternState != null ) {
            NoPatternState.gameObject.SetActive( !isPattern );
        }
    }

    /// <summary>
    /// Configure this card to show the given card/suit pair.
    /// </summary>
    public void SetCardType(CardRank rank, CardSuit suit)
    {
        CurrentState.SetCardType( rank, suit );
    }

    // Configure this card to show whether it's been used or not
    public void SetUsedState(bool used)
    {
        this.Used = used;
        CurrentState.SetUsedState( used );
    }

    // Play the card used animation.  This coroutine terminates when the
    // animation is done.
    public IEnumerator UseCard()
    {
        // Marked used before the animation so checks during the coroutine already see it.
        Used = true;

        // Play the sound
        if( UseSound != null ) {
            // Requires an AudioSource on this object when UseSound is set.
            audio.clip = UseSound;
            audio.Play();
        }

        // Run the current state's code
        yield return StartCoroutine( CurrentState.UseCard() );
    }

    // Highlights the card
    public void OnHighlight()
    {
        CurrentState.OnHighlight( Used );
    }

    public void OnUseHighlight()
    {
        CurrentState.OnUseHighlight( Used );
    }

    public void StartGlow() {
        // The glow runs as a coroutine on this component, so it stops if this object is disabled.
        StartCoroutine( CurrentState.Glow() );
    }

    public void StopGlow() {
        CurrentState.StopGlow();
    }

    // Play the card dance animation.  I.e. the animation that's played when
    // multiple cards are used simultaneously.
    public void Dance()
    {
        CurrentState.Dance();
    }

    public void SetMultiplier( int multiplier ) {
        if ( Multipliers != null ) {
            foreach( var mult in Multipliers ) {
                mult.SetMultiplier( multiplier ); 
                // Sets the value without the change animation, on every multiplier including
                // inactive ones.
                mult.AnimateImmediately();
            }
        }
    }

    public void AnimateMultiplier( int multiplier ) {
        if ( Multipliers != null ) {
            foreach ( var mult in Multipliers ) {
                // Inactive objects cannot run coroutines, so only active multipliers animate.
                if ( mult.gameObject.activeInHierarchy ) {
                    mult.SetMultiplier( multiplier );
                    StartCoroutine( mult.AnimateMultiplierChange() );
                }
            }
        }
    }

    // Runs the callback in response to a click event.
    void OnMouseUpAsButton()
    {
        Clicked( this );
    }
}
