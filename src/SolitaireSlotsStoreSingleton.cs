using UnityEngine;

/// <summary>
/// Singleton on the store object, which holds the GoodsGranter.
/// </summary>
public class SolitaireSlotsStoreSingleton : MonoBehaviour
{
    private static SolitaireSlotsStoreSingleton _instance;

    public static SolitaireSlotsStoreSingleton Instance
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
