using UnityEngine;

/// <summary>
/// A saved position, rotation and scale of a transform, in local or world space.
/// </summary>
public class TransformSet
{
    public Vector3 position { get; private set; }
    public Quaternion rotation { get; private set; }
    public Vector3 scale { get; private set; }

    public TransformSet(Transform transform, bool local)
    {
        position = local ? transform.localPosition : transform.position;
        rotation = local ? transform.localRotation : transform.rotation;
        scale = local ? transform.localScale : transform.lossyScale;
    }

    public void ApplyTo(Transform transform, bool local)
    {
        if (local)
        {
            transform.localPosition = position;
            transform.localRotation = rotation;
            transform.localScale = scale;
            return;
        }
        transform.position = position;
        transform.rotation = rotation;
        // A world scale can only be set through the local one, relative to the parent's.
        Vector3 parentScale = transform.parent != null ? transform.parent.lossyScale : Vector3.one;
        transform.localScale = new Vector3(scale.x / parentScale.x, scale.y / parentScale.y, scale.z / parentScale.z);
    }
}
