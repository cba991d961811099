/*
 * Base feedback payload. Clone returns a fresh empty instance and UseAsRepeat does nothing;
 * subclasses that carry state override them.
 */
using UnityEngine;

public class InGameFeedbackData
{
    public InGameFeedbackData()
    {
    }

    public virtual InGameFeedbackData Clone()
    {
        return new InGameFeedbackData();
    }

    public virtual void UseAsRepeat()
    {
    }
}
