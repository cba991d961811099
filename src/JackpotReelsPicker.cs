/*
 * Reel picker used only for players eligible to rate, and only while every column can still be
 * cleared in the spins left. On first use Pick records the round count, and it builds a
 * GuaranteedWinReelsProvider aimed at a pattern win by 75% of the final spin and a full card on
 * the final spin. It then passes the base picker's results through that provider. Once per player,
 * at the halfway spin and with the remote switch set to 1, it instead returns one random rank on
 * every column. GetWeights reads the provider that Pick creates, so Pick must have run first.
 */
using System.Collections.Generic;

public class JackpotReelsPicker : DefaultReelsPicker {
  private static readonly string JACKPOT_MASTER_SWITCH_KEY = "RatingJackpotEnabled";
  private static readonly string JACKPOT_SEEN_KEY = "GivenJackpot";
  private static readonly string ROUND_STARTS_KEY = "JackpotRoundStarts";
  private GuaranteedWinReelsProvider winProvider;
  private bool didRecordRoundStarts = false;

  public JackpotReelsPicker(ReelConfigVO config) : base(config) {}

  public override bool ShouldUse(ReelSelectionParams selectionParams) {
    bool userEligible;
    if (PlayerSingleton.Get<RatingSchedule>().IsEligibleToRate(out userEligible, true) && userEligible) {
      object dataStarts = PlayerSingleton.Get<GenericDataStore>().GetData(ROUND_STARTS_KEY);
      // Once Pick has stored TotalRoundsStarted, any other round count refuses this picker, tying
      // it to the round in which it started.
      if (dataStarts != null && (int)dataStarts != PlayerSingleton.Get<PlayerProgression>().TotalRoundsStarted) {
        return false;
      }

      // Index of the last spin; for example, 10 used and 10 remaining give 19.
      int finalSpin = selectionParams.SpinsUsed + selectionParams.SpinsRemaining - 1;
      for (int column = 0; column < 5; column++) { // Check patterns so that all the patterns can be processed during spins quota
        int unusedCards = 0;
        int unusedPatternCards = 0;
        for (int row = 0; row < 5; row++) {
          if (!selectionParams.BoardState.BoardCards[column][row].Used) {
            unusedCards++;
            if (selectionParams.CurrentLevel.Pattern.GetValue(row, column)) {
              unusedPatternCards++;
            }
          }
        }
        // Each column must fit its unused pattern cards into the spins up to the pattern target,
        // and all its unused cards into the spins up to the final spin. For example, with final
        // spin 19 and 10 used, (int)14.25 - 10 + 1 = 5 pattern spins remain, so a column with 6
        // unused pattern cards fails.
        if (unusedPatternCards > 0 && (int)(finalSpin * 0.75f) - selectionParams.SpinsUsed + 1 < unusedPatternCards ||
            (unusedCards > 0 && finalSpin - selectionParams.SpinsUsed + 1 < unusedCards)) {
          return false;
        }
      }
      return true;
    }
    return false;
  }

  public override CardRank[] Pick(ReelSelectionParams selectionParams) {
    int finalSpin = selectionParams.SpinsUsed + selectionParams.SpinsRemaining - 1;
    // The provider is rebuilt whenever the final spin moves, since both of its targets are derived
    // from it.
    if (winProvider == null || winProvider.TargetFullCardSpin != finalSpin) {
      winProvider = new GuaranteedWinReelsProvider {
        // Not a bug - Updated provider when targeted spin changes (probably due to event ended or user added/removed spins)
        TargetPatternSpin = (int)(finalSpin * 0.75f),
        TargetFullCardSpin = finalSpin
      };
    }
    // Recorded once per picker instance, on its first Pick.
    if (!didRecordRoundStarts) {
      didRecordRoundStarts = true;
      PlayerSingleton.Get<GenericDataStore>().SetData(ROUND_STARTS_KEY, PlayerSingleton.Get<PlayerProgression>().TotalRoundsStarted);
    }

    System.Random rng = new System.Random();
    // With final spin 19, spin 9 is the jackpot spin; MarkSeen stops this branch from firing again
    // for the same player.
    if (selectionParams.SpinsUsed == (int)(finalSpin * 0.5f) &&
        !PlayerSingleton.Get<SeenFlags>().HasSeen(JACKPOT_SEEN_KEY) &&
        PlayerSingleton.Get<RuntimeConfiguration>().GetIntValue(JACKPOT_MASTER_SWITCH_KEY, 0) == 1) {
      PlayerSingleton.Get<SeenFlags>().MarkSeen(JACKPOT_SEEN_KEY);
      Stats.Count(string.Empty, "ratings", "given_jackpot");
      CardRank[] jackpotResults = new CardRank[selectionParams.NumColumns];

      CardRank rank = (CardRank)rng.Next(1, 14); // [1..13]
      for (int i = 0; i < jackpotResults.Length; i++) {
        jackpotResults[i] = rank;
      }
      return jackpotResults;
    }

    // Otherwise the base picker's ranks are adjusted by the plan.
    CardRank[] results = base.Pick(selectionParams);
    winProvider.ModifyReels(selectionParams, results, rng);

    return results;
  }

  public override IEnumerable<RankWeight> GetWeights(ReelSelectionParams selectionParams, int index) {
    return winProvider.ModifyWeights(selectionParams, index, base.GetWeights(selectionParams, index));
  }
}
