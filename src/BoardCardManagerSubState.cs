using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The look of a board card in one variant (pattern or not pattern).
/// </summary>
public class BoardCardManagerSubState : MonoBehaviour
{
    public void SetCardType(CardRank rank, CardSuit suit)
    {
        throw new NotImplementedException();
    }

    public void SetUsedState(bool used)
    {
        throw new NotImplementedException();
    }

    public IEnumerator UseCard()
    {
        throw new NotImplementedException();
    }

    public void OnHighlight(bool used)
    {
        throw new NotImplementedException();
    }

    public void OnUseHighlight(bool used)
    {
        throw new NotImplementedException();
    }

    public IEnumerator Glow()
    {
        throw new NotImplementedException();
    }

    public void StopGlow()
    {
        throw new NotImplementedException();
    }

    public void Dance()
    {
        throw new NotImplementedException();
    }
}
