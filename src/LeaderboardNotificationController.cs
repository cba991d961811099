using UnityEngine;
using System;
using System.Linq;

public class LeaderboardNotificationController : MonoBehaviour
{
    // In terms of number of levels completed. Suppose when you first reach your
	// nth level, your level will be n-1 since you haven't completed (and therefore
	// don't have a level) in your nth level; the first level is level 0.
	public int MinimumLevel = 5;
	public CardSelectorTabButton Button;

	// These are the days after your first time seeing the notification
	// you'll be shown the notification again. The first day is 1.
	public int[] SessionDays;

	private bool shownThisSession = false;

	private static readonly string FIRST_SEEN_FLAG = "LeaderboardNotificationFirstSeen";
	private static readonly string LAST_SEEN_FLAG = "LeaderboardNotificationLastSeen";

    void Start()
    {
		if (Button != null)
		{
			Button.ButtonClicked += OnButtonClicked;
		}

		SocialNetworkSingleton.Get<SocialNetworkingManager>().SocialNetworkStateChange += OnSocialNetworkStateChange;
    }

	void OnDestroy()
	{
		if (Button != null)
		{
			Button.ButtonClicked -= OnButtonClicked;
		}

		if (SocialNetworkSingleton.Instance != null)
		{
			SocialNetworkSingleton.Get<SocialNetworkingManager>().SocialNetworkStateChange -= OnSocialNetworkStateChange;
		}
	}

	void OnButtonClicked()
	{
		Button.UseNotification();
	}

	void OnSocialNetworkStateChange()
	{
		// Logging in clears both flags, so after a later logout the schedule restarts as a first
		// sighting.
		if (SocialNetworkSingleton.Get<SocialNetworkingManager>().isLoggedIn())
		{
			PlayerSingleton.Get<SeenFlags>().ClearSeen(FIRST_SEEN_FLAG);
			PlayerSingleton.Get<SeenFlags>().ClearSeen(LAST_SEEN_FLAG);
			Button.NotificationActive = false;
		}
		else if (!shownThisSession)
		{
			// A logout in a session where the badge has not yet shown marks both flags and shows
			// it at once.
			PlayerSingleton.Get<SeenFlags>().MarkSeen(FIRST_SEEN_FLAG, 1);
			PlayerSingleton.Get<SeenFlags>().MarkSeen(LAST_SEEN_FLAG, 1);
			shownThisSession = true;
			Button.NotificationActive = true;
		}
	}

	void OnScreenTransitionIn()
	{
		if (SocialNetworkSingleton.Get<SocialNetworkingManager>().isLoggedIn() /* This logic is already captured by OnSocialNetworkStateChange, but let's do it again just in case. */ 
		    /* Don't show the notification until they have more than MinimumLevel levels completed. Currently, the notification will be shown once they 
		     * reach their MinimumLevel+1th level. */
		    || PlayerSingleton.Get<PlayerProgression>().GetTotalNumCompletedLevels() < MinimumLevel)
		{
			PlayerSingleton.Get<SeenFlags>().ClearSeen(FIRST_SEEN_FLAG);
			PlayerSingleton.Get<SeenFlags>().ClearSeen(LAST_SEEN_FLAG);
			Button.NotificationActive = false;
		}
		/* If we've already shown the notification this session, don't show it again. */
		else if (shownThisSession)
		{
			Button.NotificationActive = false;
		}
		else
		{
			long lastSeenTicks = PlayerSingleton.Get<SeenFlags>().LastSeen(LAST_SEEN_FLAG);
			// LastSeen returns -1 for an unmarked flag, and then ticks 0 is used. A marked value
			// is cut to its UTC date so it compares with UtcNow.Date.
			DateTime lastSeenDate = (lastSeenTicks == -1L) ? new DateTime(0) : new DateTime(lastSeenTicks, DateTimeKind.Utc).Date;

			long firstSeenTicks = PlayerSingleton.Get<SeenFlags>().LastSeen(FIRST_SEEN_FLAG);
            DateTime firstSeenDate = (firstSeenTicks == -1L) ? new DateTime(0) : new DateTime(firstSeenTicks, DateTimeKind.Utc).Date;

			/* We'll show the notification if:
             * 1. This is the first time the screen has been shown. This is determined by checking if the first seen PlayerPref exists.
             * Or
             * 2. The current day is some number of days since the first time we've shown the notification. 
             *    Crucially, we will only show the notification once per day in this case. */
			if (firstSeenTicks == -1L || (lastSeenDate != DateTime.UtcNow.Date && SessionDays.Contains(GetSessionDaysSince(firstSeenDate))))
			{
				// The first-seen date is written only once, so later day counts always start from
				// the first showing.
				if (firstSeenTicks == -1L)
				{
					PlayerSingleton.Get<SeenFlags>().MarkSeen(FIRST_SEEN_FLAG, 1);
				}

				// Marking today here keeps the lastSeenDate check from showing the badge twice in
				// one day.
				PlayerSingleton.Get<SeenFlags>().MarkSeen(LAST_SEEN_FLAG, 1);
				shownThisSession = true;
				Button.NotificationActive = true;
			}
		}
	}

	int GetSessionDaysSince(DateTime date)
	{
		// Note that if there are more notification sessions that haven't actually been played, the number of played sessions since will be too high.
		var daysPlayed = PlayerSingleton.Get<PlayerStatistics>().DaysPlayed;
		// With DaysPlayed [d1,d2,d3,d4] and date d2 at index 1, this gives 4-1-1=2. If the date is
		// not in the list, IndexOf gives -1 and the result is Count. The match only succeeds if
		// the entries are bare dates.
		return daysPlayed.Count - daysPlayed.IndexOf(date) - 1;
	}
}
