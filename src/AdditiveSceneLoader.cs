using System;
using UnityEngine;

public class AdditiveSceneLoader : MonoBehaviour
{
    public Action AllSceneseLoaded { get; set; }

    public void LoadScenes()
    {
        throw new NotImplementedException();
    }
}
