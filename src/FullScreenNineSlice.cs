/*
 * Each frame, sizes the attached NineSliceRenderer to the main camera's visible width and/or
 * height in local units, and pushes a new size only when it differs from the last one applied.
 */
using UnityEngine;

[RequireComponent(typeof(NineSliceRenderer))]
public class FullScreenNineSlice : MonoBehaviour {
  public bool FullWidth = true;
  public bool FullHeight = true;

  private Vector2 lastSize = Vector2.zero;

  void LateUpdate () {
    Vector2 size = GetFullSize();
    if (size != lastSize) {
      GetComponent<NineSliceRenderer>().Size = size;
      GetComponent<NineSliceRenderer>().ApplySize();
      lastSize = size;
    }
  }

  private Vector2 GetFullSize() {
    Vector3 cornerTopRight = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, Camera.main.nearClipPlane));
    Vector2 currSize = GetComponent<NineSliceRenderer>().Size;

    if (FullWidth) {
      // Twice the corner's x is the full width when the view is centred at x 0; dividing by lossy
      // scale gives local units, e.g. corner 5 with scale 2 gives width 5.
      currSize.x = cornerTopRight.x * 2f / transform.lossyScale.x;
    }

    if (FullHeight) {
      currSize.y = cornerTopRight.y * 2f / transform.lossyScale.y;
    }

    return currSize;
  }
}
