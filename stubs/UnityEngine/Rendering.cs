// Stand-in for Unity's rendering types. Nothing is drawn: renderers, materials, textures, sprites,
// meshes, text meshes, particles and the camera only keep their values; the orthographic camera
// converts between screen pixels and world space.
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField]
		private Material m_SharedMaterial;
		[SerializeField]
		private bool m_Enabled = true;
		[SerializeField]
		private int m_SortingOrder;
		[SerializeField]
		private string m_SortingLayerName = "Default";
		private bool materialInstanced;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public int sortingOrder
		{
			get { return m_SortingOrder; }
			set { m_SortingOrder = value; }
		}

		public string sortingLayerName
		{
			get { return m_SortingLayerName; }
			set { m_SortingLayerName = value; }
		}

		public Material sharedMaterial
		{
			get { return m_SharedMaterial; }
			set { m_SharedMaterial = value; materialInstanced = false; }
		}

		/// <summary>The renderer's own copy of its material, made on first use as Unity does.</summary>
		public Material material
		{
			get
			{
				if (!materialInstanced)
				{
					m_SharedMaterial = m_SharedMaterial != null ? new Material(m_SharedMaterial) : new Material((Shader)null);
					m_SharedMaterial.name += " (Instance)";
					materialInstanced = true;
				}
				return m_SharedMaterial;
			}
			set { sharedMaterial = value; }
		}

		public Bounds bounds
		{
			// Unity bounds the drawn geometry, but this stub always gives a box centred on the
			// transform with its world scale as size, whatever is shown.
			get { return new Bounds(transform.position, transform.lossyScale); }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public sealed class SpriteRenderer : Renderer
	{
		[SerializeField]
		private Sprite m_Sprite;
		[SerializeField]
		private Color m_Color = Color.white;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}

		public Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}
	}

	public sealed class Shader : Object
	{
		public static Shader Find(string name)
		{
			// Any name gives a new shader here, whereas Unity's Shader.Find returns null when no
			// shader of that name exists.
			return new Shader { name = name };
		}
	}

	public class Material : Object
	{
		[SerializeField]
		private Shader m_Shader;
		[SerializeField]
		private Texture m_MainTexture;
		[SerializeField]
		private Vector2 m_MainTextureScale = Vector2.one;
		[SerializeField]
		private Vector2 m_MainTextureOffset;
		[SerializeField]
		private Color m_Color = Color.white;

		public Material(Shader shader)
		{
			m_Shader = shader;
		}

		public Material(Material source)
		{
			Cloner.CopyFields(source, this, new System.Collections.Generic.Dictionary<Object, Object>());
			name = source.name;
		}

		private Material()
		{
		}

		public Shader shader
		{
			get { return m_Shader; }
			set { m_Shader = value; }
		}

		public Texture mainTexture
		{
			get { return m_MainTexture; }
			set { m_MainTexture = value; }
		}

		public Vector2 mainTextureScale
		{
			get { return m_MainTextureScale; }
			set { m_MainTextureScale = value; }
		}

		public Vector2 mainTextureOffset
		{
			get { return m_MainTextureOffset; }
			set { m_MainTextureOffset = value; }
		}

		public Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}
	}

	public class Texture : Object
	{
		[SerializeField]
		private int m_Width;
		[SerializeField]
		private int m_Height;

		protected Texture()
		{
		}

		protected Texture(int width, int height)
		{
			m_Width = width;
			m_Height = height;
		}

		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
	}

	/// <summary>A texture of a given size with no pixels: missing art is a blank placeholder.</summary>
	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height) : base(width, height)
		{
		}

		private Texture2D()
		{
		}
	}

	public sealed class Sprite : Object
	{
		[SerializeField]
		private Texture2D m_Texture;
		[SerializeField]
		private Rect m_Rect;
		[SerializeField]
		private Vector2 m_Pivot;
		[SerializeField]
		private float m_PixelsPerUnit = 100f;

		private Sprite()
		{
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return Create(texture, rect, pivot, 100f);
		}

		/// <summary>The pivot is given relative to the rect (0.5, 0.5 is its centre) and kept in pixels, as Unity does.</summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { m_Texture = texture, m_Rect = rect, m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), m_PixelsPerUnit = pixelsPerUnit };
		}

		public Texture2D texture { get { return m_Texture; } }
		public Rect rect { get { return m_Rect; } }
		public Rect textureRect { get { return m_Rect; } }
		public Vector2 pivot { get { return m_Pivot; } }

		public Bounds bounds
		{
			get
			{
				Vector3 size = new Vector3(m_Rect.width / m_PixelsPerUnit, m_Rect.height / m_PixelsPerUnit, 0.2f);
				Vector3 center = new Vector3((m_Rect.width / 2f - m_Pivot.x) / m_PixelsPerUnit, (m_Rect.height / 2f - m_Pivot.y) / m_PixelsPerUnit, 0f);
				return new Bounds(center, size);
			}
		}
	}

	public sealed class Mesh : Object
	{
		[SerializeField]
		private Vector3[] m_Vertices = new Vector3[0];
		[SerializeField]
		private Vector2[] m_UV = new Vector2[0];
		[SerializeField]
		private int[] m_Triangles = new int[0];

		public Mesh()
		{
		}

		public Vector3[] vertices
		{
			get { return (Vector3[])m_Vertices.Clone(); }
			set { m_Vertices = (Vector3[])value.Clone(); }
		}

		public Vector2[] uv
		{
			get { return (Vector2[])m_UV.Clone(); }
			set { m_UV = (Vector2[])value.Clone(); }
		}

		public int[] triangles
		{
			get { return (int[])m_Triangles.Clone(); }
			set { m_Triangles = (int[])value.Clone(); }
		}

		public void Clear()
		{
			m_Vertices = new Vector3[0];
			m_UV = new Vector2[0];
			m_Triangles = new int[0];
		}

		/// <summary>
		/// Empty in this stub, as is RecalculateNormals below: unlike in Unity, nothing is computed
		/// from the vertices.
		/// </summary>
		public void RecalculateBounds()
		{
		}

		public void RecalculateNormals()
		{
		}
	}

	public sealed class MeshFilter : Component
	{
		[SerializeField]
		private Mesh m_Mesh;

		public Mesh sharedMesh
		{
			get { return m_Mesh; }
			set { m_Mesh = value; }
		}

		public Mesh mesh
		{
			get { return m_Mesh ?? (m_Mesh = new Mesh()); }
			set { m_Mesh = value; }
		}
	}

	public sealed class TextMesh : Component
	{
		[SerializeField]
		private string m_Text = string.Empty;
		[SerializeField]
		private Color m_Color = Color.white;

		public string text
		{
			get { return m_Text; }
			set { m_Text = value; }
		}

		public Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}
	}

	public sealed class ParticleSystem : Component
	{
		[SerializeField]
		private float m_EmissionRate = 10f;
		private bool playing;

		public float emissionRate
		{
			get { return m_EmissionRate; }
			set { m_EmissionRate = value; }
		}

		public bool isPlaying { get { return playing; } }

		public void Play()
		{
			playing = true;
		}

		public void Stop()
		{
			playing = false;
		}
	}

	public sealed class Camera : Behaviour
	{
		[SerializeField]
		private Color m_BackgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		[SerializeField]
		private bool m_Orthographic = true;
		[SerializeField]
		private float m_OrthographicSize = 5f;
		[SerializeField]
		private float m_NearClipPlane = 0.3f;
		[SerializeField]
		private float m_FarClipPlane = 1000f;

		/// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (Component component in Engine.AllComponents())
				{
					Camera camera = component as Camera;
					if (camera != null && camera.enabled && camera.gameObject.activeInHierarchy && camera.CompareTag("MainCamera"))
					{
						return camera;
					}
				}
				return null;
			}
		}

		public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }
		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
		public float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>Screen pixels to world space for an orthographic camera looking down +z; z is the distance from the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 origin = transform.position;
			float x = (position.x / Screen.width * 2f - 1f) * m_OrthographicSize * aspect;
			float y = (position.y / Screen.height * 2f - 1f) * m_OrthographicSize;
			return new Vector3(origin.x + x, origin.y + y, origin.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 origin = transform.position;
			float x = ((position.x - origin.x) / (m_OrthographicSize * aspect) + 1f) / 2f * Screen.width;
			float y = ((position.y - origin.y) / m_OrthographicSize + 1f) / 2f * Screen.height;
			return new Vector3(x, y, position.z - origin.z);
		}
	}

	public sealed class Screen
	{
		public static int width { get { return Engine.ScreenWidth; } }
		public static int height { get { return Engine.ScreenHeight; } }
		/// <summary>
		/// This is a fixed 160, while Unity reports the device's real DPI, or 0 when it is unknown.
		/// </summary>
		public static float dpi { get { return 160f; } }
	}
}
