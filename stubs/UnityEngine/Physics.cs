// Stand-in for Unity's 2D physics, layers and audio: colliders give the pointer its target,
// bodies move by velocity, gravity and force in the fixed step; audio only keeps what plays.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		/// <summary>Whether the world point lies inside the collider, in the x-y plane.</summary>
		internal virtual bool Contains(Vector2 point)
		{
			return false;
		}
	}

	public sealed class BoxCollider2D : Collider2D
	{
		[SerializeField]
		private Vector2 m_Size = Vector2.one;
		[SerializeField]
		private Vector2 m_Center;

		public Vector2 size { get { return m_Size; } set { m_Size = value; } }
		public Vector2 center { get { return m_Center; } set { m_Center = value; } }

		internal override bool Contains(Vector2 point)
		{
			Vector3 local = transform.InverseTransformPoint(point);
			return Mathf.Abs(local.x - m_Center.x) <= m_Size.x / 2f && Mathf.Abs(local.y - m_Center.y) <= m_Size.y / 2f;
		}
	}

	public sealed class CircleCollider2D : Collider2D
	{
		[SerializeField]
		private float m_Radius = 0.5f;
		[SerializeField]
		private Vector2 m_Center;

		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		public Vector2 center { get { return m_Center; } set { m_Center = value; } }

		internal override bool Contains(Vector2 point)
		{
			Vector3 local = transform.InverseTransformPoint(point);
			return ((Vector2)local - m_Center).magnitude <= m_Radius;
		}
	}

	public sealed class Rigidbody2D : Component
	{
		[SerializeField]
		private float m_GravityScale = 1f;
		[SerializeField]
		private float m_Mass = 1f;
		[SerializeField]
		private float m_Drag;
		[SerializeField]
		private bool m_IsKinematic;
		[SerializeField]
		private Vector2 m_Velocity;
		[SerializeField]
		private float m_AngularVelocity;
		private Vector2 force;

		public float gravityScale { get { return m_GravityScale; } set { m_GravityScale = value; } }
		public float mass { get { return m_Mass; } set { m_Mass = value; } }
		public float drag { get { return m_Drag; } set { m_Drag = value; } }
		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
		public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
		public float angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; } }

		public void AddForce(Vector2 force)
		{
			this.force += force;
		}

		/// <summary>
		/// Unlike Unity, this only integrates velocity and position: no collider is checked and no
		/// contact is resolved, so moving bodies pass through each other.
		/// </summary>
		internal void Step(float deltaTime)
		{
			if (m_IsKinematic)
			{
				force = Vector2.zero;
				return;
			}
			m_Velocity += (Physics2D.gravity * m_GravityScale + force / m_Mass) * deltaTime;
			m_Velocity *= Mathf.Clamp01(1f - m_Drag * deltaTime);
			force = Vector2.zero;
			transform.position += (Vector3)(m_Velocity * deltaTime);
			if (m_AngularVelocity != 0f)
			{
				transform.rotation = Quaternion.AngleAxis(m_AngularVelocity * deltaTime, Vector3.forward) * transform.rotation;
			}
		}
	}

	public sealed class Physics2D
	{
		public static Vector2 gravity = new Vector2(0f, -9.81f);
	}

	public struct LayerMask
	{
		private static readonly Dictionary<string, int> layers = new Dictionary<string, int>();

		/// <summary>Unity's built-in layers and those the host defines; -1 for any other name.</summary>
		public static int NameToLayer(string layerName)
		{
			switch (layerName)
			{
				case "Default": return 0;
				case "TransparentFX": return 1;
				case "Ignore Raycast": return 2;
				case "Water": return 4;
				case "UI": return 5;
			}
			int layer;
			return layers.TryGetValue(layerName, out layer) ? layer : -1;
		}

		internal static void Define(string layerName, int layer)
		{
			layers[layerName] = layer;
		}
	}

	public sealed class AudioClip : Object
	{
		[SerializeField]
		private float m_Length;

		private AudioClip()
		{
		}

		/// <summary>Stand-in only: a silent clip of a given name and length.</summary>
		public AudioClip(string name, float length)
		{
			this.name = name;
			m_Length = length;
		}

		public float length { get { return m_Length; } }
	}

	public sealed class AudioSource : Behaviour
	{
		[SerializeField]
		private AudioClip m_Clip;
		[SerializeField]
		private float m_Volume = 1f;
		private float endTime = -1f;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = value; } }
		public bool isPlaying { get { return Time.time < endTime; } }

		/// <summary>Stand-in only: the clips started on this source, in order; nothing is heard.</summary>
		[System.NonSerialized]
		public List<AudioClip> PlayedClips = new List<AudioClip>();

		public void Play()
		{
			if (m_Clip != null)
			{
				PlayedClips.Add(m_Clip);
				endTime = Time.time + m_Clip.length;
			}
		}

		public void PlayOneShot(AudioClip clip)
		{
			if (clip != null)
			{
				PlayedClips.Add(clip);
				endTime = Mathf.Max(endTime, Time.time + clip.length);
			}
		}

		public void Stop()
		{
			endTime = -1f;
		}
	}
}
