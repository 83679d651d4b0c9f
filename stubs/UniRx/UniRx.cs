// Stand-in for UniRx (not its code): reactive properties, subjects and the operators the game's
// scripts call, handing on to System.Reactive. Delay waits game time and calls back in the frame
// loop; AddTo ends a subscription when its GameObject is destroyed.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rx = System.Reactive.Linq.Observable;
using RxObserver = System.Reactive.Observer;

namespace UniRx
{
    public struct Unit : IEquatable<Unit>
    {
        public static readonly Unit Default = new();
        public bool Equals(Unit other) => true;
        public override string ToString() => "()";
    }

    public sealed class Subject<T> : IObserver<T>, IObservable<T>
    {
        readonly System.Reactive.Subjects.Subject<T> _subject = new();
        public void OnNext(T value) => _subject.OnNext(value);
        public void OnError(Exception error) => _subject.OnError(error);
        public void OnCompleted() => _subject.OnCompleted();
        public IDisposable Subscribe(IObserver<T> observer) => _subject.Subscribe(observer);
    }

    public sealed class SingleAssignmentDisposable : IDisposable
    {
        IDisposable _inner;
        bool _disposed;

        public IDisposable Disposable
        {
            get => _inner;
            set
            {
                _inner = value;
                if (_disposed) value?.Dispose();
            }
        }

        public void Dispose()
        {
            _disposed = true;
            _inner?.Dispose();
        }
    }

    public interface IReadOnlyReactiveProperty<T> : IObservable<T>
    {
        T Value { get; }
        bool HasValue { get; }
    }

    /// <summary>Notifies only on change, and gives its value to each new subscriber.</summary>
    [Serializable]
    public class ReactiveProperty<T> : IReadOnlyReactiveProperty<T>, ISerializedByValue
    {
        T _value;
        readonly System.Reactive.Subjects.Subject<T> _changed = new();

        public ReactiveProperty() { }
        public ReactiveProperty(T initialValue) => _value = initialValue;

        public T Value
        {
            get => _value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(_value, value)) return;
                _value = value;
                _changed.OnNext(value);
            }
        }

        public bool HasValue => true;

        public IDisposable Subscribe(IObserver<T> observer)
        {
            observer.OnNext(_value);
            return _changed.Subscribe(observer);
        }

        public object CloneValue()
        {
            var copy = (ReactiveProperty<T>)Activator.CreateInstance(GetType());
            copy._value = _value;
            return copy;
        }
    }

    [Serializable] public class IntReactiveProperty : ReactiveProperty<int> { public IntReactiveProperty() { } public IntReactiveProperty(int v) : base(v) { } }
    [Serializable] public class DoubleReactiveProperty : ReactiveProperty<double> { public DoubleReactiveProperty() { } public DoubleReactiveProperty(double v) : base(v) { } }
    [Serializable] public class FloatReactiveProperty : ReactiveProperty<float> { public FloatReactiveProperty() { } public FloatReactiveProperty(float v) : base(v) { } }
    [Serializable] public class BoolReactiveProperty : ReactiveProperty<bool> { public BoolReactiveProperty() { } public BoolReactiveProperty(bool v) : base(v) { } }
    [Serializable] public class StringReactiveProperty : ReactiveProperty<string> { public StringReactiveProperty() { } public StringReactiveProperty(string v) : base(v) { } }

    /// <summary>Subscribes to its source at once; holds the latest value, and notifies only on change.</summary>
    public class ReadOnlyReactiveProperty<T> : IReadOnlyReactiveProperty<T>
    {
        T _value;
        readonly System.Reactive.Subjects.Subject<T> _changed = new();

        public ReadOnlyReactiveProperty(IObservable<T> source) => source.Subscribe(RxObserver.Create<T>(Set));

        public ReadOnlyReactiveProperty(IObservable<T> source, T initialValue)
        {
            _value = initialValue;
            HasValue = true;
            source.Subscribe(RxObserver.Create<T>(Set));
        }

        public T Value => _value;
        public bool HasValue { get; private set; }

        void Set(T value)
        {
            if (HasValue && EqualityComparer<T>.Default.Equals(_value, value)) return;
            _value = value;
            HasValue = true;
            _changed.OnNext(value);
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (HasValue) observer.OnNext(_value);
            return _changed.Subscribe(observer);
        }
    }

    public static class Observable
    {
        public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, TR> selector) => Rx.Select(source, selector);
        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.Where(source, predicate);
        public static IObservable<T> DistinctUntilChanged<T>(this IObservable<T> source) => Rx.DistinctUntilChanged(source);
        public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext) => Rx.Do(source, onNext);
        public static IObservable<T> Take<T>(this IObservable<T> source, int count) => Rx.Take(source, count);
        public static IObservable<T> TakeUntil<T, TOther>(this IObservable<T> source, IObservable<TOther> other) => Rx.TakeUntil(source, other);
        public static IObservable<T> SkipWhile<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.SkipWhile(source, predicate);
        public static IObservable<T> Merge<T>(params IObservable<T>[] sources) => Rx.Merge(sources);

        public static IObservable<TR> CombineLatest<T1, T2, TR>(IObservable<T1> left, IObservable<T2> right, Func<T1, T2, TR> selector) =>
            Rx.CombineLatest(left, right, selector);

        /// <summary>Each value is passed on after the given game time, inside the frame loop.</summary>
        public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime) => Rx.Create<T>(observer =>
        {
            var ended = false;
            var subscription = source.Subscribe(RxObserver.Create<T>(
                value => Engine.After((float)dueTime.TotalSeconds, () => { if (!ended) observer.OnNext(value); }),
                observer.OnError));
            return () =>
            {
                ended = true;
                subscription.Dispose();
            };
        });

        /// <summary>Fires once a frame, outside any scene object.</summary>
        public static IObservable<Unit> EveryUpdate() => Rx.Create<Unit>(observer =>
        {
            Action tick = () => observer.OnNext(Unit.Default);
            Engine.EveryUpdate += tick;
            return () => Engine.EveryUpdate -= tick;
        });

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) => source.Subscribe(RxObserver.Create(onNext));

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError) =>
            source.Subscribe(RxObserver.Create(onNext, onError));

        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            Engine.OnDestroyDispose(gameObject, disposable);
            return disposable;
        }

        public static ReadOnlyReactiveProperty<T> ToReadOnlyReactiveProperty<T>(this IObservable<T> source) => new(source);

        public static ReadOnlyReactiveProperty<T> ToReadOnlyReactiveProperty<T>(this IObservable<T> source, T initialValue) => new(source, initialValue);

        public static IObservable<T> SkipLatestValueOnSubscribe<T>(this IReadOnlyReactiveProperty<T> source) =>
            source.HasValue ? Rx.Skip(source, 1) : source;

        public static IObservable<Unit> OnClickAsObservable(this Button button) => Rx.Create<Unit>(observer =>
        {
            Action click = () => observer.OnNext(Unit.Default);
            button.onClick.AddListener(click);
            return () => button.onClick.RemoveListener(click);
        });
    }
}
