using UnityEngine;

/// <summary>
/// Singleton on the persistent player object, whose components hold the player's state.
/// </summary>
public class PlayerSingleton : MonoBehaviour
{
    private static PlayerSingleton _instance;

    public static PlayerSingleton Instance
    {
        get { return _instance; }
    }

    public static T Get<T>() where T : MonoBehaviour
    {
        return _instance.GetComponent<T>();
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
