/*
 * Checks MD5Wrapper.Md5Sum against known lowercase hex digests, including non-ASCII input hashed
 * as UTF-8, and checks pickCards on a freshly instantiated CardSelectionManager prefab.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BuildTests : EngineTest
{
	[Fact]
	public void Md5SumGivesLowerCaseHexOfUtf8()
	{
		Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", MD5Wrapper.Md5Sum(string.Empty));
		Assert.Equal("9e107d9d372bb6826bd81d3542a419d6", MD5Wrapper.Md5Sum("The quick brown fox jumps over the lazy dog"));
		Assert.Equal("ed0c22cc110ede12327851863c078138", MD5Wrapper.Md5Sum("héllo wörld"));
	}

	[Fact]
	public void PickCardsGivesDistinctNumbersOnceAwake()
	{
		GameObject prefab = Engine.Prefab(new GameObject("Cards"));
		prefab.AddComponent<CardSelectionManager>().numCards = 10;

		// The component is used only on the instantiated copy; picking 10 from numCards 10 must
		// give 1 to 10 in some order.
		GameObject cards = (GameObject)Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
		var hand = cards.GetComponent<CardSelectionManager>().pickCards(10);

		Assert.Equal(Enumerable.Range(1, 10), hand.OrderBy(n => n));
	}
}
