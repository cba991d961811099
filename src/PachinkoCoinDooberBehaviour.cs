/*
 * A coin variant that delays its launch and skips the flight when collected. Fire holds gravity at
 * zero for a random delay, then restores it and applies the force. Collect snaps the coin to
 * finalLocation and pays out once, whether forced or not.
 */
using System;
using System.Collections;
using UnityEngine;

public class PachinkoCoinDooberBehaviour : CoinDooberBehaviour 
{
    public float FireDelaySeconds = 0.0f;
    public float ThresholdVariance = 0.0f;

    public override void Fire(Vector2 direction)
    {
        this.StartCoroutine(CoFire(direction));
    }

    private IEnumerator CoFire(Vector2 direction)
    {
        // The delay is FireDelaySeconds times a fraction in [ThresholdVariance, 1]. For example, 2
        // s with a variance of 0.5 gives between 1 s and 2 s.
        float delaySeconds = this.FireDelaySeconds * (this.ThresholdVariance + UnityEngine.Random.value * (1 - this.ThresholdVariance));
        float grav = this.rigidbody2D.gravityScale;
        this.rigidbody2D.gravityScale = 0;
        yield return new WaitForSeconds(delaySeconds);
        this.rigidbody2D.gravityScale = grav;
        base.Fire(direction);
    }

    public override void Collect(bool forceCollection)
    {
        if (this.Finished)
        {
            return;
        }
        this.Finished = true;
        // finalLocation is the receiver position captured by Initialize.
        this.transform.position = finalLocation;
        this.awardCoins();
    }
}
