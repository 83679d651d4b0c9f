/*
 * Launches balls from the paddle on a timer and tracks the balls that are alive; balls add and
 * remove themselves through Add and Remove. In Start, the first subscription counts time while the
 * level timer runs. It sets StandByOK once the shot interval has passed; that interval comes from
 * the rapid-paddle level and is cut to a third during a rapid boost. The second subscription,
 * while StandByOK is set, takes the next ball from the stock and shoots it, three times during a
 * triple boost. It then clears the flag and resets the timer. If the stock is empty, StandByOK
 * stays set and a ball is shot as soon as one is available.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Balls;
using Config;
using DG.Tweening;
using DG.Tweening.Core.Easing;
using Shop.Paddle;
using Sirenix.OdinInspector;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using Zenject;

public class BallManager : MonoBehaviour
{
    [Inject] DiContainer _container;

    [Inject] BallMasters _ballMasters;
    [Inject] Paddle _paddle;
    [Inject] BallStock _ballStock;

    [Inject]
    LevelManager _levelManager;

    [Inject]
    GameConfig _config;

    [Inject]
    RapidPaddleOption _rapidOption;

    [Inject]
    RewardNodeTriple _tripleBoost;

    [Inject]
    RewardNodeRapid _rapidBoost;

    [SerializeField] GameObject _ballPrefab;

    private List<Ball> _balls = new();

    public bool HasBall => _balls.Any();
    public IEnumerable<Ball> Balls => _balls;

    public void Add(Ball b) => _balls.Add(b);
    public void Remove(Ball b) => _balls.Remove(b);

    CachedEase ShotInterval = new CachedEase(new EaseOutCircular(8f, -7.8f, 30f));

    [Button("Shoot")]
    void Shoot()
    {
        // This editor button shoots the first master without taking a ball from the stock.
        var m = _ballMasters.Items.First();
        Shoot(m);
    }


    //ボール発射をする場所
    void Shoot(BallMaster m)
    {
        //パドルの位置に対応する座標。+0.01しているのは、ボールの産道が発射時にパドルに当たるとよくわからないことになるから、更にちょっと上にずらしてる
        Vector3 spawnPoint = _paddle.transform.position
                             + _paddle.transform.up * (0.01f + m.Radius);

        //パドルを回転させてしまったから、パドルの回転に合わせて、生成するボールの回転も合わせる
        Quaternion spawnRotation = _paddle.transform.rotation;

        //ボールを生成。親を設定することでヒエラルキーの整頓にも使える。
        var go = Instantiate(_ballPrefab, spawnPoint, spawnRotation, transform);

        //ボールの初期化に必要な情報
        _container.InjectGameObjectForComponent<Ball>(go);
        // The injection above must come before Initialize, because Initialize uses the ball's
        // injected manager.
        Ball b = go.GetComponent<Ball>();
        BallStatus status = _ballStock.GetBallStatus(m);
        b.Initialize(status);
    }

    //出撃準備完了してれば出撃する
    public bool StandByOK { get; set; }

    void Start()
    {
        // Starts high, so the first shot is ready as soon as the timer is enabled.
        float spentTimeFromLastShoot = 999f;

        this.UpdateAsObservable()
            .Where(_ => _levelManager.TimerEnabled.Value)
            .Where(_ => !StandByOK)
            .Do(_ => spentTimeFromLastShoot += Time.deltaTime)
            .Select(_ => spentTimeFromLastShoot)
            .Where(spentTime => spentTime >= ShotInterval.Get(_rapidOption.Level.Value) * (_rapidBoost.InBoost.Value ? 0.333d : 1d))
            .Subscribe(_ =>
            {
                StandByOK = true;
            })
            .AddTo(gameObject);


        // NextBall marks a ball as used. A null result means every owned ball has been shot this
        // level, so the ball stays on standby.
        this.UpdateAsObservable()
            .Where(_ => _levelManager.TimerEnabled.Value)
            .Where(_ => StandByOK)
            .Select(_ => _ballStock.NextBall())
            .Where(ball => ball != null)
            .Subscribe(ball =>
            {
                Shoot(ball);

                if (_tripleBoost.InBoost.Value)
                {
                    // The extra two shots use the same master and take nothing more from the
                    // stock.
                    Shoot(ball);
                    Shoot(ball);
                }

                StandByOK = false;
                spentTimeFromLastShoot = 0;
            })
            .AddTo(gameObject);
    }

    /// <summary>
    /// Removes one ball at each end of frame, always at index 0. The loop ends even if balls remove
    /// themselves while it runs.
    /// </summary>
    public IEnumerator DestroyAllBalls()
    {
        while (HasBall)
        {
            var ball = _balls[0];
            Remove(ball);
            Destroy(ball.gameObject);
            yield return new WaitForEndOfFrame();
        }
    }
}
