/*
 * Binds the toggle to SaveData.EnableVibration, saving the new value before the click sound and
 * the selection vibration play.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using Zenject;

public class ViberationToggleNode : ToggleNode
{
    [Inject] SePlayer _sePlayer;
    [Inject] VibrationManager _vibrationManager;

    protected override bool IsOn => SaveData.EnableVibration;

    protected override void OnToggleChanged(bool value)
    {
        SaveData.EnableVibration = value;

        _sePlayer.PlayClickSound();
        _vibrationManager.TriggerSelection();
    }
}
