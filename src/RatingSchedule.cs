using System;
using UnityEngine;

/// <summary>
/// Decides whether the player may be asked to rate the app.
/// </summary>
public class RatingSchedule : MonoBehaviour
{
    public bool IsEligibleToRate(out bool userEligible, bool checkUserEligibility)
    {
        throw new NotImplementedException();
    }
}
