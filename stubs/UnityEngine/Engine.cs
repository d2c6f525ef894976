// Stand-in for the Unity engine's player loop, scene loading, coroutines and prefab registry.
// The host (the example) registers scene builders and prefabs, loads a scene and runs frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float frameTime = 0.02f;
        public static string sceneName = string.Empty;
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static string pendingScene;
        static AsyncOperation pendingOperation;
        static bool building;
        static int frame;

        public static void AddScene(string name, Action build) => scenes[name] = build;

        public static void AddPrefab(string path, GameObject prefab)
        {
            objects.RemoveAll(prefab.Hierarchy().Contains);
            prefabs[path] = prefab;
        }

        internal static AsyncOperation Load(string name)
        {
            pendingScene = name;
            return pendingOperation = new AsyncOperation();
        }

        /// <summary>
        /// Scripts receive only Awake (through Wake), Start, Update and LateUpdate here; Unity also
        /// sends FixedUpdate, OnEnable, OnDisable and OnDestroy, which no script ever gets in this
        /// stub.
        /// </summary>
        public static void Frame(Action input = null)
        {
            frame++;
            if (pendingScene != null)
            {
                Switch();
            }
            List<MonoBehaviour> fresh;
            while ((fresh = Live().Where(b => !b.started).ToList()).Count > 0)
            {
                foreach (var b in fresh.Where(b => b.isLive && !b.started))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            try
            {
                input?.Invoke();
            }
            catch (Exception e)
            {
                Report(e is TargetInvocationException ? e.InnerException : e, "input");
            }
            SendToStarted("Update");
            foreach (var c in coroutines.ToList())
            {
                if (!c.owner || !c.owner.gameObject.activeInHierarchy || (Ready(c) && !Step(c)))
                {
                    coroutines.Remove(c);
                }
            }
            SendToStarted("LateUpdate");
            Time.now += Time.deltaTime;
            Time.sinceLoad += Time.deltaTime;
        }

        /// <summary>
        /// The new scene is fully built in one step: progress jumps from 0 to 1 during the first
        /// frame after the call, where Unity reports progress in between while it loads.
        /// </summary>
        static void Switch()
        {
            foreach (var go in objects.ToList())
            {
                Object.Destroy(go);
            }
            coroutines.Clear();
            Time.sinceLoad = 0;
            sceneName = pendingScene;
            pendingScene = null;
            building = true;
            scenes[sceneName]();
            building = false;
            pendingOperation.progress = 1;
            pendingOperation.isDone = true;
            foreach (var go in objects.ToList())
            {
                Wake(go);
            }
        }

        static void SendToStarted(string message)
        {
            foreach (var b in Live().Where(b => b.started).ToList())
            {
                if (b.isLive)
                {
                    Send(b, message);
                }
            }
        }

        static IEnumerable<MonoBehaviour> Live() => objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<MonoBehaviour>()).Where(b => b.enabled);

        internal static void Wake(GameObject root)
        {
            if (building || !objects.Contains(root))
            {
                return;
            }
            foreach (var b in root.Hierarchy().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<MonoBehaviour>()).Where(b => !b.awake).ToList())
            {
                b.awake = true;
                Send(b, "Awake");
            }
        }

        public static void Send(MonoBehaviour b, string message, params object[] args)
        {
            var method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException, b.GetType().Name + "." + message);
            }
        }

        static void Report(Exception e, string where)
        {
            Console.WriteLine(e.GetType().Name + ": " + e.Message + " (" + where + ")");
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, System.Collections.IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            if (Step(c))
            {
                coroutines.Add(c);
            }
            return c;
        }

        static bool Ready(Coroutine c)
        {
            switch (c.routine.Current)
            {
                case WaitForSeconds _: return Time.now >= c.resumeAt - 1e-6;
                case AsyncOperation op: return op.isDone;
                default: return c.frame < frame;
            }
        }

        static bool Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext())
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Report(e, c.owner.GetType().Name + " coroutine");
                return false;
            }
            c.frame = frame;
            c.resumeAt = Time.now + (c.routine.Current is WaitForSeconds w ? w.seconds : 0);
            return true;
        }
    }
}
