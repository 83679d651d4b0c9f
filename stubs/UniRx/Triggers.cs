// Stand-in for UniRx.Triggers (not its code): trigger components that turn engine messages and
// pointer events into observables.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UniRx.Triggers
{
    public class ObservableUpdateTrigger : MonoBehaviour
    {
        internal readonly Subject<Unit> Fired = new();
        void Update() => Fired.OnNext(Unit.Default);
    }

    public class ObservableFixedUpdateTrigger : MonoBehaviour
    {
        internal readonly Subject<Unit> Fired = new();
        void FixedUpdate() => Fired.OnNext(Unit.Default);
    }

    public class ObservableTrigger2DTrigger : MonoBehaviour
    {
        internal readonly Subject<Collider2D> Fired = new();
        void OnTriggerEnter2D(Collider2D other) => Fired.OnNext(other);
    }

    public class ObservableCollision2DTrigger : MonoBehaviour
    {
        internal readonly Subject<Collision2D> Fired = new();
        void OnCollisionEnter2D(Collision2D other) => Fired.OnNext(other);
    }

    public class ObservablePointerClickTrigger : MonoBehaviour, IPointerClickHandler
    {
        internal readonly Subject<PointerEventData> Fired = new();
        public void OnPointerClick(PointerEventData e) => Fired.OnNext(e);
    }

    public class ObservableEventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        readonly Subject<PointerEventData> _down = new();
        readonly Subject<PointerEventData> _up = new();
        public void OnPointerDown(PointerEventData e) => _down.OnNext(e);
        public void OnPointerUp(PointerEventData e) => _up.OnNext(e);
        public IObservable<PointerEventData> OnPointerDownAsObservable() => _down;
        public IObservable<PointerEventData> OnPointerUpAsObservable() => _up;
    }

    public static class ObservableTriggerExtensions
    {
        static T Trigger<T>(Component c) where T : MonoBehaviour => c.GetComponent<T>() ?? c.gameObject.AddComponent<T>();

        public static IObservable<Unit> UpdateAsObservable(this Component c) => Trigger<ObservableUpdateTrigger>(c).Fired;
        public static IObservable<Unit> FixedUpdateAsObservable(this Component c) => Trigger<ObservableFixedUpdateTrigger>(c).Fired;
        public static IObservable<Collider2D> OnTriggerEnter2DAsObservable(this Component c) => Trigger<ObservableTrigger2DTrigger>(c).Fired;
        public static IObservable<Collision2D> OnCollisionEnter2DAsObservable(this Component c) => Trigger<ObservableCollision2DTrigger>(c).Fired;
        public static IObservable<PointerEventData> OnPointerClickAsObservable(this UIBehaviour c) => Trigger<ObservablePointerClickTrigger>(c).Fired;
    }
}
