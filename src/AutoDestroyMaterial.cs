/*
 * Adds at most one instance to an object that has a renderer; on destroy it immediately frees that
 * renderer's instanced material.
 */
using UnityEngine;

public class AutoDestroyMaterial : MonoBehaviour {
  public static GameObject Attach(GameObject go) {
    if (go != null && go.renderer != null && go.GetComponent<AutoDestroyMaterial>() == null) {
      go.AddComponent<AutoDestroyMaterial>();
    }
    return go;
  }

  private void OnDestroy() {
    if (renderer != null) {
      DestroyImmediate(renderer.material);
    }
  }
}
