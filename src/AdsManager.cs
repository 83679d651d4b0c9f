using UniRx;
using UnityEngine;

/// <summary>
/// Rewarded ads for the game: on iPhone through AdsManagerIos (AppLovin), elsewhere through
/// NullAdsManager. Both fire RewardApproved when an ad's reward is granted; AdsManagerIos fires
/// RewardedAdsHidden when an ad closes, rewarded or not.
/// </summary>
public class AdsManager : MonoBehaviour, IAdsManager
{
    [SerializeField]
    string _appLovinSdkKey;

    public readonly Subject<Unit> RewardApproved = new Subject<Unit>();

    public readonly Subject<Unit> RewardedAdsHidden = new Subject<Unit>();

    IAdsManager _ads;

    void Awake()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            var ios = GetComponent<AdsManagerIos>();
            ios.Initialize(_appLovinSdkKey);
            _ads = ios;
        }
        else
        {
            var nullAds = GetComponent<NullAdsManager>();
            nullAds.Initialize();
            _ads = nullAds;
        }
    }

    public bool IsRewardedAdsReady => _ads.IsRewardedAdsReady;

    public void ShowRewardedAds() => _ads.ShowRewardedAds();
}
