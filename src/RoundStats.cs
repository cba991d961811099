using System.Runtime.Serialization;

/// <summary>
/// Statistics of one round.
/// </summary>
[DataContract]
public class RoundStats
{
    public RoundStats()
    {
    }

    public RoundStats Clone()
    {
        return (RoundStats)MemberwiseClone();
    }
}
