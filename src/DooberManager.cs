/*
 * Tracks every live doober and collects those near a held finger. A touch-begin message starts
 * gathering and a matching touch-end message stops it. Each Update while gathering sends
 * Collect(false) to doobers within a distance threshold of the touch point. The threshold widens
 * when many doobers are registered. Doobers leave the list through the OnDestroyCallback set in
 * AddDoober. A TouchController on the same object is required.
 */
using System.Collections.Generic;
using UnityEngine;

public class DooberManager : MonoBehaviour
{

    public float timeInBetweenSends = 0.0f;

    public float minCollectionDistanceThreshold = 3.0f;
    public float maxCollectionDistanceThreshold = 5.0f;
    public int dooberCountThreshold = 13;
    private float collectionDistanceThreshold = 0.0f;

    private List<GameObject> doobers = new List<GameObject>();
    private int touchingFinger = 0;
    private bool collecting = false;

    private TouchController touchController = null;

    void Start()
    {
        this.touchController = this.gameObject.GetComponent<TouchController>();
        this.collectionDistanceThreshold = minCollectionDistanceThreshold;
    }

    public bool hasDoobers()
    {
        return this.doobers.Count > 0;
    }

    public void AddDoober(GameObject doober)
    {
        // Duplicates are ignored so a doober is listed only once.
        if (!doobers.Contains(doober))
        {
            doober.GetComponent<DooberBehaviour>().OnDestroyCallback = this.OnDooberDestroyed;
            doobers.Add(doober);

            // Widening and narrowing use different tests. With a count threshold of 13, the 14th
            // doober widens the radius from 3 to 5, and it narrows again only when the count falls
            // to 12. At exactly 13 the current radius stays.
            if (doobers.Count > dooberCountThreshold)
            {
                this.collectionDistanceThreshold = this.maxCollectionDistanceThreshold;
            }
        }
    }

    void OnBeginTouch(int fingerId)
    {
        this.collecting = true;
        // Only one finger is tracked: a new touch replaces it, and the end of any other finger is
        // ignored.
        this.touchingFinger = fingerId;
    }

    void OnEndTouch(int fingerId)
    {
        if (this.collecting && fingerId == this.touchingFinger)
        {
            this.collecting = false;
        }
    }

    void Update()
    {
        if (this.collecting)
        {
            this.GatherDoobers();
        }
    }

    void OnDooberDestroyed(GameObject coin)
    {
        this.doobers.Remove(coin);

        if (doobers.Count < this.dooberCountThreshold)
        {
            this.collectionDistanceThreshold = this.minCollectionDistanceThreshold;
        }
    }
    
    void GatherDoobers()
    {
        Vector3 touchWorldPos = Vector3.zero;
        // If the touch location can't be read this frame, nothing is gathered.
        bool success = this.touchController.getTouchLocation(this.touchingFinger, out touchWorldPos);

        if (success)
        {
            foreach (var doober in this.doobers)
            {
                DooberBehaviour behaviour = doober.GetComponent<DooberBehaviour>();
                // Doobers that can't be touched or are already flying are skipped.
                if (!behaviour.CanTouch || behaviour.BeingCollected)
                {
                    continue;
                }
                float distance = (((Vector2)doober.transform.position) - (Vector2)touchWorldPos).magnitude;
                if (distance <= this.collectionDistanceThreshold)
                {
                    SeenFlags flags = PlayerSingleton.Get<SeenFlags>();
                    // On a player's first-ever collection, the flag is marked and a stat is logged
                    // with a zero-padded round number, so round 42 gives "round_00042".
                    if (!flags.HasSeen("hasCollectedDoober"))
                    {
                        flags.MarkSeen("hasCollectedDoober");
                        var currentRoundNumber = PlayerSingleton.Get<PlayerProgression>().TotalRoundsStarted;
                        Stats.Count(CommonTaxonomy.FTUE, CommonTaxonomy.FTUE, "first_doober_collected", string.Format("round_{0:D5}", currentRoundNumber));
                    }
                    // The doober stays in the list until it is destroyed; for coins that happens
                    // only after the flight ends.
                    doober.SendMessage("Collect", false);
                }
            }
        }
    }

    public void MuteDoobers()
    {
        // Muting affects only coins not yet collected, since CoinDooberBehaviour reads MuteSFX
        // when Collect runs.
        foreach (var coin in this.doobers.ComponentsIn<CoinDooberBehaviour>())
        {
            coin.MuteSFX = true;
        }
    }

    public void CollectDoobers(bool forceCollection = false)
    {
        // Destroy is deferred to the end of the frame, so the list isn't changed during this loop.
        foreach (var doober in this.doobers)
        {
            doober.SendMessage("Collect", forceCollection);
        }
    }
}
