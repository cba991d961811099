/*
 * Event data for game services startup: a success flag and an error text.
 */
using System;


namespace ZenteNix.GameServices
{
	public class GameServicesInitializedEventArgs : EventArgs
	{
		public bool Succeeded { get; set; }
		public string Error { get; set; }
	}
}
