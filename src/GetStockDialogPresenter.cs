/*
 * Shows a dialog that turns the wallet's stock, or an away bonus, into coins: the collect button
 * pays at 1x, and the reward button pays at 5x after a rewarded ad completes. Show puts the dialog
 * on screen at the anchored origin and Hide moves it off screen. Show also stores the mode fields
 * (_closable, _forAwayBonus, AwayBonus) that the click handlers read later, so a dialog must be
 * shown before its buttons mean anything. Ad offer, start and complete analytics are sent only
 * when the reward button was shown.
 */
using naichilab.Scripts.Extensions;
using System.Collections;
using TMPro;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class GetStockDialogPresenter : MonoBehaviour
{
    RectTransform _rt;

    bool _closable = true;

    [Inject]
    Wallet _wallet;

    [Inject]
    AdsManager _adsManager;

    [Inject]
    SePlayer _sePlayer;

    [Inject]
    VibrationManager _vibrationManager;

    [SerializeField]
    TextMeshProUGUI _awayText;

    [SerializeField]
    TextMeshProUGUI _stockText;

    [SerializeField]
    TextMeshProUGUI _awayBonusText;

    [SerializeField]
    Button _backgroundButton;

    [SerializeField]
    Button _closeButton;

    [SerializeField]
    Button _collectButton;

    [SerializeField]
    Button _rewardButton;

    bool _displayRewardButton;

    bool _forAwayBonus;
    public double AwayBonus;

    /// <summary>
    /// True only while the dialog sits exactly at the origin, where Show places it; Hide moves it
    /// to x = -2000.
    /// </summary>
    public bool IsDisplaying => _rt.anchoredPosition == Vector2.zero;

    void Awake()
    {
        _rt = GetComponent<RectTransform>();
        // The dialog starts off screen until ShowStockDialog or ShowAwayBonusDialog is called.
        Hide();
    }

    void Start()
    {
        _wallet.Stock.Subscribe(s => _stockText.text = s.ToReadableString()).AddTo(gameObject);
        // These two handlers do nothing while _closable is false, which is how the away-bonus
        // dialog makes the player pick collect or reward.
        _backgroundButton.OnClickAsObservable().Where(_ => _closable).Subscribe(_ => {
            _vibrationManager.TriggerSelection();
            Hide();
        }).AddTo(gameObject);
        _closeButton.OnClickAsObservable().Where(_ => _closable).Subscribe(_ => {
            _sePlayer.PlayClickSound();
            _vibrationManager.TriggerSelection();
            Hide();
        }).AddTo(gameObject);
        _collectButton.OnClickAsObservable().Subscribe(_ => {
            _sePlayer.PlayClickSound();
            _vibrationManager.TriggerSelection();
            if (_forAwayBonus) {
                _wallet.AddAwayBonus(AwayBonus, 1);
                // AwayBonus is cleared once paid, so a later click before the next Show adds
                // nothing.
                AwayBonus = 0;
            } else {
                _wallet.StockToCoin(multi: 1);
            }
            Hide();
        }).AddTo(gameObject);
        _rewardButton.OnClickAsObservable().Subscribe(_ => {
            _sePlayer.PlayClickSound();
            _vibrationManager.TriggerSelection();

            if (_adsManager.IsRewardedAdsReady) {
                // The reward subscription is disposed after its first callback or when the ad
                // closes, so each ad pays only once, and only here, even though RewardApproved is
                // shared.
                var approv = new SingleAssignmentDisposable();
                approv.Disposable = _adsManager.RewardApproved.TakeUntil(_adsManager.RewardedAdsHidden).Subscribe(__ => {
                    Debug.Log("GetStockDialogPresenter Callback from AdsManager");
                    // _displayRewardButton was captured at Show time, so the completion event is
                    // logged only if the offer event was.
                    if (_displayRewardButton) {
                        UnityEngine.Analytics.AnalyticsEvent.AdComplete(true, GetAdNetworkName(), GetAdPlacementId());
                    }
                    if (_forAwayBonus) {
                        _wallet.AddAwayBonus(AwayBonus, 5);
                        AwayBonus = 0;
                        Hide();
                    } else {
                        _wallet.StockToCoin(multi: 5);
                        Hide();
                    }
                    approv.Dispose();
                }).AddTo(gameObject);
                if (_displayRewardButton) {
                    UnityEngine.Analytics.AnalyticsEvent.AdStart(true, GetAdNetworkName(), GetAdPlacementId());
                }
                _adsManager.ShowRewardedAds();
            } else {
                // If no ad is ready at click time, the reward button pays the same 1x as collect.
                if (_forAwayBonus) {
                    _wallet.AddAwayBonus(AwayBonus, 1);
                    AwayBonus = 0;
                    Hide();
                } else {
                    _wallet.StockToCoin(multi: 1);
                    Hide();
                }
            }
        }).AddTo(gameObject);
    }

    public void ShowStockDialog()
    {
        Show(true, false);
    }

    public void ShowAwayBonusDialog(double bonus)
    {
        Show(false, true, bonus);
    }

    /// <summary>
    /// ShowStockDialog passes (true, false) and ShowAwayBonusDialog passes (false, true, bonus), so
    /// _awayText appears only in the away-bonus dialog.
    /// </summary>
    void Show(bool closable, bool forAwayBonus, double awayBonus = 0)
    {
        _closable = closable;
        _closeButton.gameObject.SetActive(closable);
        _awayText.gameObject.SetActive(!closable);
        _awayBonusText.gameObject.SetActive(forAwayBonus);
        _stockText.gameObject.SetActive(!forAwayBonus);
        // Whether an ad is ready is checked once here; the button is not shown or hidden again
        // while the dialog is open.
        _rewardButton.gameObject.SetActive(_adsManager.IsRewardedAdsReady);
        _displayRewardButton = _adsManager.IsRewardedAdsReady;
        _rt.anchoredPosition = new Vector2(0, 0);
        _forAwayBonus = forAwayBonus;
        AwayBonus = awayBonus;

        if (_displayRewardButton) {
            UnityEngine.Analytics.AnalyticsEvent.AdOffer(true, GetAdNetworkName(), GetAdPlacementId());
        }

        if (forAwayBonus) {
            StartCoroutine(IncrementBonus(awayBonus));
        }
    }

    public void Hide()
    {
        _rt.anchoredPosition = new Vector2(-2000, 0);
    }

    /// <summary>
    /// Counts the shown bonus up linearly from 0 over one second of Time.time. For example, a bonus
    /// of 1000 shows 250 after 0.25 s. The loop stops before the ratio reaches 1, so the final line
    /// writes the exact amount.
    /// </summary>
    IEnumerator IncrementBonus(double bonus)
    {
        float duration = 1;
        float sTime = Time.time;
        _awayBonusText.text = "0";
        while (sTime + duration > Time.time) {
            float spentTime = Time.time - sTime;
            double dispBonus = bonus * Mathf.Clamp01((spentTime / duration));
            _awayBonusText.text = dispBonus.ToReadableString();
            yield return new WaitForEndOfFrame();
        }
        _awayBonusText.text = bonus.ToReadableString();
    }

    string GetAdNetworkName()
    {
        return "AppLovin";
    }

    string GetAdPlacementId()
    {
        // The placement id follows the dialog's mode, so analytics can tell the away-bonus boost
        // from the stock boost.
        return _forAwayBonus ? "AwayBonusBoost" : "GetCoinBoost";
    }
}
