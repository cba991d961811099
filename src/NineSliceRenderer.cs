/*
 * Draws a nine-slice sprite as a 16-vertex, 18-triangle mesh centred on the object. The corners
 * keep the sprite's border size, while the edges and centre stretch to Size. LateUpdate detects
 * edits by comparing against the values saved by ClearChanges. A size-only change rewrites the
 * vertices through ApplySize, while a new sprite or changed sprite UVs go through ApplySprite. In
 * play mode ApplySprite gives the object its own material showing just the sprite's rectangle of
 * its texture, then rebuilds the mesh, and AutoDestroyMaterial frees that material copy.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class NineSliceRenderer : MonoBehaviour {
  public NineSliceSprite NineSliceSprite;
  public Vector2 Size;

  private NineSliceSprite lastNineSliceSprite;
  private Vector2 lastSize;

  /// <summary>
  /// Reads NineSliceSprite without a null check, so a sprite component has to be assigned.
  /// </summary>
  public bool HasChanged {
    get {
      return NineSliceSprite != lastNineSliceSprite ||
        NineSliceSprite.HasChanged ||
        Size != lastSize;
    }
  }

  public void ClearChanges() {
    lastNineSliceSprite = NineSliceSprite;
    NineSliceSprite.ClearChanges();
    lastSize = Size;
  }

  public void ApplySprite() {
    // Outside play mode the material is not touched and only the mesh is built.
    if (!Application.isPlaying) {
      UpdateMesh();
      return;
    }

    // With no shared material nothing is applied, not even the mesh.
    if (renderer.sharedMaterial != null) {
      AutoDestroyMaterial.Attach(gameObject);
      renderer.material.mainTexture = NineSliceSprite.Sprite.texture;
      float textureWidth = NineSliceSprite.Sprite.texture.width;
      float textureHeight = NineSliceSprite.Sprite.texture.height;
      // Scale and offset map UV 0..1 onto the sprite's rect within its texture; for example, a
      // 64x32 rect at (128, 0) in a 256x256 texture gives scale (0.25, 0.125) and offset (0.5, 0).
      renderer.material.mainTextureScale = new Vector2(
        NineSliceSprite.Sprite.textureRect.width / textureWidth,
        NineSliceSprite.Sprite.textureRect.height / textureHeight
      );
      renderer.material.mainTextureOffset = new Vector2(
        NineSliceSprite.Sprite.textureRect.x / textureWidth,
        NineSliceSprite.Sprite.textureRect.y / textureHeight
      );
      UpdateMesh();
    }
  }

  public void ApplySize() {
    // Border sizes are the sprite's world size times its UV margins. For example, width 2 with UVs
    // 0.25 and 0.75 gives 0.5 on each side, and the width never drops below their 1.0 sum.
    Vector3 spriteSize = NineSliceSprite.Sprite.bounds.size;
    float leftWidth = spriteSize.x * NineSliceSprite.BottomLeftUV.x;
    float rightWidth = spriteSize.x * (1f - NineSliceSprite.TopRightUV.x);
    float bottomHeight = spriteSize.y * NineSliceSprite.BottomLeftUV.y;
    float topHeight = spriteSize.y * (1f - NineSliceSprite.TopRightUV.y);
    float width = Mathf.Max(leftWidth + rightWidth, Size.x);
    float height = Mathf.Max(bottomHeight + topHeight, Size.y);
    float halfWidth = width / 2f;
    float halfHeight = height / 2f;

    // The vertices form a 4x4 grid, top row first and left to right, matching the uv order in
    // UpdateMesh. This writes to the existing shared mesh, so UpdateMesh must have created it
    // first.
    GetComponent<MeshFilter>().sharedMesh.vertices = new Vector3[] {
      new Vector3(-halfWidth, halfHeight, 0f),
      new Vector3(-halfWidth + leftWidth, halfHeight, 0f),
      new Vector3(halfWidth - rightWidth, halfHeight, 0f),
      new Vector3(halfWidth, halfHeight, 0f),
      new Vector3(-halfWidth, halfHeight - topHeight, 0f),
      new Vector3(-halfWidth + leftWidth, halfHeight - topHeight, 0f),
      new Vector3(halfWidth - rightWidth, halfHeight - topHeight, 0f),
      new Vector3(halfWidth, halfHeight - topHeight, 0f),
      new Vector3(-halfWidth, -halfHeight + bottomHeight, 0f),
      new Vector3(-halfWidth + leftWidth, -halfHeight + bottomHeight, 0f),
      new Vector3(halfWidth - rightWidth, -halfHeight + bottomHeight, 0f),
      new Vector3(halfWidth, -halfHeight + bottomHeight, 0f),
      new Vector3(-halfWidth, -halfHeight, 0f),
      new Vector3(-halfWidth + leftWidth, -halfHeight, 0f),
      new Vector3(halfWidth - rightWidth, -halfHeight, 0f),
      new Vector3(halfWidth, -halfHeight, 0f),
    };
    lastSize = Size;
  }

  private void UpdateMesh() {
    MeshFilter meshFilter = GetComponent<MeshFilter>();
    if (meshFilter.sharedMesh == null) {
      meshFilter.sharedMesh = new Mesh();
    }
    // Clear comes first and triangles are set last, so the indices are assigned only once all 16
    // vertices exist.
    meshFilter.sharedMesh.Clear();
    ApplySize();
    meshFilter.sharedMesh.uv = new Vector2[] {
      new Vector2(0f, 1f),
      new Vector2(NineSliceSprite.BottomLeftUV.x, 1f),
      new Vector2(NineSliceSprite.TopRightUV.x, 1f),
      new Vector2(1f, 1f),
      new Vector2(0f, NineSliceSprite.TopRightUV.y),
      new Vector2(NineSliceSprite.BottomLeftUV.x, NineSliceSprite.TopRightUV.y),
      new Vector2(NineSliceSprite.TopRightUV.x, NineSliceSprite.TopRightUV.y),
      new Vector2(1f, NineSliceSprite.TopRightUV.y),
      new Vector2(0f, NineSliceSprite.BottomLeftUV.y),
      new Vector2(NineSliceSprite.BottomLeftUV.x, NineSliceSprite.BottomLeftUV.y),
      new Vector2(NineSliceSprite.TopRightUV.x, NineSliceSprite.BottomLeftUV.y),
      new Vector2(1f, NineSliceSprite.BottomLeftUV.y),
      new Vector2(0f, 0f),
      new Vector2(NineSliceSprite.BottomLeftUV.x, 0f),
      new Vector2(NineSliceSprite.TopRightUV.x, 0f),
      new Vector2(1f, 0f),
    };
    // Each cell with top-left vertex v uses triangles (v, v+1, v+4) and (v+4, v+1, v+5), with v
    // skipping the rightmost column, giving nine cells in all.
    meshFilter.sharedMesh.triangles = new int[] {
      0, 1, 4, 4, 1, 5,
      1, 2, 5, 5, 2, 6,
      2, 3, 6, 6, 3, 7,
      4, 5, 8, 8, 5, 9,
      5, 6, 9, 9, 6, 10,
      6, 7, 10, 10, 7, 11,
      8, 9, 12, 12, 9, 13,
      9, 10, 13, 13, 10, 14,
      10, 11, 14, 14, 11, 15
    };
  }

  void Awake() {
    // Calling ClearChanges after the first build stops the first LateUpdate from rebuilding again.
    ApplySprite();
    ClearChanges();
  }

  void LateUpdate() {
    if (HasChanged) {
      // Size-only changes skip the texture and UV work.
      if (NineSliceSprite == lastNineSliceSprite && !NineSliceSprite.HasChanged) {
        ApplySize();
      }
      else {
        ApplySprite();
      }
      ClearChanges();
    }
  }
}
