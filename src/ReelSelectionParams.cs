/*
 * Carries the spin counts and the board and level state that the reel pickers and
 * GuaranteedWinReelsProvider read when choosing reel results.
 */
using System;

[Serializable]
public class ReelSelectionParams {
  public int NumColumns { get; set; }
  public int SpinsUsed { get; set; }
  public int SpinsRemaining { get; set; }
  public int ExtraSpins { get; set; }
  public BoardState BoardState { get; set; }
  public PokerHandEvaluator PokerHandEvaluator { get; set; }
  public LevelConfigVO CurrentLevel { get; set; }
  public Random Rng { get; set; }
}
