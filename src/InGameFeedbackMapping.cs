using UnityEngine;

/// <summary>
/// Makes the feedback for each feedback type from its prefab.
/// </summary>
public abstract class InGameFeedbackMapping : MonoBehaviour
{
    public abstract IFeedback InstantiateByType(InGameFeedback.FeedbackType type, InGameFeedbackData data);

    /// <summary>
    /// The copy of the prefab is placed under this mapping and named after the type; the data
    /// reaches its components through the SetFeedbackData message.
    /// </summary>
    protected IFeedback CreateInstance(GameObject prefab, InGameFeedback.FeedbackType type, InGameFeedbackData data)
    {
        GameObject instance = (GameObject)Instantiate(prefab);
        instance.name = type.ToString();
        instance.SendMessage("SetFeedbackData", data, SendMessageOptions.DontRequireReceiver);
        instance.transform.parent = transform;
        return instance.GetComponent(typeof(IFeedback)) as IFeedback;
    }
}
