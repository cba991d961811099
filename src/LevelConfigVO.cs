public class LevelConfigVO
{
    public PatternVO Pattern { get; set; }
}
