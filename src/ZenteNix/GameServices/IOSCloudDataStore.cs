/*
 * Keeps cloud data as a dictionary saved as a single JSON string under STORAGE_KEY in iCloud
 * through iCloudManager. Initialize attaches the handlers and then starts iCloud. A successful
 * start requests the key, and each change notification requests it again. Each value received
 * replaces the dictionary when it parses as a JSON object. Initialized fires once, either after a
 * failed start or after the first received value, while CloudDataChanged fires on every value
 * received. Setters write the whole dictionary back whenever a value changes.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using AmplitudeNS.MiniJSON;


namespace ZenteNix.GameServices
{

	public class IOSCloudDataStore : IPlatformCloudDataStore
	{
		public event EventHandler Initialized = delegate {};
		public event EventHandler CloudDataChanged = delegate {};
		
		
		private const string STORAGE_KEY = "player";
		
		private Dictionary<string, object> localDataStore = new Dictionary<string, object>();
		private bool isInitialized = false;
		
		
		public IOSCloudDataStore() {}
		
		public void Initialize() {
			// The handlers are attached before init, so callbacks raised during init are not lost.
			iCloudManager.instance.OnCloundInitAction += OnICloudInitialized;
			iCloudManager.instance.OnCloundDataChangedAction += OnICloudDataChanged;
			iCloudManager.instance.OnCloudDataReceivedAction += OnReceivedICloudData;
			iCloudManager.instance.init();
		}
		
		#region IPlatformCloudDataStore implementation
		
		public string GetString(string key, string defaultValue) {
			return localDataStore.ContainsKey(key) ? localDataStore[key] as string : defaultValue;
		}
		
		public void SetString(string key, string value) {
			if (!localDataStore.ContainsKey(key) || (localDataStore[key] as string) != value) {
				localDataStore[key] = value;
				Save();
			}
		}
		
		public int GetInt(string key, int defaultValue) {
			return localDataStore.ContainsKey(key) ? Convert.ToInt32(localDataStore[key]) : defaultValue;
		}
		
		public void SetInt(string key, int value) {
			if (!localDataStore.ContainsKey(key) || Convert.ToInt32(localDataStore[key]) != value) {
				localDataStore[key] = value;
				Save();
			}
		}
		
		public float GetFloat(string key, float defaultValue) {
			return localDataStore.ContainsKey(key) ? Convert.ToSingle(localDataStore[key]) : defaultValue;
		}
		
		public void SetFloat(string key, float value) {
			if (!localDataStore.ContainsKey(key) || Convert.ToSingle(localDataStore[key]) != value) {
				localDataStore[key] = value;
				Save();
			}
		}
		#endregion
		
		private void OnICloudInitialized(ISN_Result result) {
			if (result.IsSucceeded) RequestPlayer();
			else {
				// A failed start still raises Initialized, and the store keeps whatever is in
				// memory.
				isInitialized = true;
				Initialized(this, EventArgs.Empty);
			}
		}
		
		private void RequestPlayer() {
			iCloudManager.instance.requestDataForKey(STORAGE_KEY);
		}
		
		private void OnReceivedICloudData(iCloudData data) {
			Dictionary<string, object> received = Json.Deserialize(data.stringValue) as Dictionary<string, object>;
			// A value that is not a JSON object leaves the current dictionary in place.
			if (received != null) {
				localDataStore = received;
			}
			// The flag makes the first received value raise Initialized, and later values skip it.
			if (!isInitialized) {
				isInitialized = true;
				Initialized(this, EventArgs.Empty);
			}
			CloudDataChanged(this, EventArgs.Empty);
		}
		
		private void OnICloudDataChanged() {
			RequestPlayer();
		}
		
		private void Save() {
			// Every save writes the whole dictionary as one string under the same key.
			iCloudManager.instance.setString(STORAGE_KEY, Json.Serialize(localDataStore));
		}
		
	}
	
}
