/*
 * Base for collectible pickups. It stores the receiver that gets the pickup, fires the pickup with
 * a physics force, and on collection hands itself to the receiver and destroys itself. OnDestroy
 * reports the destroyed object to OnDestroyCallback, which DooberManager uses to drop it from its
 * list.
 */
using System;
using UnityEngine;

public class DooberBehaviour : MonoBehaviour
{
    public DooberReceiver Receiver
    {
        get;
        set;
    }

    public Action<GameObject> OnDestroyCallback
    {
        get;
        set;
    }

    public bool BeingCollected
    {
        get;
        protected set;
    }

    public bool CanTouch = true;
	
	void OnDestroy()
    {
        if (this.OnDestroyCallback != null)
        {
            this.OnDestroyCallback(this.gameObject);
        }
	}

    public virtual void Fire(Vector2 direction)
    {
        if (this.rigidbody2D != null)
        {
            // The vector's length sets the strength of the force, so callers pass an already
            // scaled direction.
            this.rigidbody2D.AddForce(direction);
        }
    }

    public virtual void Collect(bool forceCollection)
    {
        if (this.Receiver != null)
        {
            this.Receiver.ReceiveDoober(this);
        }
        Destroy(this.gameObject);
    }
}
