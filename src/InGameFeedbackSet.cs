/*
 * Each call on the set is forwarded to every member in the order they were added. Clone builds a
 * new set from a clone of each member.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Several feedbacks that show, hide and complete as one: complete when all are, blocking spins
/// when any does.
/// </summary>
public class InGameFeedbackSet : IFeedback
{
    private readonly List<IFeedback> feedbacks = new List<IFeedback>();

    public InGameFeedbackSet()
    {
    }

    public void Add(IFeedback feedback)
    {
        feedbacks.Add(feedback);
    }

    public bool Complete
    {
        // An empty set counts as complete, since All holds when there are no members, and by the
        // same rule Any makes it never block.
        get { return feedbacks.All(feedback => feedback.Complete); }
        set { feedbacks.ForEach(feedback => feedback.Complete = value); }
    }

    public bool BlocksSpin
    {
        get { return feedbacks.Any(feedback => feedback.BlocksSpin); }
    }

    public void ShowFeedback()
    {
        feedbacks.ForEach(feedback => feedback.ShowFeedback());
    }

    public void HideFeedback(bool immediate = false)
    {
        feedbacks.ForEach(feedback => feedback.HideFeedback(immediate));
    }

    public IFeedback Clone()
    {
        InGameFeedbackSet clone = new InGameFeedbackSet();
        // Members are cloned one by one, so the copy shares no feedback object with this set.
        feedbacks.ForEach(feedback => clone.Add(feedback.Clone()));
        return clone;
    }
}
