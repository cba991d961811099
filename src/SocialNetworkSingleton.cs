/*
 * Holds the first enabled instance as a static handle, cleared only when that instance is
 * disabled; Get fetches a component from it.
 */
using UnityEngine;

public class SocialNetworkSingleton : MonoBehaviour
{
	private static SocialNetworkSingleton _instance;
	
	public static SocialNetworkSingleton Instance
	{
		get { return _instance; }
	}
	
	public static T Get<T>() where T : MonoBehaviour
	{
		return _instance.GetComponent<T>();
	}
	
	void OnEnable()
	{
		if(_instance == null)
		{
			_instance = this;
		}
	}
	
	void OnDisable()
	{
		if(_instance == this)
		{
			_instance = null;
		}
	}
}
