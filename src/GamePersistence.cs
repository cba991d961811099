using System;
using UnityEngine;

public class GamePersistence : MonoBehaviour
{
    public void Initialize()
    {
        throw new NotImplementedException();
    }
}
