/*
 * Shows one row of the ball shop: the ball's image, its power and quantity as they change, and the
 * price of its next upgrade. The upgrade button is enabled only when the wallet can pay that
 * price, and a click buys one more ball. Every subscription is tied to the node's game object.
 */
using Balls;
using DG.Tweening;
using naichilab.Scripts.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using Zenject;

public class BallNode : MonoBehaviour
{
    [Inject]
    BallStock _ballStock;

    [Inject]
    Wallet _wallet;

    [Inject]
    SePlayer _sePlayer;

    [Inject]
    VibrationManager _vibrationManager;


    [SerializeField] TextMeshProUGUI _currentPowerText;
    [SerializeField] TextMeshProUGUI _currentQtyText;
    [SerializeField] Image _ballImage;
    [SerializeField] PriceButtonPresenter _upgradeButton;

    public void Initialize(BallMaster m)
    {
        _ballImage.sprite = m.Image;
        _ballImage.color = m.Color;

        var ballStatus = _ballStock.GetBallStatus(m);
        ballStatus.Power.Subscribe(p =>
            {
                _currentPowerText.text = p.ToReadableString();
            })
            .AddTo(gameObject);


        ballStatus.Quantity.Subscribe(q =>
            {
                _currentQtyText.text = $"x {q}";
            })
            .AddTo(gameObject);

        // This is worked out again only when the coin value changes, reading the price at that
        // moment. Buy raises the quantity before it spends coins, so the new price is already in
        // place when the coin change arrives.
        var canBuy = _wallet.Coin.Select(c => ballStatus.NextPrice.Value <= c).DistinctUntilChanged().ToReadOnlyReactiveProperty();

        canBuy.Subscribe(b =>
        {
            _upgradeButton.ButtonEnabled.Value = b;
        })
            .AddTo(gameObject);

        ballStatus.NextPrice.Subscribe(price =>
        {
            _upgradeButton.Price.Value = price;
        })
            .AddTo(gameObject);

        // The click is ignored unless the ball is affordable, and Buy checks the price again as
        // well.
        _upgradeButton.GetComponent<Button>().OnClickAsObservable()
            .Where(_ => canBuy.Value)
            .Subscribe(_ =>
            {
                _ballStock.Buy(m);
                _sePlayer.PlayClickSound();
                _vibrationManager.TriggerSelection();
            })
            .AddTo(gameObject);

    }
}
