// Stand-in only, not a Unity class: the engine's part that the start program and the tests play.
// It registers scenes and resources, steps frames in simulated time (lifecycle callbacks,
// coroutines, animation, physics, deferred loads and destroys), moves and presses the pointer,
// prints the active hierarchy, and holds the device settings that Unity would read from the device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace UnityEngine
{
	public static class Engine
	{
		private static readonly List<GameObject> gameObjects = new List<GameObject>();
		private static readonly List<Component> components = new List<Component>();
		private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		private static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		private static readonly List<string> pendingScenes = new List<string>();
		private static readonly List<Object> pendingDestroys = new List<Object>();
		private static readonly List<KeyValuePair<float, Object>> timedDestroys = new List<KeyValuePair<float, Object>>();
		private static float fixedTime;
		private static bool pointerDown;
		private static bool pointerWasDown;
		private static GameObject hoverObject;
		private static GameObject mouseDownObject;

		// Settings of the device and the build, which Unity would read from them.
		public static float FrameDeltaTime = 1f / 30f;
		public static int ScreenWidth = 640;
		public static int ScreenHeight = 960;
		public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;
		public static string DeviceModel = "PC";
		public static string OperatingSystem = RuntimeInformation.OSDescription;
		public static string DeviceUniqueIdentifier = "0000000000000000";
		public static string BundleVersion = "1.0";
		public static bool IsEditor;
		public static bool IsDebugBuild;
		public static NetworkReachability InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string PersistentDataPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
			?? Path.Combine(Directory.GetCurrentDirectory(), "persistent");

		/// <summary>Every line the game logged, and every exception Unity would have logged and gone on from.</summary>
		public static readonly List<string> Log = new List<string>();
		public static readonly List<Exception> Exceptions = new List<Exception>();
		public static bool EchoLog = true;

		public static bool QuitRequested { get; private set; }
		public static Vector3 PointerPosition { get; private set; }
		public static bool PointerHeld { get { return pointerDown; } }
		public static bool PointerPressedThisFrame { get; private set; }
		public static bool PointerReleasedThisFrame { get; private set; }

		/// <summary>Forgets every object, scene and resource and puts time and input back to their start; PlayerPrefs are read again from the file.</summary>
		public static void Reset()
		{
			UnloadAll();
			gameObjects.Clear();
			components.Clear();
			scenes.Clear();
			resources.Clear();
			pendingScenes.Clear();
			pendingDestroys.Clear();
			timedDestroys.Clear();
			Log.Clear();
			Exceptions.Clear();
			Time.timeValue = 0f;
			Time.deltaTimeValue = 0f;
			Time.frameCountValue = 0;
			fixedTime = 0f;
			pointerDown = pointerWasDown = false;
			PointerPressedThisFrame = PointerReleasedThisFrame = false;
			PointerPosition = Vector3.zero;
			hoverObject = mouseDownObject = null;
			QuitRequested = false;
			Social.Active = null;
			Random.seed = 0;
			PlayerPrefs.Reload();
		}

		public static void Seed(int seed)
		{
			Random.seed = seed;
		}

		public static void DefineLayer(string layerName, int layer)
		{
			LayerMask.Define(layerName, layer);
		}

		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
		}

		public static void RegisterResource(string path, Object asset)
		{
			resources[path] = asset;
		}

		/// <summary>Makes a GameObject built in code a prefab: left inactive, its copies start active.</summary>
		public static GameObject Prefab(GameObject gameObject)
		{
			gameObject.SetActive(false);
			gameObject.isPrefab = true;
			return gameObject;
		}

		public static void MovePointer(float x, float y)
		{
			PointerPosition = new Vector3(x, y, 0f);
		}

		public static void PressPointer()
		{
			pointerDown = true;
		}

		public static void ReleasePointer()
		{
			pointerDown = false;
		}

		public static void Step(int frames)
		{
			for (int i = 0; i < frames; i++)
			{
				Step();
			}
		}

		public static void RunFor(float seconds)
		{
			float end = Time.timeValue + seconds;
			while (Time.timeValue < end - FrameDeltaTime / 2f)
			{
				Step();
			}
		}

		/// <summary>Steps frames until the condition holds; false when it still doesn't after maxFrames.</summary>
		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition())
				{
					return true;
				}
				Step();
			}
			return condition();
		}

		/// <summary>One frame: fixed steps, input, Start, Update, coroutines, animation, LateUpdate, then the end of the frame.</summary>
		public static void Step()
		{
			Time.frameCountValue++;
			Time.timeValue += FrameDeltaTime;

			StartPending();
			// Unlike Unity, there is no cap like its maximum allowed timestep. Every fixed step
			// that the frame's time covers runs, however long FrameDeltaTime is set.
			while (fixedTime + Time.fixedDeltaTime <= Time.timeValue + 1E-05f)
			{
				fixedTime += Time.fixedDeltaTime;
				Time.deltaTimeValue = Time.fixedDeltaTime;
				ForEachBehaviour("FixedUpdate");
				foreach (Component component in Snapshot())
				{
					Rigidbody2D body = component as Rigidbody2D;
					if (body != null && body.IsAlive && body.gameObject.activeInHierarchy)
					{
						body.Step(Time.fixedDeltaTime);
					}
				}
				TickCoroutines(Coroutine.Phase.FixedUpdate);
			}
			Time.deltaTimeValue = FrameDeltaTime;

			ProcessPointer();
			StartPending();
			ForEachBehaviour("Update");
			TickCoroutines(Coroutine.Phase.Update);
			foreach (Component component in Snapshot())
			{
				Animation animation = component as Animation;
				if (animation != null && animation.IsAlive && animation.enabled && animation.gameObject.activeInHierarchy)
				{
					animation.Tick(Time.deltaTimeValue);
				}
			}
			ForEachBehaviour("LateUpdate");

			foreach (string scene in pendingScenes.ToArray())
			{
				pendingScenes.Remove(scene);
				scenes[scene]();
			}
			TickCoroutines(Coroutine.Phase.EndOfFrame);
			foreach (KeyValuePair<float, Object> timed in timedDestroys.ToArray())
			{
				if (Time.timeValue >= timed.Key)
				{
					timedDestroys.Remove(timed);
					pendingDestroys.Add(timed.Value);
				}
			}
			// Pending destroys run after the end-of-frame coroutines have resumed. Unity destroys
			// objects after the Update loop, before rendering, so a WaitForEndOfFrame there
			// already sees them gone.
			foreach (Object obj in pendingDestroys.ToArray())
			{
				DestroyNow(obj);
			}
			pendingDestroys.Clear();
		}

		/// <summary>Sends OnApplicationQuit to every active behaviour, unloads every object and saves PlayerPrefs, as quitting does.</summary>
		public static void Quit()
		{
			QuitRequested = true;
			foreach (Component component in Snapshot())
			{
				if (component is MonoBehaviour && component.IsAlive && component.gameObject.activeInHierarchy)
				{
					Callback(component, "OnApplicationQuit");
				}
			}
			UnloadAll();
			PlayerPrefs.Save();
		}

		/// <summary>Destroys every object as Unity does when it unloads, so OnDisable and OnDestroy undo what the objects hooked into static events.</summary>
		private static void UnloadAll()
		{
			foreach (GameObject gameObject in gameObjects.ToArray())
			{
				if (ReferenceEquals(gameObject.transform.parent, null))
				{
					DestroyNow(gameObject);
				}
			}
		}

		/// <summary>The active hierarchy, one object a line, indented under its parent, with each TextMesh text.</summary>
		public static string PrintHierarchy()
		{
			StringBuilder text = new StringBuilder();
			foreach (GameObject gameObject in gameObjects.ToArray())
			{
				if (gameObject.transform.parent == null && gameObject.activeInHierarchy)
				{
					Print(gameObject, 0, text);
				}
			}
			return text.ToString();
		}

		private static void Print(GameObject gameObject, int depth, StringBuilder text)
		{
			text.Append(' ', depth * 2).Append(gameObject.name);
			TextMesh textMesh = gameObject.GetComponent<TextMesh>();
			if (textMesh != null && !string.IsNullOrEmpty(textMesh.text))
			{
				text.Append(" \"").Append(textMesh.text.Replace("\n", "\\n")).Append('"');
			}
			text.AppendLine();
			foreach (Transform child in gameObject.transform.children)
			{
				if (child.gameObject.activeSelf)
				{
					Print(child.gameObject, depth + 1, text);
				}
			}
		}

		internal static void WriteLog(string prefix, object message)
		{
			string line = prefix + (message != null ? message.ToString() : "Null");
			Log.Add(line);
			if (EchoLog)
			{
				Console.WriteLine(line);
			}
		}

		internal static void Register(GameObject gameObject)
		{
			gameObjects.Add(gameObject);
		}

		internal static void Register(Component component)
		{
			components.Add(component);
		}

		internal static Component[] AllComponents()
		{
			return components.ToArray();
		}

		internal static GameObject[] AllGameObjects()
		{
			return gameObjects.ToArray();
		}

		internal static Object LoadResource(string path)
		{
			Object found;
			return resources.TryGetValue(path, out found) && found != null ? found : null;
		}

		internal static void LoadSceneAtEndOfFrame(string name)
		{
			if (!scenes.ContainsKey(name))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			pendingScenes.Add(name);
		}

		internal static void Callback(Component component, string name)
		{
			Messages.Invoke(component, name, null, false);
		}

		/// <summary>Awake once, then OnEnable when enabled, as a component on an active object gets them.</summary>
		internal static void Wake(Component component)
		{
			if (!component.IsAlive || !component.gameObject.activeInHierarchy)
			{
				return;
			}
			if (!component.awakened)
			{
				component.awakened = true;
				Callback(component, "Awake");
			}
			Behaviour behaviour = component as Behaviour;
			if (behaviour != null && behaviour.IsAlive && behaviour.enabled && !behaviour.onEnableCalled && behaviour.gameObject.activeInHierarchy)
			{
				behaviour.onEnableCalled = true;
				Callback(behaviour, "OnEnable");
				Animation animation = behaviour as Animation;
				if (animation != null)
				{
					animation.OnEnableInternal();
				}
			}
		}

		internal static void Disable(Behaviour behaviour)
		{
			if (behaviour.onEnableCalled)
			{
				behaviour.onEnableCalled = false;
				Callback(behaviour, "OnDisable");
			}
		}

		/// <summary>The object has become active in the hierarchy: wake it and its active children.</summary>
		internal static void Activate(GameObject gameObject)
		{
			if (!gameObject.activeInHierarchy)
			{
				return;
			}
			foreach (Component component in gameObject.components.ToArray())
			{
				Wake(component);
			}
			foreach (Transform child in gameObject.transform.children.ToArray())
			{
				Activate(child.gameObject);
			}
		}

		/// <summary>The object has become inactive in the hierarchy: OnDisable and stop coroutines under it.</summary>
		internal static void Deactivate(GameObject gameObject)
		{
			foreach (Component component in gameObject.components.ToArray())
			{
				MonoBehaviour behaviour = component as MonoBehaviour;
				if (behaviour != null)
				{
					behaviour.StopAllCoroutines();
				}
				if (component is Behaviour)
				{
					Disable((Behaviour)component);
				}
			}
			foreach (Transform child in gameObject.transform.children.ToArray())
			{
				Deactivate(child.gameObject);
			}
		}

		internal static void DestroyAtEndOfFrame(Object obj)
		{
			if (!ReferenceEquals(obj, null))
			{
				pendingDestroys.Add(obj);
			}
		}

		internal static void DestroyAfter(Object obj, float seconds)
		{
			if (!ReferenceEquals(obj, null))
			{
				timedDestroys.Add(new KeyValuePair<float, Object>(Time.timeValue + seconds, obj));
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed)
			{
				return;
			}
			GameObject gameObject = obj as GameObject;
			Component component = obj as Component;
			if (gameObject != null)
			{
				Deactivate(gameObject);
				DestroyHierarchy(gameObject);
				gameObject.transform.SetParentInternal(null);
			}
			else if (component != null)
			{
				// Unity refuses to destroy a Transform and logs an error; here it destroys the
				// whole GameObject instead.
				if (component is Transform)
				{
					DestroyNow(component.gameObject);
					return;
				}
				DestroyComponent(component);
				component.gameObject.components.Remove(component);
			}
			else
			{
				obj.destroyed = true;
			}
		}

		private static void DestroyHierarchy(GameObject gameObject)
		{
			foreach (Transform child in gameObject.transform.children.ToArray())
			{
				DestroyHierarchy(child.gameObject);
			}
			// Every OnDestroy runs while the object's other components are still there, as in Unity.
			Component[] all = gameObject.components.ToArray();
			foreach (Component component in all)
			{
				EndComponent(component);
			}
			foreach (Component component in all)
			{
				component.destroyed = true;
				components.Remove(component);
			}
			gameObject.destroyed = true;
			gameObjects.Remove(gameObject);
		}

		private static void DestroyComponent(Component component)
		{
			EndComponent(component);
			component.destroyed = true;
			components.Remove(component);
		}

		private static void EndComponent(Component component)
		{
			if (component.destroyed)
			{
				return;
			}
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour != null)
			{
				behaviour.StopAllCoroutines();
			}
			if (component is Behaviour)
			{
				Disable((Behaviour)component);
			}
			if (component.awakened)
			{
				Callback(component, "OnDestroy");
			}
		}

		private static Component[] Snapshot()
		{
			return components.ToArray();
		}

		private static bool Runs(MonoBehaviour behaviour)
		{
			return behaviour.IsAlive && behaviour.awakened && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
		}

		private static void StartPending()
		{
			foreach (Component component in Snapshot())
			{
				MonoBehaviour behaviour = component as MonoBehaviour;
				if (behaviour != null && !behaviour.started && Runs(behaviour))
				{
					behaviour.started = true;
					Callback(behaviour, "Start");
				}
			}
		}

		private static void ForEachBehaviour(string callback)
		{
			foreach (Component component in Snapshot())
			{
				MonoBehaviour behaviour = component as MonoBehaviour;
				if (behaviour != null && Runs(behaviour))
				{
					if (!behaviour.started)
					{
						behaviour.started = true;
						Callback(behaviour, "Start");
						if (!Runs(behaviour))
						{
							continue;
						}
					}
					Callback(behaviour, callback);
				}
			}
		}

		private static void TickCoroutines(Coroutine.Phase phase)
		{
			foreach (Component component in Snapshot())
			{
				MonoBehaviour behaviour = component as MonoBehaviour;
				if (behaviour != null && behaviour.coroutines.Count > 0)
				{
					foreach (Coroutine coroutine in behaviour.coroutines.ToArray())
					{
						coroutine.Tick(phase);
					}
				}
			}
		}

		/// <summary>Sends the mouse messages to the object whose collider lies under the pointer, as Unity does each frame.</summary>
		private static void ProcessPointer()
		{
			PointerPressedThisFrame = pointerDown && !pointerWasDown;
			PointerReleasedThisFrame = !pointerDown && pointerWasDown;
			pointerWasDown = pointerDown;

			GameObject hit = null;
			Camera camera = Camera.main;
			if (camera != null)
			{
				Vector3 world = camera.ScreenToWorldPoint(PointerPosition);
				float nearest = float.MaxValue;
				foreach (Component component in Snapshot())
				{
					Collider2D collider = component as Collider2D;
					// Only 2D colliders are tested, by whether they contain the pointer's world
					// point. The one with the smallest z wins, and on a tie the one registered
					// later wins. Unity picks the object by a raycast from the camera and also
					// tests 3D colliders.
					if (collider != null && collider.IsAlive && collider.enabled && collider.gameObject.activeInHierarchy
						&& collider.Contains(world) && collider.transform.position.z <= nearest)
					{
						nearest = collider.transform.position.z;
						hit = collider.gameObject;
					}
				}
			}

			if (hit != hoverObject)
			{
				if (hoverObject != null)
				{
					hoverObject.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
				}
				hoverObject = hit;
				if (hit != null)
				{
					hit.SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
				}
			}
			if (hit != null)
			{
				hit.SendMessage("OnMouseOver", SendMessageOptions.DontRequireReceiver);
			}
			if (PointerPressedThisFrame && hit != null)
			{
				mouseDownObject = hit;
				hit.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
			}
			else if (pointerDown && mouseDownObject != null)
			{
				mouseDownObject.SendMessage("OnMouseDrag", SendMessageOptions.DontRequireReceiver);
			}
			if (PointerReleasedThisFrame && mouseDownObject != null)
			{
				GameObject pressed = mouseDownObject;
				mouseDownObject = null;
				pressed.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
				if (pressed == hit)
				{
					pressed.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}
