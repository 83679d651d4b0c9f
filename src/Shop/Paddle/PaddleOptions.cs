/*
 * Paddle upgrades each keep a level and the price of the next level as reactive properties. On
 * Awake, the saved level is loaded by GameObject name and the price is computed from it. Buy
 * checks the injected wallet's coins, raises the level, recomputes the price, charges the old
 * price and saves the new level. The three subclasses add nothing, so each differs only by type
 * and GameObject name.
 */
using naichilab.Scripts.Extensions;
using UniRx;
using UnityEngine;
using Zenject;

namespace Shop.Paddle
{
    public abstract class PaddleOption : MonoBehaviour
    {
        //レベルの初期値は必ず0から
        public IntReactiveProperty Level = new IntReactiveProperty(0);

        public DoubleReactiveProperty Price = new DoubleReactiveProperty(0);

        [Inject] Wallet _wallet;

        /// <summary>
        /// 次のレベルの値段を計算する
        /// </summary>
        protected double NextPrice()
        {
            // Levels 0 to 4 use fixed prices; higher levels multiply by 100 per level above 4. For
            // example, level 5 gives 30,000,000 × 100 = 3,000,000,000.
            switch (Level.Value)
            {
                case 0:
                    return 100;
                case 1:
                    return 1000;
                case 2:
                    return 30 * 1000;
                case 3:
                    return 900 * 1000;
                case 4:
                    return 27 * 1000 * 1000;

                default:
                    // 30 * 1000 * 1000 is computed as an int, and 30,000,000 fits in range; the
                    // repeated multiplication is done on the double.
                    double v = 30 * 1000 * 1000;
                    var levelDiff = Level.Value - 4;
                    for (var i = 0; i < levelDiff; i++)
                    {
                        v *= 100;
                    }
                    return v;
            }
        }

        void Awake()
        {
            // Level is set before Price because NextPrice reads Level.Value.
            Level.Value = SaveData.PaddleLevel(this.gameObject.name);
            Price.Value = NextPrice();
        }

        public void Buy()
        {
            // The price is captured first because NextPrice later overwrites Price with the next
            // level's cost, and the wallet must be charged the current one.
            var price = Price.Value;
            if (price <= _wallet.Coin.Value)
            {

                Level.Value += 1;
                Price.Value = NextPrice();

                _wallet.Buy(price);
                SaveData.PaddleLevel(this.gameObject.name, Level.Value);

                Debug.Log($"購入 {this.gameObject.name} {price.ToReadableString()}");
                return;
            }

            Debug.LogWarning($"お金が足りないのにクリックされた！！！");
        }
    }

    public class RapidPaddleOption : PaddleOption
    {

    }

    public class SpeedPaddleOption : PaddleOption
    {

    }

    public class WidePaddleOption : PaddleOption
    {

    }
}
