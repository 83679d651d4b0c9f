// Stand-in for the Unity engine's device side (not Unity's code): time, log, screen, platform,
// camera, input, PlayerPrefs, sprites and sound. The phone's screen, speaker and storage are
// replaced by the host: texts it prints, a clip's name printed, a plain file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        internal static bool inFixedStep;
        public static float time { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static float fixedDeltaTime => 0.02f;
        public static float deltaTime => inFixedStep ? fixedDeltaTime : Engine.FrameTime;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("error: " + message);
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
        public static Rect safeArea = new(0, 0, 1080, 1920);
    }

    public enum RuntimePlatform
    {
        LinuxPlayer,
        Android,
        IPhonePlayer,
    }

    public static class Application
    {
        /// <summary>A setting of the host: which phone the game runs on.</summary>
        public static RuntimePlatform platform = RuntimePlatform.Android;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        Vector2 HalfView => new(orthographicSize * Screen.width / Screen.height, orthographicSize);

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var pos = transform.position;
            return new Vector3(pos.x + (p.x / Screen.width * 2 - 1) * HalfView.x, pos.y + (p.y / Screen.height * 2 - 1) * HalfView.y, pos.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var d = w - transform.position;
            return new Vector3((d.x / HalfView.x + 1) / 2 * Screen.width, (d.y / HalfView.y + 1) / 2 * Screen.height, d.z);
        }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? worldPoint : cam.WorldToScreenPoint(worldPoint);

        /// <summary>Projects the screen point onto the rectangle's plane.</summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            var p = cam == null ? (Vector3)screenPoint : cam.ScreenToWorldPoint(screenPoint);
            worldPoint = new Vector3(p.x, p.y, rect.position.z);
            return true;
        }
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
    }

    public static class Input
    {
        static Touch? _touch;

        /// <summary>The host's finger: down at a screen point, or lifted with null.</summary>
        public static void SetTouch(Vector2? screenPoint) =>
            _touch = screenPoint is Vector2 p ? new Touch { fingerId = 0, position = p } : null;

        public static int touchCount => _touch == null ? 0 : 1;
        public static Touch GetTouch(int index) => _touch.Value;
        public static bool GetMouseButton(int button) => button == 0 && _touch != null;
        public static Vector3 mousePosition => _touch?.position ?? Vector2.zero;
    }

    /// <summary>Strings kept in one JSON file, written at once; the path is a setting.</summary>
    public static class PlayerPrefs
    {
        public static string FilePath = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "playerprefs.json";

        static Dictionary<string, string> Read() =>
            File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new();

        public static string GetString(string key, string defaultValue = "") => Read().TryGetValue(key, out var v) ? v : defaultValue;

        public static void SetString(string key, string value)
        {
            var all = Read();
            all[key] = value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(all));
        }

        public static void DeleteAll() => File.Delete(FilePath);
    }

    public class Sprite : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Vector2 size = Vector2.one;
    }

    public class AudioClip : Object { }

    /// <summary>The speaker: a clip played is printed by name.</summary>
    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) => Console.WriteLine($"(sound) {clip.name}");
    }
}
