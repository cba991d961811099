using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows feedbacks one after another, each until it is complete, then hides it.
/// </summary>
public class InGameFeedbackDisplay : MonoBehaviour
{
    private readonly Queue<IFeedback> waiting = new Queue<IFeedback>();
    private bool showing;

    public void Show(IFeedback feedback)
    {
        waiting.Enqueue(feedback);
        if (!showing)
        {
            StartCoroutine(ShowWaiting());
        }
    }

    private IEnumerator ShowWaiting()
    {
        showing = true;
        while (waiting.Count > 0)
        {
            IFeedback feedback = waiting.Dequeue();
            feedback.ShowFeedback();
            while (!feedback.Complete)
            {
                yield return null;
            }
            feedback.HideFeedback();
        }
        showing = false;
    }

    // Leaving the screen stops the coroutine, so what was waiting is dropped with it.
    void OnDisable()
    {
        showing = false;
        waiting.Clear();
    }
}
