/*
 * Implements IAdsManager without an ad network. Ads count as ready while _dummyAds is set, and
 * showing one pushes a reward through the injected AdsManager three seconds later.
 */
using UniRx;
using UnityEngine;
using Zenject;

public class NullAdsManager : MonoBehaviour, IAdsManager
{
    [Inject]
    AdsManager _adsManager;

    [SerializeField]
    bool _dummyAds = true;

    public void Initialize()
    {
        Debug.Log("NullAdsManager Initialize");
    }

    public bool IsRewardedAdsReady => _dummyAds;

    public void ShowRewardedAds()
    {
        Debug.Log("NullAdsManager ShowRewardedAds");
        // With _dummyAds off, no reward is ever emitted.
        if (_dummyAds)
            Invoke("Comp", 3);
    }

    void Comp()
    {
        _adsManager.RewardApproved.OnNext(Unit.Default);
    }
}
