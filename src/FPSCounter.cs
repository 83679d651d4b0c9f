using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

/// <summary>
/// Frames per second, averaged over the last few frames.
/// </summary>
public static class FPSCounter
{
    const int BufferSize = 5;

    static readonly Queue<float> _frameTimes = new Queue<float>();

    public static IObservable<float> Current { get; } = Observable.EveryUpdate()
        .Select(_ => Average(Time.deltaTime))
        .ToReadOnlyReactiveProperty();

    static float Average(float frameTime)
    {
        _frameTimes.Enqueue(frameTime);
        if (_frameTimes.Count > BufferSize) _frameTimes.Dequeue();
        return 1f / _frameTimes.Average();
    }
}
