/*
 * Holds an array of path nodes and a backing object, with no logic of its own.
 */
using UnityEngine;

public class CardPath : MonoBehaviour
{
	public CardPathNode[] Nodes;
	public GameObject ExpandableBacking;
}
