using System;
using UnityEngine;

public class Button : MonoBehaviour
{
    public Action ButtonClicked { get; set; }
    public Action ButtonDown { get; set; }
    public Action ButtonUp { get; set; }

    public bool hasInteractivity { get; set; }
}
