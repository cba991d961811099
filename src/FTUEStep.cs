/// <summary>
/// Tutorial steps, which FTUE saves as completed by name rather than by number.
/// </summary>
public enum FTUEStep
{
    FirstSpin,
    FirstMatches,
    FirstNaturalSpin,
    JokerPlacement,
    JokerIntro,
    NoQuit,
    PaidSpinsIntro
}
