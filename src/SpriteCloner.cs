/*
 * Each frame, copies the sprite shown by ClonedObject's SpriteRenderer onto this object's own,
 * whenever both have one.
 */
using UnityEngine;

public class SpriteCloner : MonoBehaviour {
  public GameObject ClonedObject;

  private Sprite lastSprite;

  void Update () {
    SpriteRenderer cloneRenderer = ClonedObject.GetComponent<SpriteRenderer>();
    SpriteRenderer myRenderer = GetComponent<SpriteRenderer>();

    if (cloneRenderer != null && myRenderer != null) {
      myRenderer.sprite = cloneRenderer.sprite;
    }
  }
}
