using System;

using UnityEngine;


namespace ZenteNix.GameServices
{
	/// <summary>
	/// Maps the ids the game uses to a platform's own resource ids.
	/// </summary>
	public class GameServicesAliasStore : ScriptableObject
	{
		[Serializable]
		public class Entry
		{
			public string Name;
			public string ResourceId;
		}
		
		public Entry[] Entries;
		
		
		public string GetAlias(string name) {
			throw new NotImplementedException();
		}
	}
}
