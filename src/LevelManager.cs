using naichilab.Scripts.Extensions;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using Zenject;

/// <summary>
/// Owns the current level and the per-level countdown timer.
/// </summary>
public class LevelManager : MonoBehaviour
{
    [Inject]
    Config.GameConfig _config;

    [Inject]
    BallStock _ballStock;

    [SerializeField]
    IntReactiveProperty _level = new IntReactiveProperty(0);

    [SerializeField]
    BoolReactiveProperty _timerEnabled = new BoolReactiveProperty(false);

    [SerializeField]
    FloatReactiveProperty _remainTime = new FloatReactiveProperty(0);

    /// <summary>
    /// Level and TimerEnabled build their read-only wrapper on first access and return the same one
    /// later, so callers may re-read them every frame. RemainTime builds a new one on each access,
    /// so its Value is current even while _remainTime is still notifying; callers should keep the
    /// result rather than re-read it.
    /// </summary>
    public ReadOnlyReactiveProperty<int> Level => _levelReadOnly ??= _level.ToReadOnlyReactiveProperty();
    public ReadOnlyReactiveProperty<bool> TimerEnabled => _timerEnabledReadOnly ??= _timerEnabled.ToReadOnlyReactiveProperty();
    public ReadOnlyReactiveProperty<float> RemainTime => _remainTime.ToReadOnlyReactiveProperty();
    ReadOnlyReactiveProperty<int> _levelReadOnly;
    ReadOnlyReactiveProperty<bool> _timerEnabledReadOnly;
    /// <summary>
    /// Emits only when the time-up state flips, not on every tick.
    /// </summary>
    public ReadOnlyReactiveProperty<bool> TimeUp => _remainTime.Select(t => t <= 0).DistinctUntilChanged().ToReadOnlyReactiveProperty();

    public double BlockMaxLife => BlockLife.Get(_level.Value);

    void Start()
    {
        // The countdown waits until the first ball is bought, then ticks only while the timer is
        // enabled.
        this.UpdateAsObservable().SkipWhile(_ => !_ballStock.AnyBallBought).Where(_ => _timerEnabled.Value).Subscribe(_ => _remainTime.Value -= Time.deltaTime).AddTo(gameObject);

        // Every level change, including Initialize, stops the timer and refills it to the full
        // limit.
        _level.Subscribe(lv => {
            _timerEnabled.Value = false;
            _remainTime.Value = _config.LevelTimeLimit;
        }).AddTo(gameObject);
    }

    public void Initialize(int initialLevel)
    {
        _level.Value = initialLevel;
    }

    public void NextLevel()
    {
        UnityEngine.Analytics.AnalyticsEvent.LevelComplete(_level.Value.ToString());
        _level.Value++;
        // Saved after the increment, so a restart resumes at the new level.
        SaveData.Level = _level.Value;
        UnityEngine.Analytics.AnalyticsEvent.LevelStart(_level.Value.ToString());
    }

    public void PrevLevel()
    {
        UnityEngine.Analytics.AnalyticsEvent.LevelFail(_level.Value.ToString());
        _level.Value--;
        // Level never drops below 1 on failure.
        if (_level.Value <= 0) _level.Value = 1;
        SaveData.Level = _level.Value;
        UnityEngine.Analytics.AnalyticsEvent.LevelStart(_level.Value.ToString());
    }

    public void TimerStart()
    {
        _timerEnabled.Value = true;
    }
    
    public void TimerStop()
    {
        _timerEnabled.Value = false;
    }
}
