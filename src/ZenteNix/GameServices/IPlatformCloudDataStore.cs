namespace ZenteNix.GameServices
{
	/// <summary>
	/// Typed key/value data kept in a platform's cloud.
	/// </summary>
	public interface IPlatformCloudDataStore
	{
		string GetString(string key, string defaultValue);
		void SetString(string key, string value);
		int GetInt(string key, int defaultValue);
		void SetInt(string key, int value);
		float GetFloat(string key, float defaultValue);
		void SetFloat(string key, float value);
	}
}
