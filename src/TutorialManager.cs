/*
 * Shows one of three hint images, chosen by the player's progress, until the tutorial ends and
 * then destroys its own GameObject. The tutorial ends once the level reaches 5 or the first ball
 * in BallMasters has a quantity of at least 2. A per-frame loop hides all hints and destroys the
 * object once the tutorial has ended. Otherwise it points a player who has never bought a ball to
 * the ball tab, and while the first ball's quantity is 1 or less it chooses a hint by what the
 * player can afford.
 */
using System;
using System.Linq;
using Balls;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// チュートリアルを行う
/// </summary>
public class TutorialManager : MonoBehaviour
{
    [Inject] private LevelManager _levelManager;
    [Inject] private BallStock _ballStock;
    [Inject] private TabController _tabController;
    [Inject] private BallMasters _ballMasters;
    [Inject] private Wallet _wallet;

    [SerializeField] private Image tutorial1;
    [SerializeField] private Image tutorial2;
    [SerializeField] private Image tutorial3;

    private ReactiveProperty<bool> IsInTutorial = new BoolReactiveProperty(true);

    /// <summary>
    /// The ball tab is recognised only by its GameObject name.
    /// </summary>
    private bool IsOpenBallTab => _tabController.CurrentTab.gameObject.name == "tab2_ball";

    private void Awake()
    {
        // All hints are hidden in Awake, so none shows before the first frame decides.
        tutorial1.gameObject.SetActive(false);
        tutorial2.gameObject.SetActive(false);
        tutorial3.gameObject.SetActive(false);
    }

    void Start()
    {
        // TIPS
        this.UpdateAsObservable()
            .Where(_ => _levelManager.Level.Value >= 5)
            .Take(1)
            .Subscribe(_ =>
            {
                IsInTutorial.Value = false;
            })
            .AddTo(gameObject);

        // Fetched once in Start; each frame then reads the live reactive values of this same
        // status object.
        var firstBallStatus = _ballStock.GetBallStatus(_ballMasters.Items.First());
        this.UpdateAsObservable()
            .Where(_ => firstBallStatus.Quantity.Value >= 2)
            .Take(1)
            .Subscribe(_ =>
            {
                IsInTutorial.Value = false;
            })
            .AddTo(gameObject);

        this.UpdateAsObservable()
            .Subscribe(_ =>
            {
                if (!IsInTutorial.Value)
                {
                    // 終了
                    tutorial1.gameObject.SetActive(false);
                    tutorial2.gameObject.SetActive(false);
                    tutorial3.gameObject.SetActive(false);
                    Debug.Log("チュートリアル終了2");
                    // Destroying the object also disposes every subscription tied to it by AddTo,
                    // so this loop stops.
                    Destroy(gameObject);
                    return;
                }

                // Hint 1 shows outside the ball tab and hint 2 on it, steering the player to the
                // ball tab.
                if (!_ballStock.AnyBallBought)
                {
                    // ボール市場で購入する1度も購入したことがない
                    tutorial1.gameObject.SetActive(!IsOpenBallTab);
                    tutorial2.gameObject.SetActive(IsOpenBallTab);
                    tutorial3.gameObject.SetActive(false);
                    return;
                }

                if (firstBallStatus.Quantity.Value <= 1)
                {
                    tutorial1.gameObject.SetActive(false);
                    tutorial2.gameObject.SetActive(false);

                    // Example: price 100, coins 80 and stock 30. Coins alone fall short, but 110 ≥
                    // 100 shows hint 3. At a stock of 10 neither branch runs, and only hints 1 and
                    // 2 are hidden here.
                    var price = firstBallStatus.NextPrice.Value;
                    var isDefultMoneyEnough = _wallet.Coin.Value >= price;
                    var isStockMoneyEnough = _wallet.Coin.Value + _wallet.Stock.Value >= price;

                    if (isDefultMoneyEnough)
                    {
                        tutorial1.gameObject.SetActive(!IsOpenBallTab);
                        tutorial2.gameObject.SetActive(IsOpenBallTab);
                        tutorial3.gameObject.SetActive(false);
                    }
                    else if (isStockMoneyEnough)
                    {
                        // 塵で買えるよ
                        tutorial1.gameObject.SetActive(false);
                        tutorial2.gameObject.SetActive(false);
                        tutorial3.gameObject.SetActive(true);
                    }
                    return;
                }
            })
            .AddTo(gameObject);
    }
}
