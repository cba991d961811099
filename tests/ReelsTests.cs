/*
 * Tests how reel results are chosen for a spin and how payouts are read. Boards are 5 by 5,
 * BoardCards is indexed by column then row, and the level's pattern is the middle row. Spin builds
 * the per-spin parameters with an Rng seeded by the spin number, so each spin is repeatable. Mark
 * applies results as a spin would, so the jackpot tests can follow a whole round; Player sets up
 * the components the jackpot picker reads, and With writes private fields by reflection to fill a
 * PayoutTable.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ReelsTests : EngineTest
{
	/// <summary>
	/// The spins in one round; SpinsRemaining is Spins minus the spins used.
	/// </summary>
	private const int Spins = 10;

	// The middle row: one pattern card in each column.
	private static readonly LevelConfigVO Level = new LevelConfigVO { Pattern = new PatternVO
	{
		DisplayName = "Middle row",
		Cells = Enumerable.Range(0, 5).Select(row => Enumerable.Repeat(row == 2, 5).ToArray()).ToArray()
	} };

	/// <summary>
	/// Every rank from 1 to 13 weighs 1 in each of the five columns.
	/// </summary>
	private static readonly ReelConfigVO EvenReels = new ReelConfigVO
	{
		ColumnWeights = Enumerable.Range(0, 5).Select(column => Enumerable.Range(1, 13)
			.Select(rank => new RankWeight { rank = (CardRank)rank, weight = 1f }).ToArray()).ToArray()
	};

	// Column c, row r holds rank (5c + r) % 13 + 1: five different ranks in each column.
	private static BoardState NewBoard()
	{
		// For example, column 2 holds (10 + r) % 13 + 1 for r = 0 to 4, which gives 11, 12, 13, 1
		// and 2.
		return new BoardState { BoardCards = Enumerable.Range(0, 5).Select(column => Enumerable.Range(0, 5)
			.Select(row => new CardState((CardRank)((column * 5 + row) % 13 + 1))).ToArray()).ToArray() };
	}

	private static ReelSelectionParams Spin(BoardState board, int spinsUsed)
	{
		// Seeding with spinsUsed makes each spin's draws repeatable.
		return new ReelSelectionParams { NumColumns = 5, SpinsUsed = spinsUsed, SpinsRemaining = Spins - spinsUsed,
			BoardState = board, CurrentLevel = Level, Rng = new System.Random(spinsUsed) };
	}

	// What a spin does to the board: each reel marks its column's cards of the rank it landed on.
	private static void Mark(BoardState board, CardRank[] results)
	{
		for (int column = 0; column < results.Length; column++)
		{
			foreach (CardState card in board.BoardCards[column].Where(card => card.Rank == results[column]))
			{
				card.Used = true;
			}
		}
	}

	private static bool PatternDone(BoardState board)
	{
		// The pattern is done when row 2 is used in every column.
		return board.BoardCards.All(column => column[2].Used);
	}

	private static GameObject Player(int roundsStarted, string jackpotSwitch)
	{
		GameObject player = new GameObject("Player");
		player.AddComponent<PlayerSingleton>();
		player.AddComponent<RatingSchedule>();
		player.AddComponent<GenericDataStore>();
		player.AddComponent<SeenFlags>();
		// The round count and the jackpot switch are the inputs the jackpot tests vary.
		player.AddComponent<PlayerProgression>().TotalRoundsStarted = roundsStarted;
		player.AddComponent<RuntimeConfiguration>().SetValue("RatingJackpotEnabled", jackpotSwitch);
		return player;
	}

	[Fact]
	public void DefaultPickerPicksEachColumnByItsWeightsWithTheSpinsRng()
	{
		DefaultReelsPicker picker = new DefaultReelsPicker(new ReelConfigVO { ColumnWeights = new[]
		{
			new[] { new RankWeight { rank = CardRank.King, weight = 0f }, new RankWeight { rank = CardRank.Ace, weight = 1f } },
			new[] { new RankWeight { rank = CardRank.Two, weight = 1f }, new RankWeight { rank = CardRank.Three, weight = 3f } }
		} });
		ReelSelectionParams selection = new ReelSelectionParams { NumColumns = 2, Rng = new System.Random(7) };

		// King weighs 0, so column 0 is always Ace; column 1 should be Three about 3 times in 4,
		// 3000 of 4000, checked within 2800 to 3200.
		Assert.True(picker.ShouldUse(selection));
		CardRank[][] picks = Enumerable.Range(0, 4000).Select(i => picker.Pick(selection)).ToArray();

		Assert.All(picks, pick => Assert.Equal(new[] { CardRank.Ace, pick[1] }, pick));
		Assert.InRange(picks.Count(pick => pick[1] == CardRank.Three), 2800, 3200);
		// Reseeding with 7 replays the first 20 picks, so the picker draws only from the
		// selection's Rng.
		selection.Rng = new System.Random(7);
		Assert.Equal(picks.Take(20), Enumerable.Range(0, 20).Select(i => picker.Pick(selection)));
	}

	[Fact]
	public void JackpotPickerWinsThePatternBy75PercentAndTheCardByTheLastSpinWithTheJackpotAtMidpoint()
	{
		GameObject player = Player(3, "1");
		JackpotReelsPicker picker = new JackpotReelsPicker(EvenReels);
		BoardState board = NewBoard();

		for (int spin = 0; spin < Spins; spin++)
		{
			ReelSelectionParams selection = Spin(board, spin);
			Assert.True(picker.ShouldUse(selection), "spin " + spin);
			CardRank[] results = picker.Pick(selection);
			// All five columns match only on spin 4, the jackpot.
			Assert.Equal(spin == 4, results.Distinct().Count() == 1);
			Mark(board, results);
			// From spin 6 on, the middle row must be complete.
			Assert.True(spin < 6 || PatternDone(board), "pattern at spin " + spin);
		}

		// By the end of the ten spins every card is used, and the jackpot is recorded under
		// GivenJackpot.
		Assert.True(board.BoardCards.All(column => column.All(card => card.Used)));
		Assert.True(player.GetComponent<SeenFlags>().HasSeen("GivenJackpot"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void JackpotPickerBendsWeightsTowardTheBoardAndRefusesWhatItCannotGuarantee()
	{
		// With the switch off, spin 4 brings no jackpot.
		GameObject player = Player(3, "0");
		JackpotReelsPicker picker = new JackpotReelsPicker(EvenReels);
		BoardState board = NewBoard();
		for (int spin = 0; spin <= 4; spin++)
		{
			CardRank[] results = picker.Pick(Spin(board, spin));
			Assert.True(results.Distinct().Count() > 1, "no jackpot while the switch is off");
			Mark(board, results);
		}
		Assert.False(player.GetComponent<SeenFlags>().HasSeen("GivenJackpot"));
		player.GetComponent<RuntimeConfiguration>().SetValue("RatingJackpotEnabled", "1");
		// The switch is on but GivenJackpot is already marked, so there is still no jackpot.
		player.GetComponent<SeenFlags>().MarkSeen("GivenJackpot");
		Assert.True(picker.Pick(Spin(NewBoard(), 4)).Distinct().Count() > 1, "one jackpot a player");
		// Column 0 holds Ace to Five: a King is bent down to 0.4%.
		Assert.Equal(new[] { 1f, 4e-3f }, picker.GetWeights(Spin(board, 5), 0).Where(w => w.rank == CardRank.Ace || w.rank == CardRank.King).Select(w => w.weight));

		// A fresh board is accepted at spin 5 and refused at 6; with only the middle row left, it
		// is accepted at 6 and refused at 7.
		Assert.True(picker.ShouldUse(Spin(NewBoard(), 5)));
		Assert.False(picker.ShouldUse(Spin(NewBoard(), 6)));
		BoardState onlyPatternLeft = NewBoard();
		foreach (CardState card in onlyPatternLeft.BoardCards.SelectMany(column => column.Where((card, row) => row != 2)))
		{
			card.Used = true;
		}
		Assert.True(picker.ShouldUse(Spin(onlyPatternLeft, 6)));
		Assert.False(picker.ShouldUse(Spin(onlyPatternLeft, 7)));

		// The JackpotRoundStarts entry left by earlier calls makes a different round count
		// refused; removing it lets round 4 through.
		player.GetComponent<PlayerProgression>().TotalRoundsStarted = 4;
		Assert.False(picker.ShouldUse(Spin(NewBoard(), 0)));
		player.GetComponent<GenericDataStore>().RemoveData("JackpotRoundStarts");
		Assert.True(picker.ShouldUse(Spin(NewBoard(), 0)));
		// Four rounds against roundsBeforeRating 5 are refused, and the matching 4 is refused once
		// RatingEnabled is false.
		player.GetComponent<RatingSchedule>().roundsBeforeRating = 5;
		Assert.False(picker.ShouldUse(Spin(NewBoard(), 0)));
		player.GetComponent<RatingSchedule>().roundsBeforeRating = 4;
		player.GetComponent<RuntimeConfiguration>().SetValue("RatingEnabled", "false");
		Assert.False(picker.ShouldUse(Spin(NewBoard(), 0)));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void GuaranteedWinKeepsSuperWildsFromCompletingThePatternEarly()
	{
		// Fifty seeds cover the provider's random choices.
		for (int seed = 0; seed < 50; seed++)
		{
			BoardState board = NewBoard();
			CardRank[] results = Enumerable.Repeat(CardRank.SuperWild, 5).ToArray();
			// Five SuperWilds at spin 0 with the pattern due at spin 6: afterwards fewer than five
			// columns may still match the middle row.
			new GuaranteedWinReelsProvider { TargetPatternSpin = 6, TargetFullCardSpin = 9 }.ModifyReels(Spin(board, 0), results, new System.Random(seed));

			Assert.True(results.Where((rank, column) => rank == CardRank.SuperWild || rank == board.BoardCards[column][2].Rank).Count() < 5);
		}
	}

	/// <summary>
	/// Sets a private instance field declared on T by name and returns the target for chaining; for
	/// an unknown name GetField returns null and the SetValue call throws.
	/// </summary>
	private static T With<T>(T target, string field, object value)
	{
		typeof(T).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
		return target;
	}

	private static PayoutTable.ValueEntry Value(int amount, string runtimeOverrideKey)
	{
		return With(With(new PayoutTable.ValueEntry(), "amount", amount), "runtimeOverrideKey", runtimeOverrideKey);
	}

	private static PayoutTable.NumericKeyEntry Entry(int count, int amount)
	{
		return new PayoutTable.NumericKeyEntry { Count = count, Value = Value(amount, "") };
	}

	[Fact]
	public void PayoutTableGivesAmountsByExactKeyWithRuntimeOverridesReadOnce()
	{
		RuntimeConfiguration config = Player(0, "0").GetComponent<RuntimeConfiguration>();
		// Only PatternClearAmount has an override, 250; BoardClearAmount's key is unset, so its
		// 1000 stays.
		config.SetValue("PatternClearAmount", "250");
		PayoutTable table = new GameObject("Payouts").AddComponent<PayoutTable>();
		With(table, "matchAmount", Value(10, ""));
		With(table, "patternClearAmount", Value(100, "PatternClearAmount"));
		With(table, "boardClearAmount", Value(1000, "BoardClearAmount"));
		With(table, "jokerBonuses", new[] { Entry(1, 20), Entry(2, 50) });
		With(table, "lineClearAmounts", new[] { Entry(1, 40), Entry(2, 90) });
		With(table, "pokerHandAmounts", new[] { new PayoutTable.PokerHandEntry { HandType = PokerHandType.Flush, Value = Value(300, "") } });

		Assert.Equal(10, table.MatchAmount);
		Assert.Equal(250, table.PatternClearAmount);
		Assert.Equal(1000, table.BoardClearAmount);
		// Lookups match the count exactly: 0 and 3 have no entry and give 0.
		Assert.Equal(new[] { 0, 20, 50, 0 }, Enumerable.Range(0, 4).Select(table.GetJokerBonus));
		Assert.Equal(new[] { 0, 40, 90, 0 }, Enumerable.Range(0, 4).Select(table.GetLineClearAmount));
		Assert.Equal(300, table.GetPokerHandAmount(PokerHandType.Flush));
		Assert.Equal(0, table.GetPokerHandAmount(PokerHandType.Straight));

		// Later configuration changes leave amounts already read unchanged.
		config.SetValue("PatternClearAmount", "999");
		config.SetValue("BoardClearAmount", "5");
		Assert.Equal(250, table.PatternClearAmount);
		Assert.Equal(1000, table.BoardClearAmount);
		Assert.Empty(Engine.Exceptions);
	}
}
