/*
 * Adds nothing to CardSelectorPanel, so it keeps the base collider toggling on activation.
 */
using UnityEngine;

public class FreeCoinsPanelController : CardSelectorPanel
{
}
