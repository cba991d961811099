/*
 * Carries no data beyond its base type; the type itself tells which feedback to show.
 */
using UnityEngine;

public class NoCoinsInGameFeedbackData : InGameFeedbackData
{
}
