/// <summary>
/// Installed while ads are off, so the ad manager always has a provider.
/// </summary>
public class NullIncentivizedAdProvider : IIncentivizedAdProvider
{
    public NullIncentivizedAdProvider()
    {
    }
}
