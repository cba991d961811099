using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AmplitudeNS.MiniJSON;
using UnityEngine;

/// <summary>
/// Loads and saves every GameSerializableComponent on the player object, all in one PlayerPrefs
/// entry of JSON with one object per SerializationKey.
/// </summary>
public class GamePersistence : MonoBehaviour
{
    private const string SAVE_KEY = "PlayerSave";
    private const string LEGACY_VERSION = "1.0";

    private GameSerializableComponent[] components;

    public void Initialize()
    {
        components = PlayerSingleton.Instance.GetComponents<GameSerializableComponent>();

        string saved = PlayerPrefs.GetString(SAVE_KEY, null);
        Dictionary<string, object> save = saved != null ? (Dictionary<string, object>)Json.Deserialize(saved) : new Dictionary<string, object>();

        foreach (GameSerializableComponent component in components)
        {
            object serialized;
            save.TryGetValue(component.SerializationKey, out serialized);
            component.Deserialize(serialized as Dictionary<string, object> ?? new Dictionary<string, object>());

            // Without a current save, each component also takes over what a version 1.0 save left
            // under its old keys, and deletes those keys; saving at once below makes that happen
            // only once.
            if (saved == null)
            {
                component.DeserializeLegacy(new Dictionary<string, object>(), LEGACY_VERSION);
            }
        }

        if (saved == null)
        {
            Save();
        }

        StartCoroutine(SaveWhenDirty());
    }

    private IEnumerator SaveWhenDirty()
    {
        while (true)
        {
            yield return new WaitForEndOfFrame();

            if (components.Any(component => component.IsDirty))
            {
                Save();
            }
        }
    }

    private void Save()
    {
        Dictionary<string, object> save = new Dictionary<string, object>();
        foreach (GameSerializableComponent component in components)
        {
            save[component.SerializationKey] = component.Serialize();
            // Cleared after serializing, since serializing may itself mark the component (Identity).
            component.IsDirty = false;
        }

        PlayerPrefs.SetString(SAVE_KEY, Json.Serialize(save));
        PlayerPrefs.Save();
    }

    private void OnApplicationQuit()
    {
        if (components != null && components.Any(component => component.IsDirty))
        {
            Save();
        }
    }
}
