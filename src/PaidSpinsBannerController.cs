using UnityEngine;

/// <summary>
/// The banner that offers more spins; it is on screen only while shown.
/// </summary>
public class PaidSpinsBannerController : MonoBehaviour
{
    public void ShowBanner()
    {
        gameObject.SetActive(true);
    }

    public void HideBanner()
    {
        gameObject.SetActive(false);
    }
}
