// Stand-in for UnityEngine.GameObject: components, active state, messages and the Unity 4
// shortcut properties.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool isPrefab;
		private readonly Transform transformValue;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, true)
		{
		}

		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (Type type in components)
			{
				AddComponent(type);
			}
		}

		internal GameObject(string name, bool register)
		{
			this.name = name;
			tag = "Untagged";
			transformValue = new Transform();
			transformValue.gameObjectValue = this;
			components.Add(transformValue);
			Engine.Register(this);
		}

		public Transform transform { get { return transformValue; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any value is stored here; Unity accepts only layers 0 through 31.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is stored here; Unity rejects setting a tag that is not defined in its tag
		/// list.
		/// </summary>
		public string tag { get; set; }
		public bool activeSelf { get { return activeSelfValue; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transformValue; !ReferenceEquals(t, null); t = t.parentValue)
				{
					if (!t.gameObjectValue.activeSelfValue || t.gameObjectValue.destroyed)
					{
						return false;
					}
				}
				return true;
			}
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		/// <summary>
		/// Plain string comparison, so an undefined tag just gives false; Unity reports an error
		/// for a tag that is not defined.
		/// </summary>
		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		public void SetActive(bool value)
		{
			if (activeSelfValue == value)
			{
				return;
			}
			bool wasActive = activeInHierarchy;
			activeSelfValue = value;
			if (!wasActive && activeInHierarchy)
			{
				Engine.Activate(this);
			}
			else if (wasActive && !activeInHierarchy)
			{
				Engine.Deactivate(this);
			}
		}

		public Component AddComponent(Type componentType)
		{
			return AddComponentInternal(componentType, true);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponentInternal(Type componentType, bool wake)
		{
			foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (required.m_Type0 != null && GetComponent(required.m_Type0) == null)
				{
					AddComponentInternal(required.m_Type0, wake);
				}
			}
			Component component = (Component)Activator.CreateInstance(componentType, true);
			component.gameObjectValue = this;
			components.Add(component);
			Engine.Register(component);
			if (wake && activeInHierarchy)
			{
				Engine.Wake(component);
			}
			return component;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component component in components)
			{
				if (type.IsInstanceOfType(component) && component.IsAlive)
				{
					return component;
				}
			}
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component component in components)
			{
				if (component.GetType().Name == type && component.IsAlive)
				{
					return component;
				}
			}
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public T[] GetComponents<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (Component component in components)
			{
				if (component is T && component.IsAlive)
				{
					found.Add((T)component);
				}
			}
			return found.ToArray();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			T[] found = GetComponentsInChildren<T>(false);
			return found.Length > 0 ? found[0] : null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<T> found = new List<T>();
			CollectInChildren(this, includeInactive, found);
			return found.ToArray();
		}

		private static void CollectInChildren<T>(GameObject gameObject, bool includeInactive, List<T> found) where T : Component
		{
			if (!includeInactive && !gameObject.activeInHierarchy)
			{
				return;
			}
			found.AddRange(gameObject.GetComponents<T>());
			foreach (Transform child in gameObject.transform.children)
			{
				CollectInChildren(child.gameObject, includeInactive, found);
			}
		}

		public T GetComponentInParent<T>() where T : Component
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T found = t.gameObject.GetComponent<T>();
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = Messages.SendToObject(this, methodName, value);
			Messages.CheckReceiver(received, methodName, options);
		}

		public void SendMessageUpwards(string methodName)
		{
			SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessageUpwards(string methodName, object value)
		{
			SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessageUpwards(string methodName, SendMessageOptions options)
		{
			SendMessageUpwards(methodName, null, options);
		}

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				received |= Messages.SendToObject(t.gameObject, methodName, value);
			}
			Messages.CheckReceiver(received, methodName, options);
		}

		public void BroadcastMessage(string methodName)
		{
			BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, object parameter)
		{
			BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			BroadcastMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool received = Broadcast(this, methodName, parameter);
			Messages.CheckReceiver(received, methodName, options);
		}

		private static bool Broadcast(GameObject gameObject, string methodName, object parameter)
		{
			bool received = Messages.SendToObject(gameObject, methodName, parameter);
			foreach (Transform child in gameObject.transform.children.ToArray())
			{
				received |= Broadcast(child.gameObject, methodName, parameter);
			}
			return received;
		}

		/// <summary>
		/// Matches the whole name only, so a name with '/' is compared literally; Unity reads such
		/// a name as a path down the hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject gameObject in Engine.AllGameObjects())
			{
				if (gameObject.name == name && gameObject.activeInHierarchy)
				{
					return gameObject;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Calls script methods by name, as Unity's messages and engine callbacks do.
	/// </summary>
	internal static class Messages
	{
		private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> cache = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();

		public static MethodInfo[] Find(Type type, string name)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			MethodInfo[] methods;
			if (!cache.TryGetValue(key, out methods))
			{
				List<MethodInfo> found = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				{
					foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (method.Name == name && !method.IsGenericMethodDefinition && method.GetParameters().Length <= 1
							&& !found.Exists(m => m.GetBaseDefinition() == method.GetBaseDefinition()))
						{
							found.Add(method);
						}
					}
				}
				methods = found.ToArray();
				cache[key] = methods;
			}
			return methods;
		}

		/// <summary>
		/// Picks the method that takes the value (or the parameterless one) and calls it; a method
		/// that returns IEnumerator is started as a coroutine on the receiving behaviour.
		/// </summary>
		public static bool Invoke(object target, string name, object value, bool hasValue)
		{
			MethodInfo chosen = null;
			object[] arguments = null;
			foreach (MethodInfo method in Find(target.GetType(), name))
			{
				ParameterInfo[] parameters = method.GetParameters();
				if (parameters.Length == 1 && hasValue)
				{
					object converted;
					if (TryConvert(value, parameters[0].ParameterType, out converted))
					{
						chosen = method;
						arguments = new object[] { converted };
						break;
					}
				}
				else if (parameters.Length == 0 && chosen == null)
				{
					chosen = method;
					arguments = new object[0];
				}
			}
			if (chosen == null)
			{
				return false;
			}
			try
			{
				object result = chosen.Invoke(target, arguments);
				MonoBehaviour behaviour = target as MonoBehaviour;
				if (result is System.Collections.IEnumerator && behaviour != null)
				{
					behaviour.StartCoroutine((System.Collections.IEnumerator)result);
				}
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			return true;
		}

		internal static bool TryConvert(object value, Type parameterType, out object converted)
		{
			converted = value;
			if (value == null)
			{
				converted = parameterType.IsValueType ? Activator.CreateInstance(parameterType) : null;
				return !parameterType.IsValueType;
			}
			if (parameterType.IsInstanceOfType(value))
			{
				return true;
			}
			if (value is IConvertible && parameterType.IsPrimitive && value.GetType().IsPrimitive)
			{
				try
				{
					converted = Convert.ChangeType(value, parameterType);
					return true;
				}
				catch (InvalidCastException)
				{
				}
			}
			return false;
		}

		public static bool SendToObject(GameObject gameObject, string methodName, object value)
		{
			if (!gameObject.activeInHierarchy)
			{
				return false;
			}
			bool received = false;
			foreach (Component component in gameObject.components.ToArray())
			{
				if (component is MonoBehaviour && component.IsAlive)
				{
					received |= Invoke(component, methodName, value, true);
				}
			}
			return received;
		}

		public static void CheckReceiver(bool received, string methodName, SendMessageOptions options)
		{
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}
	}
}
