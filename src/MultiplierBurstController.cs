using System;
using System.Collections;
using UnityEngine;

public class MultiplierBurstController : MonoBehaviour
{
    public void SetMultiplier(int multiplier)
    {
        throw new NotImplementedException();
    }

    public void AnimateImmediately()
    {
        throw new NotImplementedException();
    }

    public IEnumerator AnimateMultiplierChange()
    {
        throw new NotImplementedException();
    }
}
