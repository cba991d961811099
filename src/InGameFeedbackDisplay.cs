using System;
using UnityEngine;

/// <summary>
/// Shows feedbacks one after another.
/// </summary>
public class InGameFeedbackDisplay : MonoBehaviour
{
    public void Show(IFeedback feedback)
    {
        throw new NotImplementedException();
    }
}
