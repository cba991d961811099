/*
 * Holds one game's progress as a serializable set of public fields. Clone copies every field into
 * a new instance and deep-copies BoardState and RoundStats through their own Clone methods.
 * BoardState must be set before Clone is called, because its Clone is called with no null check.
 */
using System;


[Serializable]
public class GameState
{
	public int DeckIndex;
	public int LevelIndex = -1;
	public bool IsRepeatLevelIndex;
	public BoardState BoardState;
	public int RemainingSpins;
	public int ExtraSpins;
	public int W2ESpins;
	public int Tickets;
	public int NoMatchStreak;
	public bool EndedNoMatchStreak;
	public float SecondsElapsed;
	public bool Won;
	public int Coins;
	public RoundStats RoundStats;
	
	public GameState() {}
	
	public GameState Clone() {
		GameState state = new GameState();
		state.DeckIndex = DeckIndex;
		state.LevelIndex = LevelIndex;
		state.IsRepeatLevelIndex = IsRepeatLevelIndex;
		state.BoardState = BoardState.Clone();
		state.RemainingSpins = RemainingSpins;
		state.ExtraSpins = ExtraSpins;
		state.W2ESpins = W2ESpins;
		state.Tickets = Tickets;
		state.NoMatchStreak = NoMatchStreak;
		state.EndedNoMatchStreak = EndedNoMatchStreak;
		state.SecondsElapsed = SecondsElapsed;
		state.Won = Won;
		state.Coins = Coins;
		// A null RoundStats becomes a fresh RoundStats in the copy, so a cloned state never
		// carries a null RoundStats.
		if (RoundStats != null) {
			state.RoundStats = RoundStats.Clone();
		} else {
			state.RoundStats = new RoundStats();
		}
		return state;
	}
}
