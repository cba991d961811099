using System;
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
        throw new NotImplementedException();
    }

    public void ApplyTo(Transform transform, bool local)
    {
        throw new NotImplementedException();
    }
}
