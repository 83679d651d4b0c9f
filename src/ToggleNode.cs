/*
 * Subclasses supply IsOn, the stored state, and OnToggleChanged. Start shows the one button that
 * matches IsOn, and each click hides the clicked button, shows its partner and reports the new
 * value.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using Zenject;

/// <summary>
/// On and off are two separate buttons. A click hides the clicked button and shows its partner.
/// </summary>
public abstract class ToggleNode : MonoBehaviour
{
    [SerializeField] private Button _offButton;
    [SerializeField] private Button _onButton;

    private void Start()
    {
        _onButton.gameObject.SetActive(IsOn);
        _offButton.gameObject.SetActive(!IsOn);

        // オフ->オン
        _offButton.OnClickAsObservable()
            .Subscribe(_ =>
            {
                // Visibility changes before the handler runs, so the buttons have already swapped
                // by the time the setting is saved.
                _offButton.gameObject.SetActive(false);
                _onButton.gameObject.SetActive(true);

                OnToggleChanged(true);
            })
            .AddTo(gameObject);

        // オン->オフ
        _onButton.OnClickAsObservable()
            .Subscribe(_ =>
            {
                _onButton.gameObject.SetActive(false);
                _offButton.gameObject.SetActive(true);

                OnToggleChanged(false);
            })
            .AddTo(gameObject);

    }

    /// <summary>
    /// Read only in Start, so later changes to the stored value don't update the buttons.
    /// </summary>
    protected abstract bool IsOn { get; }

    protected abstract void OnToggleChanged(bool value);
}
