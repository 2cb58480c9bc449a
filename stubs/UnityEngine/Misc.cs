// Stand-in for Unity's Time, PlayerPrefs, Input, Physics, Camera, Canvas, Screen, Application, Resources, Debug, assets, attributes and SceneManagement.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        internal static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float dt)
        {
            frameCount++;
            deltaTime = dt * timeScale;
            time += deltaTime;
            // Grows by the step the host passes in, not by wall-clock time as in Unity.
            realtimeSinceStartup += dt;
        }

        internal static void ResetClock()
        {
            deltaTime = time = realtimeSinceStartup = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    // Kept in memory; the file (one JSON object of ints, floats and strings) is read when the host sets its path.
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store _store = new Store();

        internal static void Load(string path)
        {
            _store = path != null && File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
        }

        public static void Save()
        {
            if (EngineHost.playerPrefsPath != null)
            {
                File.WriteAllText(EngineHost.playerPrefsPath, JsonSerializer.Serialize(_store));
            }
        }

        static void Remove(string key)
        {
            _store.ints.Remove(key);
            _store.floats.Remove(key);
            _store.strings.Remove(key);
        }

        public static int GetInt(string key, int defaultValue = 0) => _store.ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => _store.floats.TryGetValue(key, out float v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => _store.strings.TryGetValue(key, out string v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            Remove(key);
            _store.ints[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            Remove(key);
            _store.floats[key] = value;
        }

        public static void SetString(string key, string value)
        {
            Remove(key);
            _store.strings[key] = value;
        }

        public static bool HasKey(string key) => _store.ints.ContainsKey(key) || _store.floats.ContainsKey(key) || _store.strings.ContainsKey(key);
        public static void DeleteKey(string key) => Remove(key);
        public static void DeleteAll() => _store = new Store();
    }

    public enum KeyCode
    {
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
    }

    // One frame of input from EngineHost.Tap / PressKey.
    public static class Input
    {
        /// <summary>
        /// Always the screen centre, unlike Unity, which reports the real pointer position.
        /// </summary>
        public static Vector3 mousePosition => new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        public static bool GetMouseButtonDown(int button) => button == 0 && EngineHost._tapped != null;
        public static bool GetKeyDown(KeyCode key) => EngineHost._keysDown.Contains(key);
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Transform transform { get; internal set; }
    }

    public static class Physics
    {
        // Hits the object the host taps this frame.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            // The ray and maxDistance are ignored, so whatever object was tapped counts as hit,
            // where Unity tests colliders along the ray.
            GameObject target = EngineHost._tapped;
            hitInfo = new RaycastHit { transform = target != null ? target.transform : null };
            return target != null;
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                {
                    if (c.tag == "MainCamera")
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public Ray ScreenPointToRay(Vector3 position) => new Ray(new Vector3(position.x, position.y, transform.position.z), new Vector3(0f, 0f, 1f));
        /// <summary>
        /// Both conversions return the point unchanged, while Unity projects it through the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
    }

    public class Canvas : Behaviour
    {
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920, where Unity reports the size of the actual display.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public enum RuntimePlatform
    {
        Android = 11,
        LinuxPlayer = 13,
    }

    public static class Application
    {
        public static bool isPlaying => true;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// Only writes the link to standard output, while Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }

    // No assets ship with the stand-in.
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => null;

        public static void UnloadAsset(Object assetToUnload)
        {
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
    }

    public class Texture2D : Object
    {
        /// <summary>
        /// Width and height are ignored, and no pixel data is kept.
        /// </summary>
        public Texture2D(int width, int height)
        {
        }
    }

    // A blank placeholder image.
    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Additive,
    }

    public static class SceneManager
    {
        // Runs the host's builder for the scene at once; the operation is done after it.
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!EngineHost.TryGetScene(sceneName, out Action build))
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings.");
            }
            else
            {
                EngineHost.LoadScene(build);
            }
            return new AsyncOperation { isDone = true, progress = 1f };
        }
    }
}
