/*
 * Picks the feedback object to build for a feedback type. When a spinner is assigned, the first
 * spinner entry for the type yields a set that pairs a new prefab instance with that spinner.
 * Otherwise, or when no spinner entry matches, the first standalone entry for the type is
 * instantiated on its own.
 */
using UnityEngine;

public class BoardFeedbackMapping : InGameFeedbackMapping {

    public SpinnerController Spinner;

    public FeedbackTypeEntry[] SpinnerFeedback;
    public FeedbackTypeEntry[] StandaloneFeedback;

    override public IFeedback InstantiateByType(InGameFeedback.FeedbackType type, InGameFeedbackData data)
    {
        if (this.Spinner != null)
        {
            foreach(FeedbackTypeEntry entry in this.SpinnerFeedback)
            {
                // Entries with a null prefab are skipped, so a later entry of the same type can
                // still match.
                if (entry.type == type && entry.feedbackPrefab != null)
                {
                    InGameFeedbackSet set = new InGameFeedbackSet();
                    set.Add(this.CreateInstance(entry.feedbackPrefab.gameObject, type, data));
                    set.Add(this.Spinner);
                    return set;
                }
            }
        }

        foreach (FeedbackTypeEntry entry in this.StandaloneFeedback)
        {
            if (entry.type == type && entry.feedbackPrefab != null)
            {
                return this.CreateInstance(entry.feedbackPrefab.gameObject, type, data);
            }
        }

        // Null is returned when neither list has an entry of this type with a prefab.
        return null;
    }
}
