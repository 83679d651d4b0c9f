using MoreMountains.NiceVibrations;
using UnityEngine;

/// <summary>
/// Haptic feedback, only while vibration is switched on in the settings.
/// </summary>
public class VibrationManager : MonoBehaviour
{
    public void TriggerSelection() => Haptic(HapticTypes.Selection);

    public void TriggerLightImpact() => Haptic(HapticTypes.LightImpact);

    void Haptic(HapticTypes type)
    {
        if (SaveData.EnableVibration)
        {
            MMVibrationManager.Haptic(type);
        }
    }
}
