/*
 * Payload giving the start and end positions for spin-token feedback, both set by the constructor.
 */
using UnityEngine;

public class SpinTokenFeedbackData : InGameFeedbackData
{
    public Vector3 startLocation
    {
        get;
        set;
    }

    public Vector3 endLocation
    {
        get;
        set;
    }

    public SpinTokenFeedbackData(Vector3 startLoc, Vector3 endLocation)
    {
        startLocation = startLoc;
        this.endLocation = endLocation;
    }
}
