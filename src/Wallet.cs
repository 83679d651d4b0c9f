using Sirenix.OdinInspector;
using UniRx;
using UnityEngine;

/// <summary>
/// 所持金を管理する
/// </summary>
public class Wallet : MonoBehaviour
{
    /// <summary>
    /// These start at 0 until LoadFromSave runs. Before that they show 0 rather than the SaveData
    /// defaults, such as 10 coins.
    /// </summary>
    [ShowInInspector]
    private readonly DoubleReactiveProperty _coin = new DoubleReactiveProperty(0);
    /// <summary>
    /// The first get creates a read-only wrapper over _coin and later gets return the same one, and
    /// the same goes for Gem and Stock.
    /// </summary>
    public ReadOnlyReactiveProperty<double> Coin => _coinReadOnly ??= _coin.ToReadOnlyReactiveProperty();
    private ReadOnlyReactiveProperty<double> _coinReadOnly;

    [ShowInInspector]
    private readonly IntReactiveProperty _gem = new IntReactiveProperty(0);
    public ReadOnlyReactiveProperty<int> Gem => _gemReadOnly ??= _gem.ToReadOnlyReactiveProperty();
    private ReadOnlyReactiveProperty<int> _gemReadOnly;

    [ShowInInspector]
    private readonly DoubleReactiveProperty _stock = new DoubleReactiveProperty(0);
    public ReadOnlyReactiveProperty<double> Stock => _stockReadOnly ??= _stock.ToReadOnlyReactiveProperty();
    private ReadOnlyReactiveProperty<double> _stockReadOnly;

    /// <summary>
    /// お金を増やす/減らす
    /// </summary>
    /// <param name="qty">プラスマイナス</param>
    public void AddCoin(double qty)
    {
        // Every change is written to storage at once. There is no lower bound, so a negative qty
        // can take the balance below zero.
        _coin.Value += qty;
        SaveData.Coin = _coin.Value;
    }

    /// <summary>
    /// ジェムを増やす/減らす
    /// </summary>
    /// <param name="qty">プラスマイナス</param>
    public void AddGem(int qty)
    {
        _gem.Value += qty;
        SaveData.Gem = _gem.Value;
    }

    /// <summary>
    /// 塵を増やす
    /// </summary>
    /// <param name="qty">プラスマイナス</param>
    public void AddStock(double qty)
    {
        _stock.Value += qty;
        SaveData.Stock = _stock.Value;
    }

    /// <summary>
    /// 塵を捨てる
    /// </summary>
    public void ClearStock()
    {
        _stock.Value = 0;
        SaveData.Stock = _stock.Value;
    }

    /// <summary>
    /// 塵を投入する
    /// </summary>
    public void StockToCoin(double multi = 1)
    {
        // Coins are added before the stock is cleared. With stock 40 and multi 2, coins go up by
        // 80 and stock becomes 0.
        AddCoin(_stock.Value * multi);
        ClearStock();
    }

    /// <summary>
    /// オフライン時ボーナスを追加する
    /// </summary>
    public void AddAwayBonus(double bonus, double multi = 1)
    {
        // With bonus 100 and multi 3, coins go up by 300.
        AddCoin(bonus * multi);
    }

    public void Buy(double price)
    {
        // The balance is not checked here, so callers compare the price first.
        AddCoin(-price);
    }

    public void LoadFromSave()
    {
        // Call this before any Add method. Those methods save the in-memory total, and from the
        // starting 0 that would overwrite the stored value.
        _coin.Value = SaveData.Coin;
        _gem.Value = SaveData.Gem;
        _stock.Value = SaveData.Stock;
    }

    [Sirenix.OdinInspector.Button("GetBonus")]
    public void GetBonus()
    {
    }
}
