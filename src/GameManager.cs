/*
 * Runs the level loop. Start prepares the screen, loads the wallet and level, and starts a level.
 * A merged stream of "no blocks left" and "time up" then stops the timer, waits one second, moves
 * up or down a level and starts again. The away bonus is computed from the time since
 * SaveData.LastUpdated and the current level's block life. It is offered at start and when the app
 * returns from the background.
 */
using Balls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using Zenject;
using System.Numerics;
using Sirenix.OdinInspector;
using UnityModule;
using naichilab.Scripts.Extensions;

public class GameManager : MonoBehaviour
{
    [Inject] Config.GameConfig _config;
    [Inject] BlockManager _blockManager;
    [Inject] BallStock _ballStock;
    [Inject] BallManager _ballManager;
    [Inject] Balls.BallMasters _ballMasters;
    [Inject] Paddle _paddle;
    [Inject] WallManager _wallManager;
    [Inject] UnityModule.CanvasResizer _canvasResizer;
    [Inject] LevelManager _levelManager;
    [Inject] Wallet _wallet;
    [Inject] AdsManager _adsManager;
    [Inject] GetStockDialogPresenter _getStockDialog;
    [Inject] TabController _tabController;
    [Inject] SePlayer _sePlayer;
    [Inject] VibrationManager _vibrationManager;

    void Start()
    {
        // Canvas size and safe areas are applied before the walls are positioned.
        _canvasResizer.Resize();

        var safeAreaBounds = _canvasResizer.GetComponentsInChildren<SafeAreaBounds>();
        foreach (var b in safeAreaBounds) b.ApplySafeArea();

        _wallManager.AdjustWallPosition();

        _wallet.LoadFromSave();

        _levelManager.Initialize(SaveData.Level);

        StartCoroutine(StartLevel());

        var clearIfBlockIsEmpty = _blockManager.HasAnyBlock
            .Select(b => !b)
            .Where(b => b == true)
            .Select(_ => Unit.Default);

        // SkipLatestValueOnSubscribe drops the value current at subscription, so only a later
        // switch to true ends the level.
        var clearIfTimeUp = _levelManager.TimeUp
            .SkipLatestValueOnSubscribe()
            .Where(b => b == true)
            .Select(_ => Unit.Default);

        // The outcome counts as a clear when RemainTime is still above 0, which advances a level.
        // Otherwise the player goes back one level.
        Observable.Merge(clearIfBlockIsEmpty, clearIfTimeUp)
            .Do(_ => _levelManager.TimerStop())
            .Select(_ => _levelManager.RemainTime.Value > 0)
            .Do(isClear =>
            {
                Debug.Log(isClear ? "クリア" : "時間切れ");
            })
            .Delay(TimeSpan.FromSeconds(1))
            .Subscribe(isClear =>
            {
                if (isClear) _levelManager.NextLevel(); else _levelManager.PrevLevel();

                StartCoroutine(StartLevel());
            })
            .AddTo(gameObject);


        GainSleepBonus();
    }

    /// <summary>
    /// Destroys balls, then blocks, each as a nested coroutine, and generates the new grid. Only
    /// after that does it reset the stock, start the timer and set StandByOK.
    /// </summary>
    IEnumerator StartLevel()
    {
        var destroyBalls = _ballManager.DestroyAllBalls();
        var destroyBlocks = _blockManager.DestroyAllBlocks();

        yield return destroyBalls;
        yield return destroyBlocks;

        yield return _blockManager.Generate();

        _ballStock.Reset();

        _levelManager.TimerStart();
        _ballManager.StandByOK = true;
    }

    public void GetCoinButtonPressed()
    {
        _sePlayer.PlayClickSound();
        _vibrationManager.TriggerSelection();

        // From level 5, with a rewarded ad ready, the stock dialog opens. Otherwise StockToCoin(1)
        // runs at once.
        if (_levelManager.Level.Value>= 5 && _adsManager.IsRewardedAdsReady)
        {
            _getStockDialog.ShowStockDialog();
        }
        else
        {
            _wallet.StockToCoin(1);
        }
    }

    /// <summary>
    /// On pause, a pending away bonus is paid out as coins and its dialog is hidden. LastUpdated is
    /// stamped unless the dialog is still showing. On resume, the bonus is computed only when no
    /// dialog is open.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            Debug.Log("バックグランドに移行したよ");

            if (_getStockDialog.AwayBonus > 0)
            {
                Debug.Log($"ボーナス未取得なので取得しておきます {_getStockDialog.AwayBonus.ToReadableString()}");
                _wallet.AddCoin(_getStockDialog.AwayBonus);
                _getStockDialog.Hide();
            }
            if (_getStockDialog.IsDisplaying == false)
            {
                SaveData.LastUpdated = DateTime.Now;
            }
        }
        else
        {
            Debug.Log("バックグランドから復帰したよ");
            if (_getStockDialog.IsDisplaying == false)
            {
                GainSleepBonus();
            }
        }
    }

    public void GainSleepBonus()
    {
        var lastUpdated = SaveData.LastUpdated;
        var now = DateTime.Now;
        var blockLife = BlockLife.Get(_levelManager.Level.Value);

        var diffSec = (float)(now - lastUpdated).TotalSeconds;

        // The bonus is elapsed seconds times block life over 300: 600 seconds at a level with life
        // 80 gives 600 x 80 / 300 = 160.
        var bonus = diffSec * blockLife / 300;

        Debug.Log($"最終{lastUpdated}, 現在{now}, 経過秒数 {diffSec} Power {blockLife} Bonus {bonus}");

        // Shown only above level 5 and after at least 5 seconds away. LastUpdated is cleared once
        // the dialog is shown.
        if (_levelManager.Level.Value > 5 && diffSec >= 5)
        {
            _getStockDialog.ShowAwayBonusDialog(bonus);

            SaveData.ClearLastUpdated();
        }
    }
}
