using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Grants purchased goods and reports them.
/// </summary>
public class GoodsGranter : MonoBehaviour
{
    public Action<List<GrantedGood>> GoodsGranted { get; set; }
}
