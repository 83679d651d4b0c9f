/*
 * Runs a boost that a rewarded ad unlocks, with a fixed length, behind one upgrade button; each
 * subclass supplies only the boost name and its minutes. A click, allowed only while an ad is
 * ready, gives click feedback, arms a one-shot listener for the ad's approval and then shows the
 * ad. Approval calls RewardApproved, which saves the time and opens an in-memory start/end window.
 * InBoost is recomputed from that window every frame, and two per-frame subscriptions redraw the
 * button: empty and enabled by ad readiness outside a boost, or a disabled mm:ss countdown inside
 * one.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Zenject;

public abstract class RewardNode : MonoBehaviour
{
    [Inject] private AdsManager _adsManager;
    [Inject] private SePlayer _sePlayer;
    [Inject] private VibrationManager _vibrationManager;

    [SerializeField] private ButtonPresenter _upgradeButton;
    public ReadOnlyReactiveProperty<bool> InBoost;

    /// <summary>
    /// Both stay null until the first approval, and null makes InBoost false.
    /// </summary>
    private DateTime? _tmpBoostStart;
    private DateTime? _tmpBoostEnd;

    public abstract string GetBoostName();
    public abstract int GetBoostMinutes();

    private void Awake()
    {
        // True only while both ends are set and now lies inside them, inclusive;
        // DistinctUntilChanged emits only on transitions. It is built in Awake so that the
        // subscriptions made in Start can read its Value.
        InBoost = this
            .UpdateAsObservable()
            .Select(_ => _tmpBoostStart != null && _tmpBoostStart <= DateTime.Now && _tmpBoostEnd != null &&
                         _tmpBoostEnd >= DateTime.Now)
            .DistinctUntilChanged()
            .ToReadOnlyReactiveProperty();
    }

    void Start()
    {
        // BoostButton
        _upgradeButton.GetComponent<Button>()
            .OnClickAsObservable()
            .Where(_ => _adsManager.IsRewardedAdsReady)
            .Subscribe(_ =>
            {
                // フィードバック
                _sePlayer.PlayClickSound();
                _vibrationManager.TriggerSelection();

                // ここから処理
                var disposable = new SingleAssignmentDisposable();

                // One-shot subscription that disposes itself after the first approval, so one ad
                // grants this boost once, and that ends when the ad closes, so no later ad grants
                // it. AddTo drops it if the object is destroyed first.
                disposable.Disposable = _adsManager.RewardApproved
                    .TakeUntil(_adsManager.RewardedAdsHidden)
                    .Subscribe(__ =>
                    {
                        Debug.Log("RewardNode Callback from AdsManager");
                        RewardApproved();
                        disposable.Dispose();
                    })
                    .AddTo(gameObject);
                // The approval listener is subscribed before the ad is shown, so the reward is
                // already being watched when the ad starts.
                AnalyticsEvent.AdStart(true, GetAdNetworkName(), GetAdPlacementId());
                _adsManager.ShowRewardedAds();
            })
            .AddTo(gameObject);

        // ボタン表示状態更新
        this
            .UpdateAsObservable()
            .Where(_ => { return !InBoost.Value; })
            .Subscribe(_ =>
            {
                // Runs every frame outside a boost, so the button turns on as soon as an ad
                // becomes ready.
                _upgradeButton.Text.Value = string.Empty;
                _upgradeButton.ButtonEnabled.Value = _adsManager.IsRewardedAdsReady;
            })
            .AddTo(gameObject);

        this
            .UpdateAsObservable()
            .Where(_ => InBoost.Value)
            .Subscribe(_ =>
            {
                // Example: end 12:30:00, now 12:10:05, so the remainder is 19:55 and the text
                // reads "19:55"; only the minutes and seconds parts are shown, which covers these
                // 30-minute boosts.
                var countDown = _tmpBoostEnd.Value - DateTime.Now;
                var upgradeButtonText = $"{countDown.Minutes.ToString("00")}:{countDown.Seconds.ToString("00")}";
                _upgradeButton.Text.Value = upgradeButtonText;
                _upgradeButton.ButtonEnabled.Value = false;
            })
            .AddTo(gameObject);
    }

    protected void RewardApproved()
    {
        var boost = GetBoostName();
        AnalyticsEvent.AdComplete(true, GetAdNetworkName(), GetAdPlacementId());
        // SaveData keeps this time only if it is later than the one already stored for this boost
        // name.
        SaveData.LastBoostTime(boost, DateTime.Now);
        _tmpBoostStart = DateTime.Now;
        _tmpBoostEnd = DateTime.Now.AddMinutes(GetBoostMinutes());
    }

    private string GetAdNetworkName() => "AppLovin";

    /// <summary>
    /// For example, "Money" gives the placement "BoostMoney".
    /// </summary>
    private string GetAdPlacementId() => "Boost" + GetBoostName();
}

/// <summary>
/// Each subclass is one boost of 30 minutes; the name feeds the save key, as in
/// "LastBoostTime_Money", and the ad placement.
/// </summary>
public class RewardNodeMoney : RewardNode
{
    public override string GetBoostName() => "Money";
    public override int GetBoostMinutes() => 30;
}

public class RewardNodeRapid : RewardNode
{
    public override string GetBoostName() => "Rapid";
    public override int GetBoostMinutes() => 30;
}

public class RewardNodeShield : RewardNode
{
    public override string GetBoostName() => "Shield";
    public override int GetBoostMinutes() => 30;
}

public class RewardNodeSpeed : RewardNode
{
    public override string GetBoostName() => "Speed";
    public override int GetBoostMinutes() => 30;
}

public class RewardNodeTriple : RewardNode
{
    public override string GetBoostName() => "Triple";
    public override int GetBoostMinutes() => 30;
}
