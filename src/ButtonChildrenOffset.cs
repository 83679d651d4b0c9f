/*
 * Gives a button a pressed look. At Start it records the anchored position of each RectTransform
 * below this object. It shifts them all by _offset on pointer down and restores the recorded
 * positions on pointer up.
 */
using System.Collections.Generic;
using naichilab.Extensions;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

/// <summary>
/// ボタンオブジェクトの子階層の座標をクリック時にオフセットする
/// 影になる子オブジェクトを下に下げて立体的な表現をいれる
/// </summary>
public class ButtonChildrenOffset : MonoBehaviour
{
    [SerializeField] Vector2 _offset = new Vector2(0, -4);


    void Start()
    {
        var offsetTargets = gameObject.GetComponentsInChildrenWithoutSelf<RectTransform>();
        var defaultPosDict = new Dictionary<RectTransform, Vector2>();
        foreach (var t in offsetTargets)
        {
            defaultPosDict.Add(t, t.anchoredPosition);
        }

        var obs = gameObject.AddComponent<ObservableEventTrigger>();

        // Both handlers do nothing while this component is disabled, which ButtonPresenter does
        // for a disabled button.
        obs.OnPointerDownAsObservable()
            .Where(_ => enabled == true)
            .Subscribe(_ =>
            {
                foreach (var t in offsetTargets)
                {
                    t.anchoredPosition += _offset;
                }
            })
            .AddTo(gameObject);

        obs.OnPointerUpAsObservable()
            .Where(_ => enabled == true)
            .Subscribe(_ =>
            {
                foreach (var t in offsetTargets)
                {
                    // Restores the stored positions rather than subtracting the offset, so the
                    // rest position stays the one recorded at Start.
                    t.anchoredPosition = defaultPosDict[t];
                }
            })
            .AddTo(gameObject);
    }
}
