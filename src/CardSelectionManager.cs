using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// Class to pick a random set of distinct card numbers
/// </summary>
public class CardSelectionManager : MonoBehaviour
{
	public int numCards;
	
	private int[] cards;
	
	private void Awake()
	{
		// Holds the numbers 1 to numCards; numCards 4 gives {1,2,3,4}.
		cards = new int[numCards];
		for(int i = 0; i < numCards; ++i)
		{
			cards[i] = (i + 1);
		}
	}
	
	public List<int> pickCards(int handSize)
	{
		// The hand size must not exceed the array length, or indexing throws.
		return RandomizeArray(cards, handSize);
	}
	
	// Knuth shuffle taken from stack overflow
	private List<int> RandomizeArray(int[] arr, int numElements)
	{
		// Partial Fisher-Yates shuffle: each step swaps a random remaining card into slot i, so
		// the picks have no repeats. The array stays shuffled between calls.
		List<int> ret = new List<int>(numElements);
		for (int i = 0; i < numElements; i++) {
		    // Random.Range with ints excludes the upper bound, so r stays within i to Length-1.
		    int r = Random.Range(i, arr.Length);
		    int tmp = arr[i]; 
			arr[i] = arr[r]; 
			arr[r] = tmp;
			ret.Add(arr[i]);
		}
		
		return ret;
	}
}
