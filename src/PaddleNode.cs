/*
 * Shop row for one paddle option. It shows the level as "L{n}", copies the price into the price
 * button, enables the button only while coins cover the price, and buys on click.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class PaddleNode : MonoBehaviour
{
    [Inject]
    Wallet _wallet;

    [Inject]
    SePlayer _sePlayer;

    [Inject]
    VibrationManager _vibrationManager;

    [SerializeField]
    Shop.Paddle.PaddleOption _paddleOption;

    [SerializeField]
    TMPro.TextMeshProUGUI _currentLevelText;

    [SerializeField]
    PriceButtonPresenter _upgradeButton;

    public void Start()
    {
        _paddleOption.Level.Subscribe(lv => _currentLevelText.text = $"L{lv}").AddTo(gameObject);
        _paddleOption.Price.Subscribe(price => _upgradeButton.Price.Value = price).AddTo(gameObject);

        // canBuy is re-evaluated whenever the coin total changes; DistinctUntilChanged keeps
        // repeated results from re-toggling the button.
        var canBuy = _wallet.Coin.Select(c => _paddleOption.Price.Value <= c).DistinctUntilChanged().ToReadOnlyReactiveProperty();
        canBuy.Subscribe(b => _upgradeButton.ButtonEnabled.Value = b).AddTo(gameObject);

        // The click is filtered on canBuy, so a purchase happens only when the price is covered.
        _upgradeButton.GetComponent<Button>().OnClickAsObservable().Where(_ => canBuy.Value).Subscribe(_ => {
            _paddleOption.Buy();
            _sePlayer.PlayClickSound();
            _vibrationManager.TriggerSelection();
        }).AddTo(gameObject);
    }
} 
