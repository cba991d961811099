/*
 * Recolors its game object with ColorUtil.Lerp over startColor, endColor and the color field. The
 * work happens in LateUpdate, only when color or either end color has changed since the last
 * repaint. Outside play mode it runs only if allowPreview is set.
 */
using UnityEngine;

public class ColorInterpolator : MonoBehaviour
{
    public bool allowPreview = false;
    public bool overrideColor = false;
    public Color color;

    private Color __startColor;
    public Color startColor
    {
        get { return __startColor; }
        set {
            __startColor = value;
            // Setting an end color flags a repaint even when color itself is unchanged.
            ColorsChanged();
        }
    }
    private Color __endColor;
    public Color endColor
    {
        get { return __endColor; }
        set 
        {
            __endColor = value;
            ColorsChanged();
        }
    }

    private Color _lastColor;
    private bool _changed;

    void Awake()
    {
        _changed = false;
        _lastColor = color;
    }

    void LateUpdate()
    {
        if (Application.isPlaying || allowPreview)
        {
            if (_changed || _lastColor != color)
            {
                this.gameObject.SetColor(ColorUtil.Lerp(startColor, endColor, color));
                _changed = false;
                _lastColor = color;
            }
        }
    }

    private void ColorsChanged()
    {
        _changed = true;
        // The _changed flag alone triggers the next repaint, so color is recorded as already seen.
        _lastColor = color;
    }
}
