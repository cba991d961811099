/*
 * Shrinks a button while it is pressed and restores it on release or click, by setting the start
 * and end scales on a TransformInterpolator and playing the matching animation clip. Start records
 * the resting scale, the pressed scale and the collider sizes. The press handler swaps in an
 * enlarged collider, and release and click put the original back. Enabling or disabling the object
 * resets all of this once Start has run.
 */
using UnityEngine;

/// <summary>
/// global controller for button interaction effects.
/// Scales a button down/up on interaction.
/// </summary>
public class ButtonInteractionListener : MonoBehaviour {

    public AnimationClip downAnimation;
    public AnimationClip upAnimation;
    public AnimationClip clickAnimation;
    public float shrinkFactor;

    private Vector3 shrinkScale;
    private Vector3 origScale;
    private BoxCollider2D boxCollider;
    private Vector2 growColliderScale;
    private Vector2 origColliderScale;
    private bool initialized = false;

    void Start() {
        // An object at zero scale would store zero for both scales, so it is measured at unit
        // scale and set back to zero at the end of Start.
        bool startsHidden = transform.localScale.x == 0f && transform.localScale.y == 0f;
        if (startsHidden) {
            transform.localScale = Vector3.one;
        }
        origScale = transform.localScale;

        Vector3 tmp = transform.localScale;

        tmp.x *= shrinkFactor;
        tmp.y *= shrinkFactor;
        shrinkScale = tmp;

        // get the box 2D component
        boxCollider = collider2D as BoxCollider2D;
        if (boxCollider != null) {
            origColliderScale = boxCollider.size;
            // Dividing by shrinkFactor cancels the shrink, so the pressed button still covers the
            // same area; for example, a factor of 0.8 and a size of 1 give 1.25.
            growColliderScale = origColliderScale / shrinkFactor;
        }

        if (startsHidden) {
            transform.localScale = Vector3.zero;
        }
        initialized = true;
    }

    // OnDisable and OnEnable are used to reset the button's animation interpolation
    // and collider size to its original state
    void OnEnable() {
        // This skips the enable that happens before Start, when the stored scales are still unset.
        if (initialized) {
            RestoreOriginalScale();
        }
    }

    void OnDisable() {
        if (initialized) {
            RestoreOriginalScale();
        }
    }

    void RestoreOriginalScale() {
        transform.localScale = origScale;
        setInterpolatorScale(origScale, origScale);
        SetColliderScale(origColliderScale);
    }

    void setInterpolatorScale(Vector3 startScale, Vector3 endScale) {
        TransformInterpolator interpolator = GetComponent<TransformInterpolator>();
        interpolator.startScale = startScale;
        interpolator.endScale = endScale;
    }

    void SetColliderScale(Vector2 newSize) {
        if (boxCollider != null) {
            boxCollider.size = newSize;
        }
    }

    // Called by ui action.
    void OnButtonDown() {
        if (downAnimation != null) {
            SetColliderScale(growColliderScale);
            // Starting from the current scale lets a press that interrupts a release animation
            // shrink smoothly from wherever the button is.
            setInterpolatorScale(transform.localScale, shrinkScale);
            animation.clip = downAnimation;
            animation.Play();
        }
    }

    // Called by ui action.
    void OnButtonClicked() {
        if (clickAnimation != null) {
            SetColliderScale(origColliderScale);
            setInterpolatorScale(shrinkScale, origScale);
            animation.clip = clickAnimation;
            animation.Play();
        }
    }

    // Called bu ui action.
    void OnButtonUp() {
        if (upAnimation != null) {
            SetColliderScale(origColliderScale);
            setInterpolatorScale(transform.localScale, origScale);
            animation.clip = upAnimation;
            animation.Play();
        }
    }
}
