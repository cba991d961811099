/*
 * Reads and writes cloud values through DataMap, which must be set before any call. Each get
 * fetches the latest syncable value for the key and returns the default while it is unset. Ints
 * and floats are both kept as syncable numbers, so a key set with SetInt can also be read by
 * GetFloat.
 */
using System;


namespace ZenteNix.GameServices
{
	/// <summary>
	/// Cloud values kept in an Amazon Whispersync data map.
	/// </summary>
	public class AmazonCloudDataStore : IPlatformCloudDataStore
	{
		public AGSGameDataMap DataMap { get; set; }
		
		
		public AmazonCloudDataStore() {}
		
		
		#region IPlatformCloudDataStore implementation
		
		public string GetString(string key, string defaultValue) {
			AGSSyncableString value = DataMap.GetLatestString(key);
			return value.IsSet() ? value.GetValue() : defaultValue;
		}
		public void SetString(string key, string value) {
			DataMap.GetLatestString(key).Set(value);
		}
		public int GetInt(string key, int defaultValue) {
			AGSSyncableNumber value = DataMap.GetLatestNumber(key);
			return value.IsSet() ? value.AsInt() : defaultValue;
		}
		public void SetInt(string key, int value) {
			DataMap.GetLatestNumber(key).Set(value);
		}
		public float GetFloat(string key, float defaultValue) {
			AGSSyncableNumber value = DataMap.GetLatestNumber(key);
			return value.IsSet() ? value.AsFloat() : defaultValue;
		}
		public void SetFloat(string key, float value) {
			DataMap.GetLatestNumber(key).Set(value);
		}
		
		#endregion
	}
}
