// Stand-in for the ad service's manager: each call prints what the ad service would do.
using UnityEngine;

public class ADSManager : MonoBehaviour
{
    public void RequestInterstitial()
    {
        Debug.Log("ADSManager: the ad service would load an interstitial ad");
    }

    public void ShowInterstitial()
    {
        Debug.Log("ADSManager: the ad service would show an interstitial ad");
    }
}
