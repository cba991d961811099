/*
 * Checks the sprite helpers: the nine-slice renderer's mesh and material, its full-screen variant,
 * pixel snapping, sprite cloning, camera colour, colour interpolation and material cleanup. Slice
 * cuts a 1x1-unit sprite from the middle of a 64x32 texture, and Panel wakes a renderer on it at a
 * given size. The expected vertices therefore follow from the UV borders and that size. Each test
 * steps the engine a frame or a few, then reads the mesh, material or transform.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SpriteTests : EngineTest
{
	// A 32x32 sprite at 32 pixels a unit (1x1 world units) cut from a blank 64x32 placeholder texture.
	private static NineSliceSprite Slice(Vector2 bottomLeftUV, Vector2 topRightUV)
	{
		NineSliceSprite slice = new GameObject("Slice").AddComponent<NineSliceSprite>();
		slice.Sprite = Sprite.Create(new Texture2D(64, 32), new Rect(16f, 0f, 32f, 32f), new Vector2(0.5f, 0.5f), 32f);
		slice.BottomLeftUV = bottomLeftUV;
		slice.TopRightUV = topRightUV;
		return slice;
	}

	// Built inactive and then woken, as a scene's object gets its inspector values before Awake.
	private static NineSliceRenderer Panel(NineSliceSprite slice, Vector2 size, bool fullScreen)
	{
		GameObject panel = new GameObject("Panel");
		panel.SetActive(false);
		NineSliceRenderer nineSlice = panel.AddComponent<NineSliceRenderer>();
		if (fullScreen)
		{
			panel.AddComponent<FullScreenNineSlice>();
		}
		panel.renderer.sharedMaterial = new Material(Shader.Find("Sprites/Default"));
		nineSlice.NineSliceSprite = slice;
		nineSlice.Size = size;
		panel.SetActive(true);
		return nineSlice;
	}

	private static Mesh MeshOf(Component component)
	{
		return component.GetComponent<MeshFilter>().sharedMesh;
	}

	private static Camera MainCamera()
	{
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		return camera.AddComponent<Camera>();
	}

	[Fact]
	public void NineSliceCropsTheTextureKeepsBordersAndTakesChangedUVs()
	{
		NineSliceRenderer panel = Panel(Slice(new Vector2(0.25f, 0.125f), new Vector2(0.75f, 0.5f)), new Vector2(2f, 3f), false);
		Engine.Step(1);

		Material material = panel.renderer.material;
		// The sprite's rect covers pixels 16 to 48 of 64 across and all 32 down, so the scale is
		// 32/64 = 0.5 by 1 and the offset is 16/64 = 0.25 by 0.
		Assert.Equal(new Vector2(0.5f, 1f), material.mainTextureScale);
		Assert.Equal(new Vector2(0.25f, 0f), material.mainTextureOffset);
		Vector3[] vertices = MeshOf(panel).vertices;
		// The first four vertices are the top row, left to right. A width of 2 puts the edges at
		// ±1, and left and right borders of 0.25 and 1 - 0.75 = 0.25 put the inner columns at
		// -0.75 and 0.75.
		Assert.Equal(new[] { -1f, -0.75f, 0.75f, 1f }, vertices.Take(4).Select(v => v.x));
		// Every fourth vertex starts a row. A height of 3 puts the edges at ±1.5; a top border of
		// 1 - 0.5 gives 1, and a bottom border of 0.125 gives -1.375. Nine quads need 9 × 2 × 3 =
		// 54 indices.
		Assert.Equal(new[] { 1.5f, 1f, -1.375f, -1.5f }, new[] { 0, 4, 8, 12 }.Select(i => vertices[i].y));
		Assert.Equal(54, MeshOf(panel).triangles.Length);

		panel.NineSliceSprite.TopRightUV = new Vector2(0.5f, 0.75f);
		Engine.Step(1);

		// uv[6], at row 1 and column 2, now carries the new top-right UV. The top border of 1 -
		// 0.75 = 0.25 puts row 1 at 1.5 - 0.25 = 1.25.
		Assert.Equal(new Vector2(0.5f, 0.75f), MeshOf(panel).uv[6]);
		Assert.Equal(1.25f, MeshOf(panel).vertices[4].y);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void NineSliceNeverShrinksBelowItsBordersAndTakesAnotherSprite()
	{
		NineSliceRenderer panel = Panel(Slice(new Vector2(0.25f, 0.25f), new Vector2(0.75f, 0.75f)), new Vector2(3f, 3f), false);
		Engine.Step(1);

		// Width 0.1 is less than the 0.25 + 0.25 borders, so the width stays at 0.5: edges at
		// ±0.25, with both inner columns collapsed to 0.
		panel.Size = new Vector2(0.1f, 2f);
		Engine.Step(1);
		Assert.Equal(new[] { -0.25f, 0f, 0f, 0.25f }, MeshOf(panel).vertices.Take(4).Select(v => v.x));

		// Swapping in another sprite replaces both the material's texture and the mesh UVs.
		NineSliceSprite other = Slice(new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f));
		panel.NineSliceSprite = other;
		Engine.Step(1);
		Assert.Same(other.Sprite.texture, panel.renderer.material.mainTexture);
		Assert.Equal(new Vector2(0.5f, 0.5f), MeshOf(panel).uv[5]);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void FullScreenNineSliceFillsTheScreen()
	{
		MainCamera().orthographicSize = 4f;
		NineSliceRenderer panel = Panel(Slice(new Vector2(0.25f, 0.25f), new Vector2(0.75f, 0.75f)), Vector2.one, true);
		panel.transform.localScale = new Vector3(2f, 2f, 1f);
		Engine.Step(1);

		// Orthographic size 4 shows 8 units of height, and with the 640 by 960 screen the expected
		// numbers use, the width is 8 × 640/960. The 2x scale halves both into the panel's size,
		// and vertex 0, top-left, sits at half of that.
		Assert.Equal(new Vector2(640f / 960f * 4f, 4f), panel.Size);
		Assert.Equal(new Vector3(-640f / 960f * 2f, 2f, 0f), MeshOf(panel).vertices[0]);
		Assert.Empty(Engine.Exceptions);
	}

	private class SnapCounter : MonoBehaviour
	{
		public int Snaps;

		void OnPixelSnap()
		{
			Snaps++;
		}
	}

	[Fact]
	public void PixelSnapSnapsToTheNearestPixelAndTellsChildrenOnlyWhenMoved()
	{
		MainCamera().orthographicSize = 5f;
		GameObject snapped = new GameObject("Snapped");
		// Orthographic size 5 over a 960-pixel height gives 96 pixels a unit, so 1.3 and 2.7
		// pixels round to 1 and 3; z is left alone.
		snapped.transform.position = new Vector3(1.3f / 96f, 2.7f / 96f, 1f);
		snapped.AddComponent<PixelSnap>();
		GameObject child = new GameObject("Child");
		child.transform.parent = snapped.transform;
		SnapCounter counter = child.AddComponent<SnapCounter>();

		Engine.Step(3);
		Assert.Equal(new Vector3(1f / 96f, 3f / 96f, 1f), snapped.transform.position);
		// Three frames at rest give one snap. Moving onto an exact pixel still counts as a move
		// and tells the child again.
		Assert.Equal(1, counter.Snaps);

		snapped.transform.position = new Vector3(0.5f, 0.5f, 1f);
		Engine.Step(3);
		Assert.Equal(2, counter.Snaps);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void SpriteClonerMirrorsTheOtherSprite()
	{
		SpriteRenderer original = new GameObject("Original").AddComponent<SpriteRenderer>();
		original.sprite = Slice(Vector2.zero, Vector2.one).Sprite;
		GameObject mirror = new GameObject("Mirror");
		mirror.AddComponent<SpriteRenderer>();
		mirror.AddComponent<SpriteCloner>().ClonedObject = original.gameObject;

		Engine.Step(1);
		Assert.Same(original.sprite, mirror.GetComponent<SpriteRenderer>().sprite);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void CameraColorSetsTheMainCameraBackground()
	{
		Camera camera = MainCamera();
		new GameObject("Background").AddComponent<CameraColor>().color = Color.red;

		Engine.Step(1);
		Assert.Equal(Color.red, camera.backgroundColor);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ColorInterpolatorTintsWithTheLerpedColourOnlyWhenSomethingChanged()
	{
		GameObject tinted = new GameObject("Tinted");
		tinted.SetActive(false);
		tinted.AddComponent<MeshRenderer>();
		GameObject child = new GameObject("Child");
		child.transform.parent = tinted.transform;
		SpriteRenderer sprite = child.AddComponent<SpriteRenderer>();
		ColorInterpolator interpolator = tinted.AddComponent<ColorInterpolator>();
		// Each channel of color is the lerp factor for the same channel from start to end; until
		// those are set, the child keeps its white.
		interpolator.color = new Color(0.5f, 0.25f, 1f, 0f);
		tinted.SetActive(true);

		Engine.Step(1);
		Assert.Equal(Color.white, sprite.color);

		interpolator.startColor = new Color(0f, 0f, 0f, 1f);
		interpolator.endColor = new Color(1f, 0.8f, 0.4f, 0.5f);
		Engine.Step(1);
		// Worked: r 0→1 at 0.5 is 0.5, g 0→0.8 at 0.25 is 0.2, b 0→0.4 at 1 is 0.4, and a 1→0.5 at
		// 0 is 1. The object's own material gets the same colour.
		Color expected = new Color(0.5f, 0.2f, 0.4f, 1f);
		Assert.Equal(expected, sprite.color);
		Assert.Equal(expected, tinted.renderer.material.color);

		// With no setting changed, the next frame leaves the hand-set red alone.
		sprite.color = Color.red;
		Engine.Step(1);
		Assert.Equal(Color.red, sprite.color);

		// A white factor gives exactly the end colour.
		interpolator.color = Color.white;
		Engine.Step(1);
		Assert.Equal(new Color(1f, 0.8f, 0.4f, 0.5f), sprite.color);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AutoDestroyMaterialFreesTheNineSlicesMaterialWithItsObject()
	{
		NineSliceRenderer panel = Panel(Slice(Vector2.zero, Vector2.one), Vector2.one, false);
		// Reading renderer.material makes an instance. Destroying the object also destroys that
		// instance through the AutoDestroyMaterial the panel carries, and Unity's == then reports
		// it as null.
		Material material = panel.renderer.material;
		Assert.NotNull(panel.GetComponent<AutoDestroyMaterial>());

		Object.Destroy(panel.gameObject);
		Engine.Step(1);
		Assert.True(material == null);
		Assert.Empty(Engine.Exceptions);
	}
}
