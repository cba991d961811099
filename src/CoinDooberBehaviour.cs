/*
 * A coin pickup that stays on the board until it is touched or its lifetime runs out, then flies
 * to its receiver and pays out. Initialize must run after Receiver is assigned, because it reads
 * the receiver's position to plan a curved flight with a random bend and speed. Collect either
 * starts that flight or, when forced, pays out at once. FixedUpdate moves the coin along the
 * flight and calls awardCoins once the coin is within CollectThreshold of the target. awardCoins
 * hands the coin to the receiver and destroys the object, which the base class reports through
 * OnDestroyCallback.
 */
using UnityEngine;
using System;

public class CoinDooberBehaviour : DooberBehaviour
{

    protected Vector3 startLocation = Vector3.zero;
    protected Vector3 finalLocation = Vector3.zero;
    private Vector3 flightPath = Vector3.zero;
    private Vector3 flightPathDistortion = Vector3.zero;

    public float FlightVelocity = 20.0f;
    public float VelocityVariance = 5.0f;
    public float DecelerateDistance = 4.0f;
    public float MinDistortionPercent = 0.03f;
    public float MaxDistortionPercent = 0.15f;
    /// <summary>
    /// With the default of zero, the first FixedUpdate already starts collection.
    /// </summary>
    public float SecondsAlive = 0.0f;
    /// <summary>
    /// The flight ends only once the remaining XY distance to finalLocation is at most this value.
    /// </summary>
    public float CollectThreshold = 0.0f;
    public GameObject HiddenOnFinish = null;

    private float timeAlive = 0.0f;
    private float timeFlying = 0.0f;
    private float flightDuration = 0.0f;

    public int CoinValue
    {
        get;
        private set;
    }

    public bool Finished
    {
        get;
        protected set;
    }

    public bool MuteSFX
    {
        get;
        set;
    }

    public Action Collected
    {
        get;
        set;
    }

    public CoinDooberBehaviour() : base()
    {
        // An empty handler is subscribed so Collect can invoke Collected without a null check.
        this.Collected += () => { };
    }

    public void Initialize(int value)
    {
        this.startLocation = this.transform.position;
        this.finalLocation = this.Receiver.transform.position;
        this.flightPath = this.finalLocation - this.startLocation;
        // The bend is the flight path turned a quarter turn about Z, toward one side or the other
        // depending on whether the coin starts right or left of x = 0. It is then scaled by a
        // random fraction between MinDistortionPercent and MaxDistortionPercent. For example, a
        // path of length 10 with a fraction of 0.1 bows the coin 1 unit sideways at mid-flight.
        this.flightPathDistortion = VectorUtil.RotateZ(this.flightPath, (this.startLocation.x > 0 ? (float)Math.PI * 0.5f : (float)-Math.PI * 0.5f));
        this.flightPathDistortion = this.flightPathDistortion * UnityEngine.Random.Range(this.MinDistortionPercent, this.MaxDistortionPercent);
        // Duration is distance over speed, with the speed varied by up to ±VelocityVariance. With
        // the defaults of 20 ± 5 and a path of length 10, the flight lasts between 10/25 = 0.4 s
        // and 10/15 ≈ 0.67 s.
        this.flightDuration = this.flightPath.magnitude / (this.FlightVelocity + UnityEngine.Random.Range(-1 * this.VelocityVariance, 1 * this.VelocityVariance));
        this.CoinValue = value;

        if (this.animation != null)
        {
            this.animation.Play("CoinDooberSpinAnimation");
            // Starting the spin at a random point stops coins from spinning in unison.
            this.animation["CoinDooberSpinAnimation"].time = UnityEngine.Random.Range(0, this.animation["CoinDooberSpinAnimation"].length);
        }
    }

