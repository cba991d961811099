using UnityEngine;

/// <summary>
/// Scales its object between startScale and endScale as its animation drives interpolation.
/// </summary>
public class TransformInterpolator : MonoBehaviour
{
    public float interpolation;

    private Vector3 __startScale;
    public Vector3 startScale
    {
        get { return __startScale; }
        set { __startScale = value; _changed = true; }
    }
    private Vector3 __endScale;
    public Vector3 endScale
    {
        get { return __endScale; }
        set { __endScale = value; _changed = true; }
    }

    private float _lastInterpolation;
    private bool _changed;

    void Awake()
    {
        _lastInterpolation = interpolation;
    }

    void LateUpdate()
    {
        // Rescales only when something changed, so scale set elsewhere is left alone meanwhile.
        if (_changed || _lastInterpolation != interpolation)
        {
            // Not clamped, so a clip may overshoot for a bounce.
            transform.localScale = startScale + (endScale - startScale) * interpolation;
            _changed = false;
            _lastInterpolation = interpolation;
        }
    }
}
