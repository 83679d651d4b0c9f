/*
 * Sets up AppLovin rewarded ads on iOS and turns the SDK's string events into signals on the
 * injected AdsManager's RewardApproved and RewardedAdsHidden streams. Initialize must run first:
 * it sets the key, registers this GameObject's name as the event listener and loads the first ad.
 */
using UnityEngine;
using Zenject;
using UniRx;

public class AdsManagerIos : MonoBehaviour, IAdsManager
{
    [Inject]
    AdsManager _adsManager;

    public void Initialize(string appLovinSdkKey)
    {
        Debug.Log("AdsManagerIos Initialize");

        AppLovin.SetSdkKey(appLovinSdkKey);
        AppLovin.InitializeSdk();
        AppLovin.SetUnityAdListener(gameObject.name);
        AppLovin.LoadRewardedInterstitial();
    }

    public bool IsRewardedAdsReady => AppLovin.IsIncentInterstitialReady();

    public void ShowRewardedAds()
    {
        Debug.Log("AdsManagerIos ShowRewardedAds");

        // A call made before an ad has loaded shows nothing.
        if (IsRewardedAdsReady)
        {
            AppLovin.ShowRewardedInterstitial();
        }
        else
        {
        }
    }

    void onAppLovinEventReceived(string ev)
    {
        Debug.Log("AdsManagerIos onAppLovinEventReceived");

        Debug.Log($"onAppLovinEventReceived : {ev}");
        // Events are matched by substring, so only the first matching branch runs.
        if (ev.Contains("REWARDAPPROVEDINFO"))
        {
            _adsManager.RewardApproved.OnNext(Unit.Default);
        }
        else if (ev.Contains("LOADEDREWARDED")
            || ev.Contains("LOADREWARDEDFAILED"))
        {

        }
        else if (ev.Contains("HIDDENREWARDED"))
        {
            // Reloading before notifying keeps an ad queued for the next ShowRewardedAds call.
            AppLovin.LoadRewardedInterstitial();
            _adsManager.RewardedAdsHidden.OnNext(Unit.Default);
        }
    }
}
