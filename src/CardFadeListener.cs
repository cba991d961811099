/*
 * Runs whatever handler CardFaded holds when OnCardFaded is called, and does nothing if none is
 * set.
 */
using UnityEngine;

public class CardFadeListener : MonoBehaviour
{
	public System.Action CardFaded { get; set; }

	public void OnCardFaded()
	{
		if (CardFaded != null)
		{
			CardFaded();
		}
	}
}
