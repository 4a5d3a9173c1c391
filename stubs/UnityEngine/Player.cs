// Stand-in for the Unity player: the frame loop, the MonoBehaviour life cycle, coroutines,
// delayed calls and end-of-frame destruction, run headless at a fixed 1/60 s a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Player
    {
        public const float FrameTime = 1f / 60f;
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
        static readonly List<(Object target, float time)> destroyQueue = new List<(Object, float)>();
        static readonly List<(MonoBehaviour owner, float time, Action action)> delays = new List<(MonoBehaviour, float, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int holdAwake;
        static bool running;
        internal static bool quitting;

        /// <summary>Runs a scene builder or a clone: components added inside wake only when it ends.</summary>
        public static void Build(Action build)
        {
            holdAwake++;
            try { build(); }
            finally
            {
                if (--holdAwake == 0)
                {
                    var list = pendingAwake.ToList();
                    pendingAwake.Clear();
                    foreach (var mb in list) Wake(mb);
                }
            }
        }

        internal static void Added(MonoBehaviour mb)
        {
            behaviours.Add(mb);
            WakeOrHold(mb);
        }

        /// <summary>Wakes a component now, or when the build under way ends.</summary>
        static void WakeOrHold(MonoBehaviour mb)
        {
            if (holdAwake == 0) Wake(mb);
            else if (!pendingAwake.Contains(mb)) pendingAwake.Add(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed || mb.awoken || !mb.gameObject.activeInHierarchy) return;
            mb.awoken = true;
            Call(mb, "Awake");
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        internal static void Activate(GameObject go)
        {
            foreach (var t in go.transform.SelfAndDescendants().ToList())
            {
                if (!t.gameObject.activeInHierarchy) continue;
                foreach (var a in t.gameObject.components.OfType<Animation>()) if (a.enabled && a.playAutomatically) a.Play();
                foreach (var mb in t.gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    if (!mb.awoken) WakeOrHold(mb);
                    else if (mb.enabled && !mb.destroyed) Call(mb, "OnEnable");
                }
            }
        }

        internal static void Deactivate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var t in go.transform.SelfAndDescendants().ToList())
            {
                if (!t.gameObject.activeInHierarchy) continue;
                foreach (var mb in t.gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    foreach (var c in mb.coroutines.ToList()) c.Stop();
                    if (mb.awoken && mb.enabled && !mb.destroyed) Call(mb, "OnDisable");
                }
            }
        }

        public static object Call(object target, string method, params object[] args)
        {
            var type = target.GetType();
            if (!methods.TryGetValue((type, method), out var m))
            {
                for (var t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
                methods[(type, method)] = m;
            }
            if (m == null) return null;
            try
            {
                var result = m.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mb && !mb.destroyed) mb.StartCoroutine(routine);
                return result;
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static void ScheduleDestroy(Object obj, float t) => destroyQueue.Add((obj, Time.time + t));

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                Deactivate(go);
                foreach (var t in go.transform.SelfAndDescendants().Reverse().ToList())
                    foreach (var c in t.gameObject.components.ToList()) Kill(c);
                go.transform.parent?.children.Remove(go.transform);
                foreach (var t in go.transform.SelfAndDescendants().ToList())
                {
                    t.gameObject.destroyed = true;
                    GameObject.all.Remove(t.gameObject);
                }
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable");
                Kill(c);
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
                Call(obj, "OnDestroy");
            }
        }

        static void Kill(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                foreach (var co in mb.coroutines.ToList()) co.Stop();
                CancelDelays(mb);
                if (mb.awoken) Call(mb, "OnDestroy");
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        internal static void Delay(MonoBehaviour owner, float seconds, Action action) => delays.Add((owner, Time.time + seconds, action));
        internal static void CancelDelays(MonoBehaviour owner) => delays.RemoveAll(d => d.owner == (object)owner);

        static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy;

        /// <summary>Runs one frame: Start, Update, coroutines, tweens, LateUpdate, end of frame.</summary>
        public static void Frame()
        {
            // Background work the game starts (a thread-pool task: loading, saving) is short and ends
            // within a frame of the player; in the program a frame waits for it, up to 0.1 s, so runs repeat.
            var waitUntil = DateTime.UtcNow.AddSeconds(0.1);
            while (running && BackgroundWorkRuns() && DateTime.UtcNow < waitUntil) System.Threading.Thread.Sleep(1);
            Time.Advance();
            Input.BeginFrame();
            SceneManagement.SceneManager.Update();
            foreach (var mb in behaviours.ToList())
                if (Live(mb) && !mb.started) { mb.started = true; Call(mb, "Start"); }
            // Frame never calls FixedUpdate, unlike Unity, which runs FixedUpdate on its physics
            // steps before Update, so a FixedUpdate method on a component is never invoked here.
            foreach (var mb in behaviours.ToList()) if (Live(mb) && mb.started) Call(mb, "Update");
            foreach (var d in delays.Where(d => d.time <= Time.time).ToList())
            {
                delays.Remove(d);
                if (!d.owner.destroyed) d.action();
            }
            foreach (var mb in behaviours.ToList())
                foreach (var c in mb.coroutines.ToList()) if (!mb.destroyed && mb.gameObject.activeInHierarchy) c.Tick(false);
            DG.Tweening.DOTween.Tick();
            foreach (var mb in behaviours.ToList()) if (Live(mb) && mb.started) Call(mb, "LateUpdate");
            foreach (var mb in behaviours.ToList())
                foreach (var c in mb.coroutines.ToList()) if (!mb.destroyed && mb.gameObject.activeInHierarchy) c.Tick(true);
            foreach (var d in destroyQueue.Where(d => d.time <= Time.time).ToList())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.target);
            }
            Input.EndFrame();
        }

        static bool BackgroundWorkRuns()
        {
            System.Threading.ThreadPool.GetMaxThreads(out int maxThreads, out _);
            System.Threading.ThreadPool.GetAvailableThreads(out int freeThreads, out _);
            return maxThreads - freeThreads > (System.Threading.Thread.CurrentThread.IsThreadPoolThread ? 1 : 0);
        }

        /// <summary>Runs frames for that much game time.</summary>
        public static void Wait(float seconds)
        {
            float end = Time.unscaledTime + seconds;
            while (Time.unscaledTime < end - 1e-4f && !quitting) Frame();
        }

        internal static void Quit()
        {
            if (quitting) return;
            quitting = true;
            foreach (var mb in behaviours.ToList()) if (!mb.destroyed && mb.awoken) Call(mb, "OnApplicationQuit");
        }

        /// <summary>Runs the [RuntimeInitializeOnLoadMethod] methods of the given assembly.</summary>
        public static void RunInitializers(Assembly assembly, RuntimeInitializeLoadType when)
        {
            foreach (var m in assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
            {
                var a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                if (a != null && a.loadType == when) m.Invoke(null, null);
            }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingFor;
        float resumeAt;
        int steppedFrame = -1;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }
        internal bool Runs(IEnumerator routine) => stack.Contains(routine);
        internal void Stop() { done = true; owner.coroutines.Remove(this); }

        internal void Tick(bool endOfFrame)
        {
            if (done) return;
            if ((waitingFor is WaitForEndOfFrame) != endOfFrame || (!endOfFrame && steppedFrame == Time.frameCount)) return;
            switch (waitingFor)
            {
                case WaitForSeconds _ when Time.time < resumeAt - 1e-4f: return;
                case Coroutine c when !c.done: return;
                case AsyncOperation op when !op.isDone: return;
            }
            Step();
        }

        internal void Step()
        {
            waitingFor = null;
            steppedFrame = Time.frameCount;
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (done) return;
                if (!more) { stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                waitingFor = y;
                if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                return;
            }
            Stop();
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// WaitForFixedUpdate matches no case in Coroutine.Tick in this stub, so a coroutine that
    /// yields it resumes at the next frame's ordinary coroutine pass after Update, unlike Unity,
    /// which resumes it after a FixedUpdate step.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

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
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < until - 1e-4f;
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
        /// <summary>
        /// An operation built without setting done is complete at once, and progress below reports
        /// only 0 or 1, unlike Unity, whose operations finish over frames and report fractional
        /// progress.
        /// </summary>
        internal Func<bool> done = () => true;
        public bool isDone => done();
        public virtual float progress => isDone ? 1 : 0;
        /// <summary>
        /// allowSceneActivation is a plain stored value that this class never reads, unlike Unity,
        /// where setting it to false holds a scene load back before activation.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;
        public int priority;
        /// <summary>
        /// completed fires only when RaiseCompleted is called, and a handler added after that is
        /// never invoked, unlike Unity, which calls a handler added to an already finished
        /// operation at once.
        /// </summary>
        public event Action<AsyncOperation> completed;
        internal void RaiseCompleted() => completed?.Invoke(this);
    }

    public enum RuntimeInitializeLoadType { AfterSceneLoad, BeforeSceneLoad, AfterAssembliesLoaded, BeforeSplashScreen, SubsystemRegistration }

    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeLoadType loadType { get; }
        public RuntimeInitializeOnLoadMethodAttribute() : this(RuntimeInitializeLoadType.AfterSceneLoad) { }
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { this.loadType = loadType; }
    }
}
