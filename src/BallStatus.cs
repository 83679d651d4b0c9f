/*
 * Holds the state of one ball type. The quantity is loaded from save data and written back
 * whenever it changes. Power and next price are worked out from the quantity, and UsedInLevel
 * counts how many of these balls have been shot in the current level.
 */
using System;
using Balls;
using Config;
using UniRx;
using UnityEngine;
using Zenject;

public class BallStatus : MonoBehaviour
{
    [Inject]
    GameConfig _config;

    public BallMaster _ballMaster;


    public IntReactiveProperty Quantity = new(0);

    public ReadOnlyReactiveProperty<double> Power;
    public IntReactiveProperty UsedInLevel = new(0);
    public ReadOnlyReactiveProperty<double> NextPrice;


    public void Initialize(BallMaster m)
    {
        _ballMaster = m;

        Quantity.Value = SaveData.BallQty(_ballMaster.Id);

        // For example, with InitialPower 5, a quantity of 0 or 1 gives 5, and a quantity of 3
        // gives 15.
        Power = Quantity.Select(q => _ballMaster.InitialPower * Mathf.Max(1, q))
            .ToReadOnlyReactiveProperty(0d);

        // The price is InitialPrice multiplied by the rate once for each ball owned. With 100, a
        // rate of 1.5 and a quantity of 2, the price is 225; with a quantity of 0, it is 100.
        NextPrice = Quantity.Select(qty =>
        {
            var p = _ballMaster.InitialPrice;
            for (int i = 0; i < qty; i++)
            {
                p *= _config.PriceIncreaseRate;
            }

            return p;
        })
            .ToReadOnlyReactiveProperty(0d);


        // The subscription also fires at once with the loaded value, writing it straight back.
        Quantity.Subscribe(qty => SaveData.BallQty(_ballMaster.Id, qty))
            .AddTo(gameObject);
    }
}
