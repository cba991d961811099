// Stand-in for Unity's legacy Animation: clips play by name for their length in simulated time,
// drive the curves set on them (SetCurve) and fire their animation events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
		public string stringParameter;
		public float floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;
	}

	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value) : this(time, value, 0f, 0f)
		{
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	[Serializable]
	public sealed class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve()
		{
			keys = new Keyframe[0];
		}

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		public int length { get { return keys.Length; } }

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
		}

		/// <summary>Hermite interpolation between the keys, clamped outside them.</summary>
		public float Evaluate(float time)
		{
			if (keys == null || keys.Length == 0)
			{
				return 0f;
			}
			if (time <= keys[0].time)
			{
				return keys[0].value;
			}
			Keyframe last = keys[keys.Length - 1];
			if (time >= last.time)
			{
				return last.value;
			}
			int i = 0;
			while (keys[i + 1].time < time)
			{
				i++;
			}
			Keyframe a = keys[i];
			Keyframe b = keys[i + 1];
			float dt = b.time - a.time;
			float t = (time - a.time) / dt;
			float t2 = t * t;
			float t3 = t2 * t;
			return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * a.outTangent * dt
				+ (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * b.inTangent * dt;
		}
	}

	public sealed class AnimationClip : Object
	{
		internal struct Binding
		{
			public string path;
			public Type type;
			public string property;
			public AnimationCurve curve;
		}

		[SerializeField]
		private float m_Length;
		[SerializeField]
		private WrapMode m_WrapMode;
		internal readonly List<Binding> bindings = new List<Binding>();
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();

		/// <summary>A legacy clip; its length grows with its curves and events.</summary>
		public AnimationClip()
		{
		}

		/// <summary>Stand-in only: a clip of a given name and length, as the host's art would hold.</summary>
		public AnimationClip(string name, float length)
		{
			this.name = name;
			m_Length = length;
		}

		public float length { get { return m_Length; } }
		public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }

		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			bindings.Add(new Binding { path = relativePath, type = type, property = propertyName, curve = curve });
			if (curve.keys.Length > 0)
			{
				m_Length = Math.Max(m_Length, curve.keys[curve.keys.Length - 1].time);
			}
		}

		public void AddEvent(AnimationEvent evt)
		{
			events.Add(evt);
			m_Length = Math.Max(m_Length, evt.time);
		}

		/// <summary>Writes each curve's value at the time into its component's field or property.</summary>
		internal void SampleAt(GameObject root, float time)
		{
			foreach (Binding binding in bindings)
			{
				Transform target = string.IsNullOrEmpty(binding.path) ? root.transform : root.transform.Find(binding.path);
				Component component = target != null ? target.gameObject.GetComponent(binding.type) : null;
				if (component != null)
				{
					SetProperty(component, binding.property, binding.curve.Evaluate(time));
				}
			}
		}

		private static void SetProperty(object target, string property, float value)
		{
			string[] parts = property.Split('.');
			string member = parts[0].StartsWith("m_") ? char.ToLowerInvariant(parts[0][2]) + parts[0].Substring(3) : parts[0];
			Type type = target.GetType();
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			FieldInfo field = type.GetField(member, flags);
			PropertyInfo prop = field == null ? type.GetProperty(member, flags) : null;
			if (field == null && prop == null)
			{
				return;
			}
			object current = field != null ? field.GetValue(target) : prop.GetValue(target, null);
			object updated = parts.Length > 1 ? SetComponent(current, parts[1], value) : Convert.ChangeType(value, field != null ? field.FieldType : prop.PropertyType);
			if (field != null)
			{
				field.SetValue(target, updated);
			}
			else
			{
				prop.SetValue(target, updated, null);
			}
		}

		private static object SetComponent(object boxed, string component, float value)
		{
			FieldInfo field = boxed.GetType().GetField(component);
			if (field != null)
			{
				field.SetValue(boxed, value);
			}
			return boxed;
		}
	}

	public sealed class AnimationState
	{
		internal readonly Animation owner;
		internal bool playing;
		private float timeValue;

		internal AnimationState(Animation owner, AnimationClip clip, string name)
		{
			this.owner = owner;
			this.clip = clip;
			this.name = name;
			speed = 1f;
			wrapMode = clip.wrapMode;
		}

		public AnimationClip clip { get; private set; }
		public string name { get; private set; }
		public float speed { get; set; }
		public WrapMode wrapMode { get; set; }
		public bool enabled { get { return playing; } set { playing = value; } }
		public float length { get { return clip.length; } }

		public float time
		{
			get { return timeValue; }
			set { timeValue = value; }
		}

		public float normalizedTime
		{
			get { return length > 0f ? timeValue / length : 0f; }
			set { timeValue = value * length; }
		}

		/// <summary>Moves the state on by deltaTime, firing the events it passes; a Once clip stops at its end.</summary>
		internal void Advance(float deltaTime)
		{
			float from = timeValue;
			timeValue += deltaTime * speed;
			WrapMode mode = wrapMode == WrapMode.Default ? owner.wrapMode : wrapMode;
			bool ended = timeValue >= length;
			float sampleTime = timeValue;
			if (ended && mode == WrapMode.Loop && length > 0f)
			{
				sampleTime = timeValue % length;
			}
			else if (ended)
			{
				sampleTime = length;
			}
			clip.SampleAt(owner.gameObject, sampleTime);
			foreach (AnimationEvent evt in clip.events)
			{
				if (evt.time > from && evt.time <= timeValue || (from == 0f && evt.time == 0f))
				{
					// The argument is picked by which parameter is set: the object, else the
					// string, else the float; intParameter is never sent. Unity instead passes the
					// parameter whose type the receiving method takes, or the AnimationEvent
					// itself.
					object value = evt.objectReferenceParameter ?? (object)(evt.stringParameter ?? (object)evt.floatParameter);
					owner.gameObject.SendMessage(evt.functionName, value);
				}
			}
			if (ended)
			{
				if (mode == WrapMode.Loop && length > 0f)
				{
					timeValue %= length;
				}
				else if (mode != WrapMode.ClampForever)
				{
					playing = false;
					timeValue = 0f;
				}
			}
		}
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		[SerializeField]
		private AnimationClip m_Animation;
		[SerializeField]
		private AnimationClip[] m_Animations = new AnimationClip[0];
		[SerializeField]
		private bool m_PlayAutomatically = true;
		[SerializeField]
		private WrapMode m_WrapMode;
		private List<AnimationState> states;

		public AnimationClip clip
		{
			get { return m_Animation; }
			set
			{
				m_Animation = value;
				if (value != null && GetState(value.name) == null)
				{
					AddClip(value, value.name);
				}
			}
		}

		public bool playAutomatically { get { return m_PlayAutomatically; } set { m_PlayAutomatically = value; } }
		public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }

		private List<AnimationState> States
		{
			get
			{
				if (states == null)
				{
					states = new List<AnimationState>();
					if (m_Animation != null)
					{
						states.Add(new AnimationState(this, m_Animation, m_Animation.name));
					}
					foreach (AnimationClip added in m_Animations)
					{
						if (added != null && states.Find(s => s.name == added.name) == null)
						{
							states.Add(new AnimationState(this, added, added.name));
						}
					}
				}
				return states;
			}
		}

		private AnimationState GetState(string name)
		{
			return States.Find(s => s.name == name);
		}

		public AnimationState this[string name] { get { return GetState(name); } }

		public int GetClipCount()
		{
			return States.Count;
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState state = GetState(name);
			return state != null ? state.clip : null;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			RemoveClip(newName);
			States.Add(new AnimationState(this, clip, newName));
			List<AnimationClip> clips = new List<AnimationClip>(m_Animations);
			clips.Add(clip);
			m_Animations = clips.ToArray();
		}

		public void RemoveClip(string clipName)
		{
			States.RemoveAll(s => s.name == clipName);
		}

		public bool isPlaying
		{
			get { return States.Exists(s => s.playing); }
		}

		public bool IsPlaying(string name)
		{
			AnimationState state = GetState(name);
			return state != null && state.playing;
		}

		public bool Play()
		{
			return m_Animation != null && Play(m_Animation.name);
		}

		public bool Play(PlayMode mode)
		{
			return Play();
		}

		public bool Play(string animation)
		{
			return Play(animation, PlayMode.StopSameLayer);
		}

		public bool Play(string animation, PlayMode mode)
		{
			AnimationState state = GetState(animation);
			if (state == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			if (!gameObject.activeInHierarchy)
			{
				return false;
			}
			foreach (AnimationState other in States)
			{
				other.playing = false;
			}
			if (!state.playing)
			{
				state.time = 0f;
			}
			state.playing = true;
			return true;
		}

		public bool CrossFade(string animation)
		{
			// Switches at once with no blend, whereas Unity fades the new state in and the others
			// out, over 0.3 seconds by default.
			return Play(animation);
		}

		public void Stop()
		{
			foreach (AnimationState state in States)
			{
				state.playing = false;
				state.time = 0f;
			}
		}

		public void Stop(string name)
		{
			AnimationState state = GetState(name);
			if (state != null)
			{
				state.playing = false;
				state.time = 0f;
			}
		}

		public void Rewind()
		{
			foreach (AnimationState state in States)
			{
				state.time = 0f;
			}
		}

		/// <summary>Applies the playing states at their current time.</summary>
		public void Sample()
		{
			foreach (AnimationState state in States)
			{
				if (state.playing)
				{
					state.clip.SampleAt(gameObject, state.time);
				}
			}
		}

		public IEnumerator GetEnumerator()
		{
			return States.ToArray().GetEnumerator();
		}

		internal void Tick(float deltaTime)
		{
			foreach (AnimationState state in States.ToArray())
			{
				if (state.playing)
				{
					state.Advance(deltaTime);
				}
			}
		}

		internal void OnEnableInternal()
		{
			if (m_PlayAutomatically && m_Animation != null)
			{
				Play();
			}
		}
	}
}
