/*
 * Steers reel results so unused pattern cards can be hit by TargetPatternSpin and the remaining
 * cards by TargetFullCardSpin. ModifyReels plans which unused board card each column should hit on
 * each remaining spin. It fills one shared solution table, first for pattern cards and then for
 * non-pattern cards, and copies the current spin's planned ranks into the results. It then swaps
 * surplus superwilds for ranks missing from their column. ModifyWeights separately makes ranks
 * absent from a column far less likely. Both targets must be set before ModifyReels runs, since
 * they size and bound the plan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GuaranteedWinReelsProvider {
  public int TargetPatternSpin { get; set; }
  public int TargetFullCardSpin { get; set; }

  /// <summary>
  /// Ranks present anywhere in the column keep their weight, and the rest are scaled by 0.004, so a
  /// weight of 10 becomes 0.04.
  /// </summary>
  public IEnumerable<RankWeight> ModifyWeights(ReelSelectionParams selectionParams, int column, IEnumerable<RankWeight> baseWeights) {
    foreach (RankWeight weight in baseWeights) {
      if (selectionParams.BoardState.BoardCards[column].Any(card => card.Rank == weight.rank)) {
        yield return weight;
      }
      else {
        yield return new RankWeight{ rank = weight.rank, weight = weight.weight * 4e-3f };
      }
    }
  }

  public void ModifyReels(ReelSelectionParams selectionParams, CardRank[] results, System.Random rng) {
    // Solve two problems: first make a pattern spin win possible and then a full-card win
    CardState[][] solution = new CardState[5][];
    for (int i = 0; i < 5; i++) {
      solution[i] = new CardState[TargetFullCardSpin + 1];
    }
    int currentSpinPatternColumns = SolveCards(selectionParams, solution, IsUnusedPatternCard, TargetPatternSpin, rng);
    int currentSpinFullCardColumns = SolveCards(selectionParams, solution, IsUnusedNonPatternCard, TargetFullCardSpin, rng);

    // If either plan runs out of free spins, the base picker's results are left untouched.
    if (currentSpinPatternColumns == -1 || currentSpinFullCardColumns == -1) {
      return;
    }

    for (int i = 0; i < 5; i++) {
      // Columns with nothing planned for this spin keep the base picker's rank.
      if (solution[i][selectionParams.SpinsUsed] != null) {
        results[i] = solution[i][selectionParams.SpinsUsed].Rank;
      }
    }

    // Remove superwilds that would reach target before anything else
    // Prioritize free spin (pattern spin) over full-card since full-card win means the end of game
    int maxSuperWilds = 5;
    int numUnusedPatternCards = 0;
    int numUnusedCards = 0;
    for (int column = 0; column < 5; column++) {
      for (int row = 0; row < 5; row++) {
        numUnusedPatternCards += IsUnusedPatternCard(selectionParams, row, column) ? 1 : 0;
        numUnusedCards += IsUnusedCard(selectionParams, row, column) ? 1 : 0;
      }
    }
    // For example, 4 unused pattern cards and 2 columns hitting one this spin allow max(4 - 2 - 1,
    // 0) = 1 superwild. From the pattern spin on, all unused cards are counted instead.
    if (selectionParams.SpinsUsed < TargetPatternSpin) {
      maxSuperWilds = Mathf.Max(numUnusedPatternCards - currentSpinPatternColumns - 1, 0);
    }
    else {
      maxSuperWilds = Mathf.Max(numUnusedCards - currentSpinFullCardColumns - 1, 0);
    }

    int[] superWildColumns = RandomUtil.RandomizeArray(Enumerable.Range(0, 5)
      .Where(i => results[i] == CardRank.SuperWild)
      .ToArray(), rng);
    if (superWildColumns.Length > maxSuperWilds) {
      // The superwild columns were shuffled, so the first Length - max of them are replaced at
      // random; for example, 3 superwilds with a max of 1 replaces 2.
      for (int i = 0; i < superWildColumns.Length - maxSuperWilds; i++) {
        results[superWildColumns[i]] = GetUnmatchingCard(selectionParams, superWildColumns[i], rng);
      }
    }
  }

  // Solve column-wise and return in final spin how many columns can make a win
  private int SolveCards(ReelSelectionParams selectionParams, CardState[][] solution, Func<ReelSelectionParams, int, int, bool> cardSelector, int targetSpin, System.Random rng) {
    // Only columns with at least one card matching cardSelector take part. Between 1 and all of
    // them get their first card at targetSpin, and every other matching card goes to a random
    // empty spin from SpinsUsed up to targetSpin.
    int currentSpinColumns = 0;
    int[] columns = RandomUtil.RandomizeArray(Enumerable.Range(0, 5)
      .Where(column => Enumerable.Range(0, 5).Any(row => cardSelector(selectionParams, row, column)))
      .ToArray(), rng);
    int numWinColumns = rng.Next(1, columns.Length + 1);
    for (int i = 0; i < columns.Length; i++) {
      CardState[] solutionColumn = solution[columns[i]];
      int[] cardRows = RandomUtil.RandomizeArray(Enumerable.Range(0, 5)
        .Where(row => cardSelector(selectionParams, row, columns[i]))
        .ToArray(), rng);
      for (int j = 0; j < cardRows.Length; j++) {
        int spin = 0;
        if (j == 0 && i < numWinColumns) {
          spin = targetSpin;
        }
        else {
          spin = PickEmptySpin(solutionColumn, selectionParams.SpinsUsed, targetSpin, rng);
          // No free slot left in this column means the plan cannot fit, and -1 ends the solve with
          // the table partly filled.
          if (spin == -1) {
            return -1;
          }
        }

        solutionColumn[spin] = selectionParams.BoardState.BoardCards[columns[i]][cardRows[j]];
      }

      // The return value counts columns whose plan hits a card on the current spin, and
      // ModifyReels subtracts it when limiting superwilds.
      if (solutionColumn[selectionParams.SpinsUsed] != null) {
        currentSpinColumns++;
      }
    }

    return currentSpinColumns;
  }

  // Picks a random empty spin (rng) that doesn't interfere with the final spin result
  private int PickEmptySpin(CardState[] solutionColumn, int usedSpins, int targetFinalSpin, System.Random rng) {
    // Counts the empty slots from usedSpins through targetFinalSpin, treating slots outside that
    // range as empty. For example, with 11 slots, usedSpins 3, target 7 and two slots in range
    // filled, 9 - 3 - 3 = 3 candidates.
    int numCandidateSpins = solutionColumn.Count(x => x == null) - usedSpins - (solutionColumn.Length - 1 - targetFinalSpin);
    if (numCandidateSpins > 0) {
      int chosenSpin = rng.Next(0, numCandidateSpins);
      // Walks the range and returns the chosenSpin-th empty slot.
      for (int i = usedSpins; i <= targetFinalSpin; i++) {
        if (solutionColumn[i] != null) {
          continue;
        }
        if (chosenSpin == 0) {
          return i;
        }
        chosenSpin--;
      }
    }

    return -1;
  }

  // Pick a card that doesn't already exist on the board
  private CardRank GetUnmatchingCard(ReelSelectionParams selectionParams, int column, System.Random rng) {
    // The scan runs from start to 13 and then wraps from 1 to start - 1, returning None only if
    // every rank 1 to 13 appears in the column.
    int start = rng.Next(1, 14);
    // Try card higher than start, then lower
    for (int candidate = start; candidate <= 13; candidate++) {
      if (!selectionParams.BoardState.BoardCards[column].Any(card => (int)card.Rank == candidate)) {
        return (CardRank)candidate;
      }
    }

    for (int candidate = 1; candidate < start; candidate++) {
      if (!selectionParams.BoardState.BoardCards[column].Any(card => (int)card.Rank == candidate)) {
        return (CardRank)candidate;
      }
    }

    return CardRank.None;
  }

  /// <summary>
  /// Board cards are indexed [column][row], but the pattern is indexed (row, column).
  /// </summary>
  private bool IsUnusedPatternCard(ReelSelectionParams selectionParams, int row, int column) {
    bool CARD_IN_PATTERN = true; // Don't remove "== true" because can't implicit cast it into bool on Editor
    return !selectionParams.BoardState.BoardCards[column][row].Used && selectionParams.CurrentLevel.Pattern.GetValue(row, column) == CARD_IN_PATTERN;
  }

  private bool IsUnusedNonPatternCard(ReelSelectionParams selectionParams, int row, int column) {
    return !selectionParams.BoardState.BoardCards[column][row].Used && !selectionParams.CurrentLevel.Pattern.GetValue(row, column);
  }

  private bool IsUnusedCard(ReelSelectionParams selectionParams, int row, int column) {
    return !selectionParams.BoardState.BoardCards[column][row].Used;
  }
}
