using System;
using UnityEngine;

public class PaidSpinsBannerController : MonoBehaviour
{
    public void ShowBanner()
    {
        throw new NotImplementedException();
    }

    public void HideBanner()
    {
        throw new NotImplementedException();
    }
}
