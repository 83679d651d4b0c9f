/// <summary>
/// Reports whether a rewarded ad is ready, and shows one.
/// </summary>
public interface IAdsManager
{
    bool IsRewardedAdsReady { get; }
    void ShowRewardedAds();
}
