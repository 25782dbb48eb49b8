// Stand-in for the ad network's component (no ads are fetched or shown): an interstitial is always ready,
// and showing one is printed and counted.
using UnityEngine;

public class AdManager : MonoBehaviour
{
    public int interstitialsShown;

    public bool IsAdReady { get { return true; } }

    public void ShowInterstitialAd()
    {
        interstitialsShown++;
        Debug.Log("Ad: interstitial shown");
    }

    public void ClearAdInstance() { Debug.Log("Ad: instance cleared"); }
}
