/*
 * Wraps another IEase and returns the last result again when Get is called with approximately the
 * same t. lastT starts at -1, so the first call computes a value.
 */
using UnityEngine;

namespace DG.Tweening.Core.Easing
{
    /// <summary>
    /// 直前と同じ時刻の値を再計算せずに返すIEase
    /// </summary>
    public class CachedEase : IEase
    {
        IEase _ease;
        float cachedValue;
        float lastT = -1f;

        public CachedEase(IEase ease)
        {
            _ease = ease;
        }

        public float Get(float t)
        {
            if (!Mathf.Approximately(t, lastT))
            {
                cachedValue = _ease.Get(t);
                lastT = t;
            }
            return cachedValue;
        }
    }
}
