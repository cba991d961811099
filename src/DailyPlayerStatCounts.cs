#region

using System;
using UnityEngine;

#endregion

/// <summary>
///     A simple class whose only purpose is to count Stats using daily login as the scope
/// </summary>
public class DailyPlayerStatCounts : MonoBehaviour
{
    // Used to check if stats were counted on login today (UTC)
    private const string DAILY_LOGIN_SEEN_FLAG = "DAILY_LOGIN_TIME";

    // Used as step size for CommonTaxonomy.PURCHASE_AREA economy|coin_buckets|xxx
    public int DailyCoinStepSize = 10000;
    
    #region Unity Methods

    private void OnScreenTransitionOut()
    {
        // After the initial screen transition, check if UTC has changed. If so, count the stats
        var seen = PlayerSingleton.Get<SeenFlags>();
        bool dailyLoginNotSeen = false;
        if (seen.HasSeen(DAILY_LOGIN_SEEN_FLAG))
        {
            // The last-seen value is treated as UTC ticks, and only the calendar date is compared.
            var utcDate = new DateTime(seen.LastSeen(DAILY_LOGIN_SEEN_FLAG), DateTimeKind.Utc).Date;
            dailyLoginNotSeen = utcDate < DateTime.UtcNow.Date;
        }
        else
        {
            dailyLoginNotSeen = true;
        }

        // Stats are counted before the flag is marked, so any exception in counting leaves the
        // flag unset and counting is retried on the next transition.
        if (dailyLoginNotSeen)
        {
            PerformDailyStatCounts();
            seen.MarkSeen(DAILY_LOGIN_SEEN_FLAG);
        }
    }
#endregion Unity Methods

    // Method to perform all of the stat counts on login
    // Add more methods calls here for stats that you would like to count per day
    private void PerformDailyStatCounts()
    {
        CountDailyLoginCoins();
    }

    //
    // READ BEFORE EDITING!!
    // This method counts the player's current coin amount in buckets for a given day she logs in. 
    // Reasons why it is safe to send unbounded data:
    //  - It is small data (0001 - 9999)
    //  - It is total amounts not amount per player so no increase in cardinality (when split by player)
    //  - There is a reasonable bound on the amount of times this could possibly run (once per game day per app)
    private void CountDailyLoginCoins()
    {
        int coins = PlayerSingleton.Get<CoinPurse>().Coins;

        // Divide by the step size; buckets start at 1
        int coinBucket = (coins / DailyCoinStepSize) + 1;

        // Count the taxonomy (pad with zeroes to 4 digits)
        Stats.Count(CommonTaxonomy.PURCHASE_AREA, 1f, "economy", "coin_buckets", coinBucket.ToString("d4"));
    }
}
