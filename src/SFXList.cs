using System;
using UnityEngine;

/// <summary>
/// Named sound effects on one object.
/// </summary>
public class SFXList : MonoBehaviour
{
    public bool Enabled { get; set; }

    public void PlaySFX(string name)
    {
        throw new NotImplementedException();
    }
}
