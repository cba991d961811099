// Stand-in for Unity's Application, Time, Debug, Input, SystemInfo, PlayerPrefs, Resources and WWW:
// the device facts are settings of the host, time is simulated, the log goes to standard output,
// PlayerPrefs are kept in one file under persistentDataPath and WWW fetches nothing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public sealed class Application
	{
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return Engine.IsEditor; } }
		public static RuntimePlatform platform { get { return Engine.Platform; } }
		public static string persistentDataPath { get { return Engine.PersistentDataPath; } }
		public static NetworkReachability internetReachability { get { return Engine.InternetReachability; } }
		public static string version { get { return Engine.BundleVersion; } }

		/// <summary>Runs the scene builder registered under the name at the end of this frame.</summary>
		public static void LoadLevelAdditive(string name)
		{
			Engine.LoadSceneAtEndOfFrame(name);
		}

		public static void OpenURL(string url)
		{
			// This only logs, whereas Unity opens the address in the system's browser.
			Debug.Log("OpenURL: " + url);
		}

		public static void Quit()
		{
			Engine.Quit();
		}
	}

	public sealed class Time
	{
		internal static float timeValue;
		internal static float deltaTimeValue;
		internal static int frameCountValue;
		private static float fixedDelta = 0.02f;

		public static float time { get { return timeValue; } }
		public static float deltaTime { get { return deltaTimeValue; } }
		public static int frameCount { get { return frameCountValue; } }
		/// <summary>
		/// Both return simulated game time here. In Unity, realtimeSinceStartup is wall-clock time
		/// that ignores time scale and pauses, and timeSinceLevelLoad restarts from zero when a
		/// level loads.
		/// </summary>
		public static float realtimeSinceStartup { get { return timeValue; } }
		public static float timeSinceLevelLoad { get { return timeValue; } }

		public static float fixedDeltaTime
		{
			get { return fixedDelta; }
			set { fixedDelta = value; }
		}
	}

	public sealed class Debug
	{
		public static bool isDebugBuild { get { return Engine.IsDebugBuild; } }

		public static void Log(object message)
		{
			Engine.WriteLog(string.Empty, message);
		}

		public static void Log(object message, Object context)
		{
			Log(message);
		}

		public static void LogWarning(object message)
		{
			Engine.WriteLog("Warning: ", message);
		}

		public static void LogWarning(object message, Object context)
		{
			LogWarning(message);
		}

		public static void LogError(object message)
		{
			Engine.WriteLog("Error: ", message);
		}

		public static void LogError(object message, Object context)
		{
			LogError(message);
		}

		public static void LogException(Exception exception)
		{
			Engine.Exceptions.Add(exception);
			Engine.WriteLog("Exception: ", exception.GetType().Name + ": " + exception.Message);
		}
	}

	public sealed class Input
	{
		public static Vector3 mousePosition { get { return Engine.PointerPosition; } }

		public static bool GetMouseButton(int button)
		{
			// Only button 0 can read as held here; Unity also reports the right and middle
			// buttons.
			return button == 0 && Engine.PointerHeld;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && Engine.PointerPressedThisFrame;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && Engine.PointerReleasedThisFrame;
		}
	}

	public sealed class SystemInfo
	{
		public static string operatingSystem { get { return Engine.OperatingSystem; } }
		public static string deviceModel { get { return Engine.DeviceModel; } }
		public static string deviceUniqueIdentifier { get { return Engine.DeviceUniqueIdentifier; } }
		public static string deviceName { get { return Environment.MachineName; } }
	}

	public sealed class PlayerPrefs
	{
		private const string FileName = "PlayerPrefs.json";
		private static Dictionary<string, object> values;
		private static string loadedFrom;

		private static Dictionary<string, object> Values
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, FileName);
				if (values == null || loadedFrom != path)
				{
					values = new Dictionary<string, object>();
					loadedFrom = path;
					if (File.Exists(path))
					{
						// Each value is kept as text behind its kind, so a float of 1 stays a float.
						foreach (KeyValuePair<string, string> entry in JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)))
						{
							string text = entry.Value.Substring(2);
							switch (entry.Value[0])
							{
								case 'i': values[entry.Key] = int.Parse(text, CultureInfo.InvariantCulture); break;
								case 'f': values[entry.Key] = float.Parse(text, CultureInfo.InvariantCulture); break;
								default: values[entry.Key] = text; break;
							}
						}
					}
				}
				return values;
			}
		}

		/// <summary>Forgets what was read, so the next use reads the file again (a restart of the program).</summary>
		internal static void Reload()
		{
			values = null;
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
			Save();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
		}

		public static float GetFloat(string key)
		{
			return GetFloat(key, 0f);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is float ? (float)value : defaultValue;
		}

		public static string GetString(string key)
		{
			return GetString(key, string.Empty);
		}

		public static string GetString(string key, string defaultValue)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			// Each set or delete here writes the whole file at once, whereas Unity keeps changes
			// in memory until Save or quit.
			Values[key] = value;
			Save();
		}

		public static void SetFloat(string key, float value)
		{
			Values[key] = value;
			Save();
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
			Save();
		}

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			Dictionary<string, string> kept = new Dictionary<string, string>();
			foreach (KeyValuePair<string, object> entry in Values)
			{
				string kind = entry.Value is int ? "i:" : entry.Value is float ? "f:" : "s:";
				kept[entry.Key] = kind + Convert.ToString(entry.Value, CultureInfo.InvariantCulture);
			}
			File.WriteAllText(Path.Combine(Application.persistentDataPath, FileName), JsonSerializer.Serialize(kept));
		}
	}

	public sealed class Resources
	{
		public static Object Load(string path)
		{
			return Engine.LoadResource(path);
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object found = Engine.LoadResource(path);
			return systemTypeInstance.IsInstanceOfType(found) ? found : null;
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		/// <summary>
		/// This does nothing here, whereas Unity unloads assets that nothing references and returns
		/// an AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets()
		{
		}
	}

	/// <summary>Nothing is fetched headless: the download is done by the next frame and its texture is blank.</summary>
	public sealed class WWW
	{
		public WWW(string url)
		{
		}

		public Texture2D texture
		{
			get { return new Texture2D(8, 8); }
		}
	}
}
