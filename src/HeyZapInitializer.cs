using UnityEngine;

/// <summary>
/// Starts the Heyzap ad SDK and installs its provider in IncentivizedAdManager.
/// </summary>
public class HeyZapInitializer : MonoBehaviour
{
    public void Initialize()
    {
        HeyzapAds.Start();
        IncentivizedAdManager.Instance.IncentivizedAdProvider = new HeyzapIncentivizedAdProvider();
    }
}
