// Stand-in for Unity's UI, EventSystem, Analytics and TextMesh Pro (not their code): the members the
// game's scripts call. Nothing is drawn; the host prints texts and buttons instead. Analytics
// events are printed, standing in for the analytics service.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<Action> _listeners = new();
        public void AddListener(Action a) => _listeners.Add(a);
        public void RemoveListener(Action a) => _listeners.Remove(a);
        public void Invoke() => _listeners.ToList().ForEach(a => a());
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class PointerEventData { }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData e); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData e); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData e); }

    public class EventSystem
    {
        public static EventSystem current { get; } = new();

        GameObject _pressed;

        /// <summary>Whether the pointer that is down went down on a UI object.</summary>
        public bool IsPointerOverGameObject() => _pressed != null;
        public bool IsPointerOverGameObject(int pointerId) => IsPointerOverGameObject();

        /// <summary>A tap: pointer down, up and click sent to the object's active handlers.</summary>
        public bool Click(GameObject target)
        {
            if (target == null || !target.activeInHierarchy) return false;
            var e = new PointerEventData();
            _pressed = target;
            try
            {
                Handlers<IPointerDownHandler>(target).ForEach(h => h.OnPointerDown(e));
                Handlers<IPointerUpHandler>(target).ForEach(h => h.OnPointerUp(e));
                Handlers<IPointerClickHandler>(target).ForEach(h => h.OnPointerClick(e));
            }
            finally
            {
                _pressed = null;
            }
            return true;
        }

        static List<T> Handlers<T>(GameObject go) =>
            go.GetComponents<T>().Where(h => (h as Behaviour)?.enabled != false).ToList();
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : Events.UnityEvent { }

        public ButtonClickedEvent onClick = new();

        public void OnPointerClick(PointerEventData e)
        {
            if (interactable) onClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        float _value;
        /// <summary>
        /// The value is clamped to 0 to 1 because this stub has no minValue or maxValue, which in
        /// Unity set the range and default to 0 and 1.
        /// </summary>
        public float value { get => _value; set => _value = Mathf.Clamp01(value); }
    }

    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution = new(1080, 1920);
        public float matchWidthOrHeight;
    }
}

namespace UnityEngine.Analytics
{
    public static class AnalyticsEvent
    {
        static void Send(string name, params object[] values) => Console.WriteLine($"(analytics) {name} {string.Join(" ", values)}");

        public static void AdOffer(bool rewarded, string network, string placementId) => Send(nameof(AdOffer), rewarded, network, placementId);
        public static void AdStart(bool rewarded, string network, string placementId) => Send(nameof(AdStart), rewarded, network, placementId);
        public static void AdComplete(bool rewarded, string network, string placementId) => Send(nameof(AdComplete), rewarded, network, placementId);
        public static void LevelStart(string level) => Send(nameof(LevelStart), level);
        public static void LevelComplete(string level) => Send(nameof(LevelComplete), level);
        public static void LevelFail(string level) => Send(nameof(LevelFail), level);
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text = "";
    }
}
