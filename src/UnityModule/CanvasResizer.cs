using UnityEngine;
using UnityEngine.UI;

namespace UnityModule
{
    /// <summary>
    /// Fits the canvas to the screen: a screen taller than the reference matches its width, a
    /// wider one its height, so the layout is never cut off.
    /// </summary>
    [RequireComponent(typeof(CanvasScaler))]
    public class CanvasResizer : MonoBehaviour
    {
        public void Resize()
        {
            var scaler = GetComponent<CanvasScaler>();
            var reference = scaler.referenceResolution;
            var screenAspect = (float)Screen.height / Screen.width;
            scaler.matchWidthOrHeight = screenAspect > reference.y / reference.x ? 0 : 1;
        }
    }
}
