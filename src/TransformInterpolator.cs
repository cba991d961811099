using UnityEngine;

/// <summary>
/// Scales its object between startScale and endScale as its animation drives the value.
/// </summary>
public class TransformInterpolator : MonoBehaviour
{
    public Vector3 startScale;
    public Vector3 endScale;
}
