// Stand-in for the Unity engine (UnityEngine): time, coroutines and yield instructions, scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// This is the frame-based unscaled time, so it does not move during a frame, unlike
        /// Unity's realtimeSinceStartup, which reads a real clock.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeSinceLevelLoad => time - levelLoadTime;
        /// <summary>
        /// This gives the raw scaled delta of the last Advance call, unlike Unity, which smooths
        /// the value over several frames.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount { get; private set; }
        internal static float levelLoadTime;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt; unscaledTime += dt;
            deltaTime = dt * timeScale; time += deltaTime;
        }
        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = levelLoadTime = 0; frameCount = 0; timeScale = 1f;
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.unscaledTime + time; }
        public override bool keepWaiting => Time.unscaledTime < until;
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        internal float progressValue;
        bool done;
        public bool isDone => done;
        public float progress => done ? 1f : progressValue;
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;
        internal void Finish() { done = true; completed?.Invoke(this); }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly string methodName;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingOn;
        float waitUntil;
        int yieldFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner; root = routine; this.methodName = methodName;
            stack.Push(routine);
        }

        internal void Stop() { done = true; owner.coroutines.Remove(this); }

        internal bool Ready(bool endOfFrame)
        {
            if (waitingOn is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || Time.frameCount <= yieldFrame) return false;
            switch (waitingOn)
            {
                case WaitForSeconds _: return Time.time >= waitUntil;
                case Coroutine c: return c.done;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        internal void Advance()
        {
            while (!done)
            {
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Player.Report(e); Stop(); return; }
                if (done) return;
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction)) { stack.Push(nested); continue; }
                waitingOn = current;
                yieldFrame = Time.frameCount;
                if (current is WaitForSeconds w) waitUntil = Time.time + w.seconds;
                return;
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal const int DontDestroyHandle = -1;
        readonly int handle;
        internal Scene(int handle) { this.handle = handle; }
        public string name => SceneManager.names.TryGetValue(handle, out var n) ? n : (handle == DontDestroyHandle ? "DontDestroyOnLoad" : null);
        /// <summary>
        /// Every scene reports -1 in this stub, unlike Unity, which gives the scene's index in the
        /// build settings.
        /// </summary>
        public int buildIndex => -1;
        public bool isLoaded => handle == SceneManager.activeHandle || handle == DontDestroyHandle;
        public bool IsValid() => name != null;
        public int rootCount => GetRootGameObjects().Length;
        public GameObject[] GetRootGameObjects()
        {
            var h = handle;
            return Player.objects.Where(g => !g.destroyed && g.transform.parent == null && g.sceneHandle == h).ToArray();
        }
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override bool Equals(object o) => o is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        internal static int activeHandle;
        static int nextHandle;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        internal static void Reset() { names.Clear(); activeHandle = 0; nextHandle = 0; sceneLoaded = null; }
        internal static void SetActive(string name)
        {
            activeHandle = ++nextHandle;
            names[activeHandle] = name;
        }
        internal static void RaiseLoaded() => sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);

        public static Scene GetActiveScene() => new Scene(activeHandle);
        /// <summary>
        /// This is fixed at 1 in this stub, unlike Unity, which counts every loaded scene.
        /// </summary>
        public static int sceneCount => 1;
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        /// <summary>
        /// The mode argument is ignored here, so Additive loads are treated like Single, unlike
        /// Unity, which keeps the current scenes open for an additive load.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Debug.Log("[Scene] load requested: " + sceneName);
            Player.pendingScene = (sceneName, null);
        }
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            Debug.Log("[Scene] async load requested: " + sceneName);
            var op = new AsyncOperation();
            Player.pendingScene = (sceneName, op);
            return op;
        }
    }
}
