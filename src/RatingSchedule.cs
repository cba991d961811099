using UnityEngine;

/// <summary>
/// Decides whether the player may be asked to rate the app.
/// </summary>
public class RatingSchedule : MonoBehaviour
{
    private static readonly string RATING_ENABLED_KEY = "RatingEnabled";

    /// <summary>
    /// Rounds the player must have started before being asked.
    /// </summary>
    public int roundsBeforeRating = 3;

    /// <summary>
    /// Returns whether the remote config lets the app ask for ratings at all; userEligible says
    /// whether this player has started enough rounds, and stays false unless it is checked.
    /// </summary>
    public bool IsEligibleToRate(out bool userEligible, bool checkUserEligibility)
    {
        userEligible = checkUserEligibility && PlayerSingleton.Get<PlayerProgression>().TotalRoundsStarted >= roundsBeforeRating;
        return PlayerSingleton.Get<RuntimeConfiguration>().GetBoolValue(RATING_ENABLED_KEY, true);
    }
}
