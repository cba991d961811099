/*
 * Holds a sprite and the UV corners of its stretchable centre. HasChanged compares against the
 * snapshot taken by ClearChanges, which NineSliceRenderer calls after each rebuild.
 */
using UnityEngine;

public class NineSliceSprite : MonoBehaviour {
  public Sprite Sprite;
  public Vector2 BottomLeftUV;
  public Vector2 TopRightUV;

  private Sprite lastSprite;
  private Vector2 lastBottomLeftUV;
  private Vector2 lastTopRightUV;

  public bool HasChanged {
    get {
      return Sprite != lastSprite ||
        BottomLeftUV != lastBottomLeftUV ||
        TopRightUV != lastTopRightUV;
    }
  }

  public void ClearChanges() {
    lastSprite = Sprite;
    lastBottomLeftUV = BottomLeftUV;
    lastTopRightUV = TopRightUV;
  }
}
