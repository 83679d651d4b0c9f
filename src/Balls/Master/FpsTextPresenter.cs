/*
 * Shows each value from FPSCounter.Current in this object's TextMeshPro text with one decimal,
 * such as 59.9, until the GameObject is destroyed.
 */
using UnityEngine;
using TMPro;
using UniRx;

namespace Balls.Master
{
    public class FpsTextPresenter : MonoBehaviour
    {
        TextMeshProUGUI _text;

        void Start()
        {
            _text = GetComponent<TextMeshProUGUI>();

            FPSCounter.Current
                .Subscribe(fps =>
                {
                    _text.text = $"{fps:0.0}";
                }).AddTo(gameObject);
        }
    }
}
