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
		
		
		/// <summary>
		/// A name with no entry is already the platform's id and comes back as it is.
		/// </summary>
		public string GetAlias(string name) {
			foreach (Entry entry in Entries) {
				if (entry.Name == name) return entry.ResourceId;
			}
			return name;
		}
	}
}
