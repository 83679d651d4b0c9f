// Stand-ins for outside libraries and services (not their code):
// - Sirenix.OdinInspector: the inspector attributes; the host presses [Button] methods by label.
// - DG.Tweening.DOTweenAnimation: the tween engine only animates what is drawn; DORestart does nothing.
// - MoreMountains.NiceVibrations: the phone's haptics, printed.
// - AppLovin: the ad SDK; an ad loads at once once the SDK is initialized, showing uses it up, and
//   each step is sent to the listener object as onAppLovinEventReceived by SendMessage.
using System;
using UnityEngine;

namespace Sirenix.OdinInspector
{
    public enum ButtonSizes { Small, Medium, Large }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ButtonAttribute : Attribute
    {
        public string Name { get; }
        public ButtonAttribute(string name) => Name = name;
        public ButtonAttribute(string name, ButtonSizes size) => Name = name;
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class ShowInInspectorAttribute : Attribute { }
}

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public void DORestart() { }
    }
}

namespace MoreMountains.NiceVibrations
{
    public static class MMVibrationManager
    {
        public static void Haptic(HapticTypes type) => Console.WriteLine($"(haptic) {type}");
    }
}

public static class AppLovin
{
    static bool _initialized;
    static string _listener;
    static bool _rewardedReady;
    static bool _interstitialReady;

    public static void SetSdkKey(string key) { }

    public static void InitializeSdk() => _initialized = true;

    public static void SetUnityAdListener(string gameObjectName) => _listener = gameObjectName;

    static void Send(string ev) => GameObject.Find(_listener)?.SendMessage("onAppLovinEventReceived", ev);

    public static void LoadRewardedInterstitial()
    {
        _rewardedReady = _initialized;
        Send(_initialized ? "LOADEDREWARDED" : "LOADREWARDEDFAILED");
    }

    public static bool IsIncentInterstitialReady() => _rewardedReady;

    public static void ShowRewardedInterstitial()
    {
        if (!_rewardedReady) return;
        _rewardedReady = false;
        Send("DISPLAYEDREWARDED");
        Send("REWARDAPPROVEDINFO");
        Send("HIDDENREWARDED");
    }

    public static void PreloadInterstitial()
    {
        _interstitialReady = _initialized;
        Send(_initialized ? "LOADEDINTER" : "LOADINTERFAILED");
    }

    public static void ShowInterstitial()
    {
        if (!_interstitialReady) return;
        _interstitialReady = false;
        Send("DISPLAYEDINTER");
        Send("HIDDENINTER");
    }
}
