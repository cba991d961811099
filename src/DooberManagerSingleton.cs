/*
 * Exposes the first enabled instance as a static Instance and clears it when that instance is
 * disabled. Instance is null before any instance is enabled, and stays null after the registered
 * one is disabled, even if another is still enabled.
 */
using UnityEngine;

public class DooberManagerSingleton : MonoBehaviour
{
    private static DooberManagerSingleton _instance;

    public static DooberManagerSingleton Instance
    {
        get { return _instance; }
    }

    void OnEnable()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }

    void OnDisable()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }
}