    void FixedUpdate()
    {
        // Once the coin has paid out, nothing more runs, so it can't pay twice.
        if (this.Finished)
        {
            return;
        }

        if (!this.BeingCollected)
        {
            if (timeAlive >= SecondsAlive)
            {
                this.Collect(false);
            }

            timeAlive += Time.deltaTime;
        }
        else
        {
            if (this.rigidbody2D != null)
            {
                // Gravity and velocity are cleared so the physics body doesn't fight the positions
                // set by script during the flight.
                this.rigidbody2D.gravityScale = 0;
                this.rigidbody2D.velocity = Vector2.zero;
            }
            // Converting to Vector2 drops z, so the distance is measured in the XY plane only.
            Vector2 remainingPath = this.finalLocation - this.transform.position;
            if (remainingPath.magnitude <= this.CollectThreshold)
            {
                this.Finished = true;
                this.awardCoins();
            }
            else
            {
                // The position is the eased straight path plus a sideways offset. The offset grows
                // to the full flightPathDistortion by half-time and shrinks back to zero by the
                // end, so the coin arcs and still lands on the end of the straight path.
                Vector3 newPos = Easing.QuadEaseOut(this.timeFlying, this.startLocation, this.flightPath, this.flightDuration);
                if (this.timeFlying / this.flightDuration < 0.5f)
                {
                    newPos += Easing.QuadEaseInOut(this.timeFlying, Vector3.zero, this.flightPathDistortion, this.flightDuration / 2.0f);
                }
                else
                {
                    newPos += this.flightPathDistortion;
                    newPos -= Easing.QuadEaseInOut(this.timeFlying - this.flightDuration / 2.0f, Vector3.zero, this.flightPathDistortion, this.flightDuration / 2.0f);
                }
                this.transform.position = newPos;
                // Scale eases from one toward zero over flightDuration, using the start value
                // Vector3.one and the change -Vector3.one.
                this.transform.localScale = Easing.ExpoEaseIn(this.timeFlying, Vector3.one, Vector3.one * -1.0f, this.flightDuration);
            }
            // The flight clock advances by the fixed timestep, matching the FixedUpdate cadence.
            timeFlying += Time.fixedDeltaTime;
        }
    }

    public override void Collect(bool forceCollection)
    {
        // Muting disables the SFX list before either branch could play a collect sound.
        if (this.MuteSFX && this.GetComponent<SFXList>() != null)
        {
            this.GetComponent<SFXList>().Enabled = false;
        }
        // Collected fires before both branches, so listeners hear of the collection whether the
        // coin flies or pays out at once.
        this.Collected();
        if (!forceCollection)
        {
            // Switching layer and destroying the 2D collider takes the coin out of board physics.
            // Setting BeingCollected then hands control to the flight branch of FixedUpdate.
            this.gameObject.layer = LayerMask.NameToLayer("FlyingDoober");
            if (this.animation != null)
            {
                this.animation.Play("CoinDooberFlyAnimation");
            }
            else if (this.GetComponent<SFXList>() != null)
            {
                this.GetComponent<SFXList>().PlaySFX("collect");
            }
            if (this.collider2D != null)
            {
                Destroy(this.collider2D);
            }
            this.BeingCollected = true;
        }
        else if (!this.Finished)
        {
            this.Finished = true;
            this.awardCoins();
        }
    }

    protected void awardCoins()
    {
        if (this.Receiver != null)
        {
            // The receiver gets the doober before Destroy, which Unity defers to the end of the
            // frame, so it can still read CoinValue.
            this.Receiver.ReceiveDoober(this);
        }
        if (HiddenOnFinish != null)
        {
            HiddenOnFinish.SetActive(false);
        }
        if (this.rigidbody2D != null)
        {
            Destroy(this.rigidbody2D);
        }
        if (this.gameObject.GetComponent<ParticleSystem>() != null)
        {
            this.gameObject.GetComponent<ParticleSystem>().emissionRate = 0;
        }
        // Destroying the object triggers the base OnDestroy, which notifies whoever set
        // OnDestroyCallback.
        Destroy(this.gameObject);
    }
}
