/*
 * Serializable pairing of a feedback type with a prefab component.
 */
using System;
using UnityEngine;

[Serializable]
public class FeedbackTypeEntry
{
    public InGameFeedback.FeedbackType type;
    public MonoBehaviour feedbackPrefab;
}
