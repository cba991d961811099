/*
 * Passes spin-count changes to every remaining-spins display. Displays that are active in the
 * hierarchy get an animated count, and the rest have the value set directly, since coroutines
 * cannot run on inactive objects.
 */
using UnityEngine;
using System;
using System.Collections;

public class SpinManager : MonoBehaviour
{
    [SerializeField]
    private RemainingSpinNumberDisplay[] spinDisplays;

    [SerializeField]
    private int startingSpins;

    public int StartingSpins { get { return startingSpins; } }
    public RemainingSpinNumberDisplay[] SpinDisplays { get { return spinDisplays; } }

    /// <summary>
    /// This property is write-only, and the value goes to every display, active or not.
    /// </summary>
    public bool PulseEnabled
    {
        set
        {
            Array.ForEach(SpinDisplays, (RemainingSpinNumberDisplay display) => { display.PulseEnabled = value; });
        }
    }

    public void Reset(int numSpins)
    {
        Array.ForEach(SpinDisplays, (RemainingSpinNumberDisplay display) => { display.SetValue(numSpins); });
    }

    public void SetAsInactive()
    {
        Array.ForEach(SpinDisplays, (RemainingSpinNumberDisplay display) => { display.SetAsInactive(); });
    }

    /// <summary>
    /// Shows the count left after this spin: with adjustedSpins 5, each display moves to 4.
    /// Stopping the display's coroutines first keeps an earlier count animation from running
    /// against the new one.
    /// </summary>
    public void Spin(int adjustedSpins)
    {
        // Only those instances of the displays that are actively in scene should animate the changes.
        foreach (RemainingSpinNumberDisplay display in SpinDisplays)
        {
            if (display.gameObject.activeInHierarchy)
            {
                display.StopAllCoroutines();
                display.StartCoroutine(display.DecrementTo(adjustedSpins - 1));
            }
            else
            {
                display.SetValue(adjustedSpins - 1);
            }
        }
    }

    /// <summary>
    /// Must be run as a coroutine. It waits for each active display to finish counting up from 0
    /// before it starts the next, so active displays animate one after another, while inactive ones
    /// jump straight to the value.
    /// </summary>
    public IEnumerator RevealSpins(int newAdjustedSpins)
    {
        foreach (RemainingSpinNumberDisplay display in SpinDisplays)
        {
            if (display.gameObject.activeInHierarchy)
            {
                display.StopAllCoroutines();
                display.SetValue(0);    // Force display to reset to 0.
                yield return display.StartCoroutine(display.IncrementTo(newAdjustedSpins));
            }
            else
            {
                display.SetValue(newAdjustedSpins);
            }
        }
    }

    /// <summary>
    /// Show and Hide skip inactive displays entirely, leaving them in whatever state they already
    /// had.
    /// </summary>
    public void Show(bool immediate)
    {
        foreach (RemainingSpinNumberDisplay display in SpinDisplays)
        {
            if (display.gameObject.activeInHierarchy)
            {
                display.Show(immediate);
            }
        }
    }

    public void Hide(bool immediate)
    {
        foreach (RemainingSpinNumberDisplay display in SpinDisplays)
        {
            if (display.gameObject.activeInHierarchy)
            {
                display.Hide(immediate);
            }
        }
    }
}
