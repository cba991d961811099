// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: the shortcut properties,
// messages, the enabled switch and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject gameObjectValue;
		internal bool awakened;

		public GameObject gameObject { get { return gameObjectValue; } }
		public Transform transform { get { return gameObjectValue.transform; } }

		public override string name
		{
			get { return gameObjectValue.name; }
			set { gameObjectValue.name = value; }
		}

		public string tag
		{
			get { return gameObjectValue.tag; }
			set { gameObjectValue.tag = value; }
		}

		internal override bool IsAlive
		{
			get { return !destroyed && gameObjectValue != null && !gameObjectValue.destroyed; }
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public bool CompareTag(string tag)
		{
			return gameObjectValue.CompareTag(tag);
		}

		public Component GetComponent(Type type)
		{
			return gameObjectValue.GetComponent(type);
		}

		public T GetComponent<T>() where T : Component
		{
			return gameObjectValue.GetComponent<T>();
		}

		public T[] GetComponents<T>() where T : Component
		{
			return gameObjectValue.GetComponents<T>();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return gameObjectValue.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return gameObjectValue.GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			return gameObjectValue.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>() where T : Component
		{
			return gameObjectValue.GetComponentInParent<T>();
		}

		public void SendMessage(string methodName)
		{
			gameObjectValue.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value)
		{
			gameObjectValue.SendMessage(methodName, value);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			gameObjectValue.SendMessage(methodName, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			gameObjectValue.SendMessage(methodName, value, options);
		}

		public void SendMessageUpwards(string methodName)
		{
			gameObjectValue.SendMessageUpwards(methodName);
		}

		public void SendMessageUpwards(string methodName, object value)
		{
			gameObjectValue.SendMessageUpwards(methodName, value);
		}

		public void SendMessageUpwards(string methodName, SendMessageOptions options)
		{
			gameObjectValue.SendMessageUpwards(methodName, options);
		}

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			gameObjectValue.SendMessageUpwards(methodName, value, options);
		}

		public void BroadcastMessage(string methodName)
		{
			gameObjectValue.BroadcastMessage(methodName);
		}

		public void BroadcastMessage(string methodName, object parameter)
		{
			gameObjectValue.BroadcastMessage(methodName, parameter);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			gameObjectValue.BroadcastMessage(methodName, options);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			gameObjectValue.BroadcastMessage(methodName, parameter, options);
		}
	}

	public class Behaviour : Component
	{
		[SerializeField]
		private bool m_Enabled = true;
		internal bool onEnableCalled;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
				{
					return;
				}
				m_Enabled = value;
				if (value)
				{
					Engine.Wake(this);
				}
				else
				{
					Engine.Disable(this);
				}
			}
		}

		public bool isActiveAndEnabled
		{
			get { return m_Enabled && gameObjectValue.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		public static void print(object message)
		{
			Debug.Log(message);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return StartCoroutine(routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			foreach (System.Reflection.MethodInfo method in Messages.Find(GetType(), methodName))
			{
				System.Reflection.ParameterInfo[] parameters = method.GetParameters();
				object converted = null;
				if (typeof(IEnumerator).IsAssignableFrom(method.ReturnType)
					&& (parameters.Length == 0 || Messages.TryConvert(value, parameters[0].ParameterType, out converted)))
				{
					IEnumerator routine = (IEnumerator)method.Invoke(this, parameters.Length == 0 ? new object[0] : new object[] { converted });
					return StartCoroutine(routine, methodName);
				}
			}
			Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			return null;
		}

		private Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			if (!gameObjectValue.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine(this, routine, methodName);
			coroutines.Add(coroutine);
			coroutine.MoveNext();
			return coroutine;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine coroutine in coroutines.ToArray())
			{
				if (coroutine.methodName == methodName)
				{
					coroutine.Stop();
				}
			}
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine coroutine in coroutines.ToArray())
			{
				if (coroutine.Wraps(routine))
				{
					coroutine.Stop();
				}
			}
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine coroutine in coroutines.ToArray())
			{
				coroutine.Stop();
			}
		}

		/// <summary>
		/// The delayed call runs as a coroutine on this behaviour, so StopCoroutine with the
		/// routine, and StopAllCoroutines, cancel it; in Unity, Invoke is kept apart from
		/// coroutines and only CancelInvoke cancels it.
		/// </summary>
		public void Invoke(string methodName, float time)
		{
			StartCoroutine(InvokeLater(methodName, time));
		}

		private IEnumerator InvokeLater(string methodName, float time)
		{
			yield return new WaitForSeconds(time);
			Messages.Invoke(this, methodName, null, false);
		}
	}
}
