using UnityEngine;

namespace UnityModule
{
    /// <summary>
    /// Keeps its RectTransform inside the screen's safe area (clear of notches and rounded corners).
    /// </summary>
    public class SafeAreaBounds : MonoBehaviour
    {
        public void ApplySafeArea()
        {
            var rt = GetComponent<RectTransform>();
            var area = Screen.safeArea;
            rt.anchorMin = new Vector2(area.x / Screen.width, area.y / Screen.height);
            rt.anchorMax = new Vector2((area.x + area.width) / Screen.width, (area.y + area.height) / Screen.height);
        }
    }
}
