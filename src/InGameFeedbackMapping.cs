using System;
using UnityEngine;

/// <summary>
/// Makes the feedback for each feedback type from its prefab.
/// </summary>
public class InGameFeedbackMapping : MonoBehaviour
{
    public virtual IFeedback InstantiateByType(InGameFeedback.FeedbackType type, InGameFeedbackData data)
    {
        throw new NotImplementedException();
    }

    protected IFeedback CreateInstance(GameObject prefab, InGameFeedback.FeedbackType type, InGameFeedbackData data)
    {
        throw new NotImplementedException();
    }
}
