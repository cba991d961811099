using UnityEngine;

/// <summary>
/// Touch area whose drags move a SwipeList.
/// </summary>
public class SwipeListBox : MonoBehaviour
{
    public SwipeList SwipeList { get; set; }
}
