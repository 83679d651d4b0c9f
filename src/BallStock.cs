/*
 * Keeps one BallStatus component for each ball master, made in Awake and looked up by master.
 * BallManager draws from it through NextBall, Reset clears the per-level use counts, Buy spends
 * wallet coins on upgrades, and GetMaxPower gives the highest power among owned balls.
 */
using System.Collections.Generic;
using System.Linq;
using Balls;
using naichilab.Scripts.Extensions;
using UnityEngine;
using Zenject;

public class BallStock : MonoBehaviour
{
    [Inject]
    DiContainer _container;

    [Inject]
    BallMasters _ballMasters;

    [Inject]
    Wallet _wallet;

    Dictionary<BallMaster, BallStatus> _ballStatuses;

    private void Awake()
    {
        _ballStatuses = new();

        foreach (var b in _ballMasters.Items)
        {
            // Injection must come before Initialize, which reads the injected config.
            var status = gameObject.AddComponent<BallStatus>();
            _container.Inject(status);
            status.Initialize(b);
            _ballStatuses.Add(b,status);
        }

    }

    public bool AnyBallBought => _ballStatuses.Values.Any(st => st.Quantity.Value > 0);

    //持ってるボールの中で一番威力の高いもの。ショップのアップグレードでのフィーバー判定に使う
    public double GetMaxPower()
    {
        // Only ball types that have been bought count; if none have, the result is 0.
        var hasBallStatuses = _ballStatuses.Values.Where(st => st.Quantity.Value > 0).ToList();
        if (hasBallStatuses.Any())
            return hasBallStatuses.Max(st => st.Power.Value);
        else
            return 0d;
    }

    
    
    public BallStatus GetBallStatus(BallMaster m) => _ballStatuses[m];

    public void Reset()
    {
        foreach (var entrie in _ballStatuses)
        {
            entrie.Value.UsedInLevel.Value = 0;
        }
    }

    public BallMaster NextBall()
    {
        // Takes the last status, in the dictionary's order, that still has an unused ball. With
        // quantities A=2 and B=1, successive calls return B, A, A, then null.
        var s = _ballStatuses.Values.Reverse().FirstOrDefault(st => st.UsedInLevel.Value < st.Quantity.Value);
        if (s != null)
        {
            s.UsedInLevel.Value++;
            return s._ballMaster;
        }
            
        return null;
    }

    public void Buy(BallMaster m)
    {
        var status = _ballStatuses[m];

        var nextPrice = status.NextPrice.Value;

        // Affordability is checked again here, so a purchase that can't be paid leaves the
        // quantity unchanged.
        if (nextPrice <= _wallet.Coin.Value)
        {
            Debug.Log($"購入 {nextPrice.ToReadableString()}");
            // The price was read before this increment, so the wallet is charged the price shown
            // at the time of the click.
            status.Quantity.Value ++;
            _wallet.Buy(nextPrice);
        }
        else
        {
            Debug.LogWarning("お金が足りないのにクリックされた！！！");
        }

    }
}
