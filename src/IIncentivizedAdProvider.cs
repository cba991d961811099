/// <summary>
/// An ad network behind IncentivizedAdManager.
/// </summary>
public interface IIncentivizedAdProvider
{
}
