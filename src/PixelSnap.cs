/*
 * Moves the object to the nearest screen-pixel boundary of the orthographic main camera at start
 * and whenever its position changes. It then notifies itself and its children through OnPixelSnap.
 */
using UnityEngine;

public class PixelSnap : MonoBehaviour {
  private Vector3 lastPosition = Vector3.zero;

  public void SnapToPixel() {
    Vector3 position = transform.position;
    // Pixels per world unit; for example, a 640 px tall screen with orthographic size 5 gives 64.
    float pixelsPerCameraUnit = Screen.height / (Camera.main.orthographicSize * 2f);
    float leftPixel = Mathf.Floor(position.x * pixelsPerCameraUnit) / pixelsPerCameraUnit;
    float rightPixel = Mathf.Ceil(position.x * pixelsPerCameraUnit) / pixelsPerCameraUnit;
    float bottomPixel = Mathf.Floor(position.y * pixelsPerCameraUnit) / pixelsPerCameraUnit;
    float topPixel = Mathf.Ceil(position.y * pixelsPerCameraUnit) / pixelsPerCameraUnit;

    // The nearer of floor and ceiling wins, and an exact tie goes to the lower or left pixel.
    position.x = (rightPixel - position.x) < (position.x - leftPixel) ? rightPixel : leftPixel;
    position.y = (topPixel - position.y) < (position.y - bottomPixel) ? topPixel : bottomPixel;

    transform.position = position;
  }

  void Start () {
    SnapToPixel();
  }

  void LateUpdate () {
    if (transform.position != lastPosition) {
      SnapToPixel();
      // Stores the snapped position so the snap itself does not count as a move on the next frame.
      lastPosition = transform.position;
      BroadcastMessage("OnPixelSnap", SendMessageOptions.DontRequireReceiver);
    }
  }
}
