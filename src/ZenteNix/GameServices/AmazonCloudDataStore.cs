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
			throw new NotImplementedException();
		}
		public void SetString(string key, string value) {
			throw new NotImplementedException();
		}
		public int GetInt(string key, int defaultValue) {
			throw new NotImplementedException();
		}
		public void SetInt(string key, int value) {
			throw new NotImplementedException();
		}
		public float GetFloat(string key, float defaultValue) {
			throw new NotImplementedException();
		}
		public void SetFloat(string key, float value) {
			throw new NotImplementedException();
		}
		
		#endregion
	}
}
