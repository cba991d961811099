/*
 * Tracks a panel's active flag and index, and turns the object's colliders on or off through the
 * virtual OnActiveChanged.
 */
using UnityEngine;

public class CardSelectorPanel : MonoBehaviour
{
	public float ClosedY;
	public float OpenY;

	private bool __isActive;
	public bool IsActive
	{
		get { return __isActive; }

		set
		{
			var prevActive = this.__isActive;
			__isActive = value;

			// Setting the same value again skips the hook, so colliders change only on a real
			// change.
			if (value != prevActive)
			{
				OnActiveChanged(value);
			}
		}
	}

	private int __panelIndex;
	public int PanelIndex
	{
		get { return __panelIndex; }
		set { __panelIndex = value; }
	}

	protected virtual void OnActiveChanged(bool active)
	{
		GameObjectUtils.SetCollidersEnabled(gameObject, active);
	}
}
