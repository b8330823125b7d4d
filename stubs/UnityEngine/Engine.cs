// Stand-in for the Unity player loop (not Unity API): the scene, the frame order, lifecycle messages,
// coroutines, Invoke, deferred Destroy, the simulated pointer and Engine.Reset for tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame lasts exactly 1/60 s, so timing is deterministic; Unity measures the real
        /// time between frames instead.
        /// </summary>
        internal const double FrameTime = 1.0 / 60.0;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeCall> invokes = new List<InvokeCall>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<MonoBehaviour> unstarted = new List<MonoBehaviour>();   // OnEnable sent, Start not yet
        static readonly Queue<(int kind, Vector2 pos)> pointer = new Queue<(int, Vector2)>();

        sealed class InvokeCall
        {
            public MonoBehaviour target;
            public string method;
            public double due;
        }

        public static event Action FrameUpdate;
        public static event Action Resetting;

        public static string ResourcesRoot { get; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static IReadOnlyList<GameObject> Roots => roots.ToArray();

        /// <summary>
        /// Writes straight to standard output and flushes each line, rather than to Unity's player
        /// log.
        /// </summary>
        public static void Log(string line)
        {
            Console.Out.WriteLine(line);
            Console.Out.Flush();
        }

        public static void Press(float x, float y) => pointer.Enqueue((0, new Vector2(x, y)));
        public static void Move(float x, float y) => pointer.Enqueue((1, new Vector2(x, y)));
        public static void Release(float x, float y) => pointer.Enqueue((2, new Vector2(x, y)));

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Step();
        }

        public static void Step()
        {
            Time.BeginFrame();
            ApplyPointer();

            RunStarts();

            Time.fixedAccumulator += Time.deltaTime;
            // Unlike Unity, this catch-up loop has no Time.maximumDeltaTime cap, so a large
            // timeScale runs that many FixedUpdate calls in one frame; at timeScale 1 with the
            // 0.02 s default, six 1/60 s frames give five FixedUpdate calls, one frame of each six
            // getting none.
            while (Time.fixedAccumulator >= Time.fixedDeltaTime - 1e-6 && Time.fixedDeltaTime > 0)
            {
                Time.fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedUpdate = true;
                Broadcast("FixedUpdate");
                Time.inFixedUpdate = false;
            }

            Broadcast("Update");
            DispatchPointer();
            ResumeCoroutines(false);
            RunInvokes();
            RaiseFrameUpdate();
            RunStarts();
            Broadcast("LateUpdate");
            ResumeCoroutines(true);
            ProcessDestroys();
        }

        // Start runs before a behaviour's first Update, and again before LateUpdate for those
        // switched on during the frame; the scene is walked (for the order) only when one is waiting.
        static void RunStarts()
        {
            unstarted.RemoveAll(b => b.destroyed);
            if (!unstarted.Exists(b => b.isActiveAndEnabled)) return;
            foreach (var b in Behaviours())
            {
                if (b.started || !b.awoken || !b.isActiveAndEnabled) continue;
                unstarted.Remove(b);
                b.started = true;
                var start = Reflect.Method(b.GetType(), "Start", 0);
                if (start == null) continue;
                var result = Call(b, start, null);
                if (result is IEnumerator routine) StartCoroutine(b, routine, null);
            }
        }

        /// <summary>
        /// Has no Unity counterpart: besides destroying the scene it clears the Resources and
        /// PlayerPrefs caches and restores Time and logging defaults, which Unity never does within
        /// one run.
        /// </summary>
        public static void Reset()
        {
            foreach (var go in roots.ToArray()) DestroyNow(go, true);
            foreach (var go in roots.ToArray()) DestroyNow(go, false);
            roots.Clear();
            pendingDestroy.Clear();
            unstarted.Clear();
            coroutines.Clear();
            invokes.Clear();
            pointer.Clear();
            Input.Clear();
            EventSystem.ClearPointer();
            EventSystem.current = null;
            Resources.ClearCache();
            PlayerPrefs.ClearCache();
            Debug.logger.logEnabled = true;
            Time.Reset();
            if (Resetting != null)
                foreach (Action handler in Resetting.GetInvocationList())
                    Guard(handler);
        }

        static void RaiseFrameUpdate()
        {
            if (FrameUpdate == null) return;
            foreach (Action handler in FrameUpdate.GetInvocationList()) Guard(handler);
        }

        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }

        /// <summary>
        /// Only one queued pointer event is applied per frame, so a Press and Release queued
        /// together take two frames; a Press while held or a Release while up is used up with no
        /// effect, and a Move only sets the position.
        /// </summary>
        static void ApplyPointer()
        {
            Input.down = Input.up = false;
            if (pointer.Count == 0) return;
            var (kind, pos) = pointer.Dequeue();
            Input.position = pos;
            if (kind == 0 && !Input.held)
            {
                Input.held = Input.down = true;
            }
            else if (kind == 2 && Input.held)
            {
                Input.held = false;
                Input.up = true;
            }
        }

        // The EventSystem runs inside Unity's update phase: a behaviour its events switch on gets
        // Start before LateUpdate and its first Update on the next frame.
        static void DispatchPointer()
        {
            if (Input.down) EventSystem.PointerPress(Input.position);
            else if (Input.up) EventSystem.PointerRelease(Input.position);
        }

        // ---- scene walk and lifecycle ----

        internal static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in Walk())
                foreach (var c in go.components)
                    if (c is MonoBehaviour mb) list.Add(mb);
            return list;
        }

        internal static List<GameObject> Walk()
        {
            var list = new List<GameObject>();
            foreach (var root in roots) WalkActive(root, list);
            return list;
        }

        static void WalkActive(GameObject go, List<GameObject> list)
        {
            if (!go.activeSelf || go.destroyed) return;
            list.Add(go);
            foreach (var child in go.transform.children) WalkActive(child.gameObject, list);
        }

        /// <summary>
        /// Behaviours are called in scene-walk order (roots in list order, then depth-first),
        /// whereas Unity orders them by script execution order, so tests here see an order the real
        /// engine does not promise.
        /// </summary>
        static void Broadcast(string message)
        {
            foreach (var b in Behaviours())
            {
                var method = Reflect.Method(b.GetType(), message, 0);
                if (method == null || !b.started || !b.isActiveAndEnabled) continue;
                Call(b, method, null);
            }
        }

        static void Message(Behaviour b, string message)
        {
            if (!(b is MonoBehaviour)) return;
            var method = Reflect.Method(b.GetType(), message, 0);
            if (method != null) Call(b, method, null);
        }

        internal static object Call(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                LogException(e);
            }
            return null;
        }

        /// <summary>
        /// Prints at most three stack lines and drops reflection frames; Unity's console keeps the
        /// whole trace.
        /// </summary>
        internal static void LogException(Exception e)
        {
            Log($"[error] {e.GetType().Name}: {e.Message}");
            if (e.StackTrace == null) return;
            int shown = 0;
            foreach (var line in e.StackTrace.Split('\n'))
            {
                if (line.Contains("System.Reflection.") || line.Contains("System.RuntimeMethodHandle")) continue;
                if (shown++ == 3) break;
                Log("    " + line.Trim());
            }
        }

        internal static void Refresh(GameObject go)
        {
            if (go.template || go.destroyed) return;
            foreach (var c in go.components.ToArray())
                if (c is Behaviour b) RefreshBehaviour(b);
            foreach (var child in go.transform.children.ToArray()) Refresh(child.gameObject);
        }

        internal static void RefreshBehaviour(Behaviour b)
        {
            var go = b.gameObject;
            if (go == null || go.template || go.destroyed || b.destroyed) return;
            if (!b.awoken && go.activeInHierarchy)
            {
                b.awoken = true;
                Message(b, "Awake");
            }
            bool wanted = b.enabled && go.activeInHierarchy;
            if (wanted && !b.enabledCalled)
            {
                b.enabledCalled = true;
                if (!b.started && b is MonoBehaviour m && !unstarted.Contains(m)) unstarted.Add(m);
                Message(b, "OnEnable");
            }
            else if (!wanted && b.enabledCalled)
            {
                b.enabledCalled = false;
                Message(b, "OnDisable");
            }
            if (!go.activeInHierarchy && b is MonoBehaviour mb) StopCoroutines(mb, null);
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object obj)
        {
            if (Object.IsNull(obj) || pendingDestroy.Contains(obj)) return;
            pendingDestroy.Add(obj);
        }

        static void ProcessDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                var batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var obj in batch) DestroyNow(obj, true);
            }
        }

        static void DestroyNow(Object obj, bool callbacks)
        {
            if (obj.destroyed) return;
            if (obj is GameObject root)
            {
                var all = new List<GameObject>();
                AllObjects(root, all);
                if (callbacks)
                {
                    foreach (var go in all)
                        foreach (var c in go.components.ToArray())
                            if (c is Behaviour b && b.enabledCalled)
                            {
                                b.enabledCalled = false;
                                Message(b, "OnDisable");
                            }
                    foreach (var go in all)
                        foreach (var c in go.components.ToArray())
                            if (c is Behaviour b && b.awoken && !c.destroyed) Message(b, "OnDestroy");
                }
                root.transform.Detach();
                foreach (var go in all)
                {
                    go.destroyed = true;
                    foreach (var c in go.components) MarkDestroyed(c);
                }
            }
            else if (obj is Transform)
            {
                Log("[error] Destroying the transform component is not permitted.");
            }
            else if (obj is Component comp)
            {
                if (callbacks && comp is Behaviour b)
                {
                    if (b.enabledCalled)
                    {
                        b.enabledCalled = false;
                        Message(b, "OnDisable");
                    }
                    if (b.awoken) Message(b, "OnDestroy");
                }
                comp.gameObject?.components.Remove(comp);
                MarkDestroyed(comp);
            }
            else obj.destroyed = true;
        }

        static void MarkDestroyed(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb) StopCoroutines(mb, null);
        }

        static void AllObjects(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (var child in go.transform.children) AllObjects(child.gameObject, list);
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                Log("[error] Coroutine couldn't be started: the routine is null.");
                return null;
            }
            if (owner.destroyed || owner.gameObject == null || owner.gameObject.template || !owner.gameObject.activeInHierarchy)
            {
                Log($"[error] Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, methodName = methodName };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    Stop(c);
                    return;
                }
                if (c.done) return;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count > 0) continue;
                    Stop(c);
                    if (c.waiters != null)
                        foreach (var waiter in c.waiters.ToArray())
                            if (!waiter.done) Advance(waiter);
                    return;
                }
                c.yieldFrame = Time.frameCount;
                switch (top.Current)
                {
                    case WaitForSeconds w:
                        c.wait = Coroutine.Wait.Seconds;
                        c.until = Time.scaledTime + w.seconds;
                        return;
                    case WaitForEndOfFrame _:
                        c.wait = Coroutine.Wait.EndOfFrame;
                        return;
                    case Coroutine other:
                        if (other.done) continue;
                        c.wait = Coroutine.Wait.Other;
                        (other.waiters ??= new List<Coroutine>()).Add(c);
                        return;
                    case IEnumerator nested:
                        c.stack.Push(nested);
                        continue;
                    default:
                        c.wait = Coroutine.Wait.NextFrame;
                        return;
                }
            }
        }

        static void Stop(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (endOfFrame)
                {
                    if (c.wait == Coroutine.Wait.EndOfFrame) Advance(c);
                    continue;
                }
                if (c.yieldFrame >= Time.frameCount) continue;
                if (c.wait == Coroutine.Wait.NextFrame ||
                    c.wait == Coroutine.Wait.Seconds && Time.scaledTime + 1e-6 >= c.until)
                    Advance(c);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            for (int i = coroutines.Count - 1; i >= 0; i--)
            {
                var c = coroutines[i];
                if (!ReferenceEquals(c.owner, owner) || methodName != null && c.methodName != methodName) continue;
                c.done = true;
                coroutines.RemoveAt(i);
            }
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time) =>
            invokes.Add(new InvokeCall { target = target, method = method, due = Time.scaledTime + time });

        static void RunInvokes()
        {
            foreach (var call in invokes.ToArray())
            {
                if (call.target.destroyed)
                {
                    invokes.Remove(call);
                    continue;
                }
                if (Time.scaledTime + 1e-6 < call.due) continue;
                invokes.Remove(call);
                var method = Reflect.Method(call.target.GetType(), call.method, 0);
                if (method == null)
                    Log($"[error] Trying to Invoke method: {call.target.GetType().Name}.{call.method} couldn't be called.");
                else Call(call.target, method, null);
            }
        }
    }

    internal static class Reflect
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Method(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (methods.TryGetValue(key, out var found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && found == null; t = t.BaseType)
                foreach (var m in t.GetMethods(flags))
                    if (m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
            methods[key] = found;
            return found;
        }
    }
}
