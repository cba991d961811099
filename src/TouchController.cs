using System;
using UnityEngine;

public class TouchController : MonoBehaviour
{
    /// <summary>
    /// False when the finger is not touching.
    /// </summary>
    public bool getTouchLocation(int fingerId, out Vector3 worldPosition)
    {
        throw new NotImplementedException();
    }
}
