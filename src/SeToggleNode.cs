/*
 * Binds the toggle to SaveData.EnableSE; saving first means the click sound stays silent when
 * sound is switched off.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using Zenject;

public class SeToggleNode : ToggleNode
{
    [Inject] SePlayer _sePlayer;
    [Inject] VibrationManager _vibrationManager;

    protected override bool IsOn => SaveData.EnableSE;

    protected override void OnToggleChanged(bool value)
    {
        SaveData.EnableSE = value;

        _sePlayer.PlayClickSound();
        _vibrationManager.TriggerSelection();
    }
}
