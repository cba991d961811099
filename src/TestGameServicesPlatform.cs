/*
 * Implements the game services platform interface inside a Unity scene, but only logs. When Unity
 * wakes the component, it hands itself to GameServices.Instance as the Platform. Initialize sets
 * Ready to true and raises Initialized, reporting success unless InitializationError has been set.
 * Leaderboard and achievement calls write to the Unity log and do nothing else. Cloud data lives
 * in an in-memory store that lasts only as long as this object, and SimulateCloudDataChanged
 * raises CloudDataChanged on demand.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SocialPlatforms;


public class TestGameServicesPlatform  : MonoBehaviour, ZenteNix.GameServices.IGameServicesPlatform
{
	/// <summary>
	/// Both events start with an empty delegate, so they can be raised without a null check even
	/// when nothing is subscribed.
	/// </summary>
	public event EventHandler Initialized = delegate {};
	public event EventHandler CloudDataChanged = delegate {};

	
	public TestGameServicesPlatform() {}
	
	
	#region IGameServicesPlatform implementation
	
	public string InitializationError {
		get;
		set;
	}
	
	public bool Ready {
		get;
		set;
	}
	
	private TestCloudDataStore cloudDataStore = new TestCloudDataStore();
	
	public ZenteNix.GameServices.IPlatformCloudDataStore CloudDataStore {
		get { return cloudDataStore; }
	}
	
	public void Initialize() {
		Debug.Log ("Initializing game services platform");
		// A non-empty InitializationError makes the arguments report failure and carry that text.
		// Ready still becomes true in both cases.
		EventArgs args = string.IsNullOrEmpty(InitializationError) ?
			new ZenteNix.GameServices.GameServicesInitializedEventArgs() { Succeeded = true }
			: new ZenteNix.GameServices.GameServicesInitializedEventArgs() { Succeeded = false, Error = InitializationError };
		Ready = true;
		Initialized(this, args);
	}
	
	public void ShowLeaderboards() {
		Debug.Log ("Showing all leaderboards");
	}
	public void ShowLeaderboard(string leaderboardId) {
		Debug.Log ("Showing leaderboard with ID [" + leaderboardId + "]");
	}
	public void ReportScore(string leaderboardId, long score) {
		Debug.Log ("Reporting score [" + score + "] to leaderboard with ID [" + leaderboardId + "]");
	}
	public void ReportTime(string leaderboardId, long milliseconds) {
		Debug.Log ("Reporting time [" + milliseconds + "ms] to leaderboard with ID [" + leaderboardId + "]");
	}
	public void ShowAchievements() {
		Debug.Log ("Showing achievements");
	}
	public void ReportAchievement(string achievementId, int numCompleted, int numRequired) {
		Debug.Log ("Reporting achievement [" + achievementId + "], progress: " + numCompleted + "/" + numRequired);
	}
	#endregion
	
	public void SimulateCloudDataChanged() {
		CloudDataChanged(this, EventArgs.Empty);
	}
	
	void Awake () {
		// Runs when Unity wakes this component and assigns this object as the shared GameServices
		// platform.
		ZenteNix.GameServices.GameServices.Instance.Platform = this;
	}
	
	
	/// <summary>
	/// Keeps each value type in its own dictionary, so one key can hold a string, an int and a
	/// float at the same time. A missing key returns the caller's default.
	/// </summary>
	private class TestCloudDataStore : ZenteNix.GameServices.IPlatformCloudDataStore
	{
		public Dictionary<string, string> strings = new Dictionary<string, string>();
		public Dictionary<string, int> ints = new Dictionary<string, int>();
		public Dictionary<string, float> floats = new Dictionary<string, float>();
		
		public string GetString(string key, string defaultValue) {
			return strings.ContainsKey(key) ? strings[key] : defaultValue;
		}
		public void SetString(string key, string value) {
			Debug.Log("Setting cloud string " + key + " to " + value);
			// Assigning through the indexer adds a new key or overwrites an existing one, so
			// setting a key twice keeps only the last value.
			strings[key] = value;
		}
		public int GetInt(string key, int defaultValue) {
			return ints.ContainsKey(key) ? ints[key] : defaultValue;
		}
		public void SetInt(string key, int value) {
			Debug.Log("Setting cloud int " + key + " to " + value);
			ints[key] = value;
		}
		public float GetFloat(string key, float defaultValue) {
			return floats.ContainsKey(key) ? floats[key] : defaultValue;
		}
		public void SetFloat(string key, float value) {
			Debug.Log("Setting cloud float " + key + " to " + value);
			floats[key] = value;
		}
	}
	
}
