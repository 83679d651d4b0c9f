/*
 * Sets up AppLovin on Start the same way AdsManagerIos does, then preloads and immediately shows
 * an interstitial.
 */
using UnityEngine;
using Zenject;
using UniRx;

public class AppLovinSample : MonoBehaviour
{
    [SerializeField]
    string appLovinSdkKey;

    void Start()
    {
        Debug.Log("AdsManagerIos Initialize");

        AppLovin.SetSdkKey(appLovinSdkKey);
        AppLovin.InitializeSdk();
        AppLovin.SetUnityAdListener(gameObject.name);
        AppLovin.LoadRewardedInterstitial();
        
        AppLovin.PreloadInterstitial();
        AppLovin.ShowInterstitial();
    }

    void onAppLovinEventReceived(string ev)
    {
        Debug.Log($"onAppLovinEventReceived : {ev}");
        if (ev.Contains("REWARDAPPROVEDINFO"))
        {
        }
        else if (ev.Contains("LOADEDREWARDED")
            || ev.Contains("LOADREWARDEDFAILED"))
        {

        }
        else if (ev.Contains("HIDDENREWARDED"))
        {
            // Reloads so another rewarded ad is ready after one is hidden.
            AppLovin.LoadRewardedInterstitial();
        }
    }
}
