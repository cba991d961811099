using System;

/// <summary>
/// Several feedbacks that show, hide and complete as one.
/// </summary>
public class InGameFeedbackSet : IFeedback
{
    public InGameFeedbackSet()
    {
    }

    public void Add(IFeedback feedback)
    {
        throw new NotImplementedException();
    }

    public bool Complete
    {
        get { throw new NotImplementedException(); }
        set { throw new NotImplementedException(); }
    }

    public bool BlocksSpin
    {
        get { throw new NotImplementedException(); }
    }

    public void ShowFeedback()
    {
        throw new NotImplementedException();
    }

    public void HideFeedback(bool immediate = false)
    {
        throw new NotImplementedException();
    }

    public IFeedback Clone()
    {
        throw new NotImplementedException();
    }
}
