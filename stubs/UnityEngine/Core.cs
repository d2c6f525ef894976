// Stand-in for the Unity engine's value types, time, input, platform, storage, resources and built-in components.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
        public static Vector3 operator /(Vector3 a, float f) => new Vector3(a.x / f, a.y / f, a.z / f);

        public static float Distance(Vector3 a, Vector3 b)
        {
            var d = a - b;
            return MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion identity => new Quaternion();

        public static Quaternion Euler(Vector3 euler) => new Quaternion { eulerAngles = euler };
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Mathf
    {
        public const float Deg2Rad = MathF.PI / 180;

        public static int Abs(int value) => Math.Abs(value);

        public static float Tan(float f) => MathF.Tan(f);
    }

    public static class Time
    {
        internal static double now, sinceLoad;

        public static float timeScale = 1;
        /// <summary>
        /// Every frame lasts the fixed frameTime here, scaled by timeScale, whereas Unity measures
        /// the real time between frames.
        /// </summary>
        public static float deltaTime => Engine.frameTime * timeScale;
        public static float time => (float)now;
        public static float timeSinceLevelLoad => (float)sinceLoad;
    }

    public enum KeyCode { T }

    public static class Input
    {
        /// <summary>
        /// Always false in this stub, so no key ever registers; Unity returns true in the frame the
        /// key goes down.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => false;
    }

    public enum RuntimePlatform { WindowsEditor, OSXEditor, LinuxPlayer }

    public static class Application
    {
        /// <summary>
        /// Fixed here; Unity reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory for this process and are lost on exit, unlike Unity, which
        /// keeps them in persistent storage.
        /// </summary>
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static string GetString(string key) => values.TryGetValue(key, out var v) && v is string s ? s : string.Empty;

        public static void SetString(string key, string value) => values[key] = value;

        public static void SetInt(string key, int value) => values[key] = value;
    }

    public static class Resources
    {
        public static Object Load(string path, Type type) => Engine.prefabs.TryGetValue(path, out var prefab) && type.IsInstanceOfType(prefab) ? prefab : null;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class AsyncOperation
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public Vector3 velocity;
        public Vector3 angularVelocity;
    }

    public class Collider : Component
    {
    }

    public class Renderer : Component
    {
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        public static Camera main => Engine.objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled);
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored, so AddComponent never adds required components, as Unity does.
        /// </summary>
        public RequireComponent(Type type)
        {
        }
    }

    public class HideInInspector : Attribute
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.Load(sceneName);

        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.Load(sceneName);
    }
}
