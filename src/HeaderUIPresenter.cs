/*
 * Binds the header's level, coin, gem and stock texts and its damage and time sliders to reactive
 * values from the level manager, block manager and wallet. Each subscription ends with this
 * GameObject through AddTo.
 */
using naichilab.Scripts.Extensions;
using TMPro;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class HeaderUIPresenter : MonoBehaviour
{
    [Inject]
    LevelManager _levelManager;

    [Inject]
    BlockManager _blockManager;

    [Inject]
    Wallet _wallet;

    [Inject]
    Config.GameConfig _config;

    [SerializeField]
    TextMeshProUGUI _levelText;

    [SerializeField]
    TextMeshProUGUI _coinText;

    [SerializeField]
    TextMeshProUGUI _gemText;

    [SerializeField]
    Slider _damageSlider;

    [SerializeField]
    Slider _timeSlider;

    [SerializeField]
    Button _getStockButton;

    [SerializeField]
    TextMeshProUGUI _stockText;

    void Start()
    {
        _levelManager.Level.Subscribe(lv => _levelText.text = lv.ToString()).AddTo(gameObject);
        _wallet.Coin.Subscribe(coin => _coinText.text = coin.ToReadableString()).AddTo(gameObject);
        _wallet.Gem.Subscribe(gem => _gemText.text = gem.ToString()).AddTo(gameObject);
        // The slider fills as blocks lose life.
        _blockManager.DamageRatio.Subscribe(damageRatio => _damageSlider.value = damageRatio).AddTo(gameObject);
        // Shows the remaining share of the level time. For example, 15 s left of a 60 s limit
        // gives 0.25.
        _levelManager.RemainTime.Subscribe(remainTime => _timeSlider.value = remainTime / _config.LevelTimeLimit).AddTo(gameObject);
        _wallet.Stock.Subscribe(stock => _stockText.text = stock.ToReadableString()).AddTo(gameObject);
    }
}
