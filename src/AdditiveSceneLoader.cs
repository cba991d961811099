using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Loads the game's other scenes on top of the start scene.
/// </summary>
public class AdditiveSceneLoader : MonoBehaviour
{
    public string[] Scenes;

    public Action AllScenesLoaded { get; set; }

    public void LoadScenes()
    {
        StartCoroutine(LoadAll());
    }

    private IEnumerator LoadAll()
    {
        foreach (string scene in Scenes)
        {
            Application.LoadLevelAdditive(scene);
        }

        // Additive loads finish at the end of the frame they were asked for.
        yield return null;

        if (AllScenesLoaded != null)
        {
            AllScenesLoaded();
        }
    }
}
