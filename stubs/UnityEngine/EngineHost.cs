// Stand-in only: the host that plays the part of the Unity engine's player loop. The example and the
// tests drive the game through it: scene builders, frames, touches, keys, and the log of outside effects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Scene builders; the index is the build index.</summary>
        public static readonly List<Action> Scenes = new List<Action>();
        /// <summary>Outside effects: URL opened, quit, ad shown, analytics event, native dialog.</summary>
        public static readonly List<string> Log = new List<string>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour owner, string method, float due, float repeat)> invokes = new List<(MonoBehaviour, string, float, float)>();
        internal static readonly List<Routine> routines = new List<Routine>();
        static readonly List<(float due, Action action)> later = new List<(float, Action)>();
        static readonly Dictionary<int, Finger> fingers = new Dictionary<int, Finger>();
        internal static Touch[] touches = new Touch[0];
        internal static KeyCode? keyDown;
        static KeyCode? nextKey;
        internal static bool loading;
        static int pendingScene = -1, frame;
        internal static int activeScene = -1;
        internal static float time, deltaTime, unscaledDeltaTime, timeScale = 1, levelLoadTime, realtime;

        internal class Routine
        {
            public MonoBehaviour owner;
            public string name;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public float resumeAt;
            public int yieldFrame;
            public bool done;
        }

        class Finger
        {
            public Vector2 position, last, delta;
            public float deltaTime;
            public bool began = true, ended, gone;
        }

        internal static void Write(string line)
        {
            Log.Add(line);
            Console.WriteLine(line);
        }

        /// <summary>Destroys every object of the scene, with its invokes, coroutines and contacts.</summary>
        static void Unload()
        {
            foreach (var g in objects) g.destroyed = true;
            objects.Clear();
            invokes.Clear();
            routines.Clear();
            Physics2D.overlaps.Clear();
        }

        public static void Reset()
        {
            Unload();
            later.Clear();
            fingers.Clear();
            touches = new Touch[0];
            keyDown = nextKey = null;
            Scenes.Clear();
            Log.Clear();
            pendingScene = activeScene = -1;
            frame = 0;
            time = deltaTime = unscaledDeltaTime = levelLoadTime = realtime = 0;
            timeScale = 1;
            loading = false;
            GUI.lastLabel = null;
            Advertisements.Advertisement.Reset();
            GoogleMobileAds.Api.AdMobStandIn.Reset();
        }

        // Touches and keys for the next frames. A touch reports Began in its first frame, then Moved or
        // Stationary, and Ended in the frame it is lifted.
        public static void TouchDown(int fingerId, Vector2 screenPosition) => fingers[fingerId] = new Finger { position = screenPosition, last = screenPosition };
        public static void TouchMove(int fingerId, Vector2 screenPosition) => fingers[fingerId].position = screenPosition;
        public static void TouchUp(int fingerId) => fingers[fingerId].ended = true;
        public static void PressKey(KeyCode key) => nextKey = key;

        public static void ApplicationPause(bool paused)
        {
            foreach (var b in Behaviours().Where(b => b.gameObject.activeInHierarchy)) Call(b, "OnApplicationPause", new object[] { paused });
        }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f; t += 1 / 60f) Frame();
        }

        public static void Frame(float dt = 1 / 60f)
        {
            frame++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            realtime += dt;
            keyDown = nextKey;
            nextKey = null;
            ReadTouches(dt);

            foreach (var (due, action) in later.Where(l => l.due <= realtime).ToList())
            {
                later.Remove((due, action));
                action();
            }
            // 2D physics advances once per frame by the scaled frame time, and no FixedUpdate
            // message is sent. Unity steps it in fixed time steps, which can mean several steps in
            // one frame or none.
            Physics2D.Step(deltaTime);
            foreach (var b in Behaviours())
            {
                if (b && !b.started && b.onEnableCalled)
                {
                    b.started = true;
                    Call(b, "Start", null);
                }
            }
            // Update is the only per-frame script message sent before invokes and coroutines.
            // LateUpdate, which Unity sends after every Update, is never called here.
            foreach (var b in Behaviours())
            {
                if (b && b.started && b.enabled && b.gameObject.activeInHierarchy) Call(b, "Update", null);
            }
            RunInvokes();
            RunRoutines();
            foreach (var anim in Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Animation>()).ToList()) anim.Advance(deltaTime);
            foreach (var b in Behaviours())
            {
                // OnGUI runs once per frame here. Unity calls it at least twice per frame, for
                // layout and for repaint, and again for each input event.
                if (b && b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnGUI", null);
            }
            foreach (var id in fingers.Where(f => f.Value.gone).Select(f => f.Key).ToList()) fingers.Remove(id);
            if (pendingScene >= 0) LoadNow();
        }

        static void ReadTouches(float dt)
        {
            var list = new List<Touch>();
            foreach (var pair in fingers.OrderBy(f => f.Key))
            {
                var f = pair.Value;
                var phase = TouchPhase.Stationary;
                if (f.began)
                {
                    phase = TouchPhase.Began;
                    f.began = false;
                    f.last = f.position;
                }
                else
                {
                    // The delta is the change since the last frame: zero for a finger that stays put.
                    f.delta = f.position - f.last;
                    if (f.position != f.last)
                    {
                        phase = TouchPhase.Moved;
                        f.deltaTime = dt;
                        f.last = f.position;
                    }
                    if (f.ended)
                    {
                        phase = TouchPhase.Ended;
                        f.gone = true;
                    }
                }
                list.Add(new Touch(pair.Key, f.position, f.delta, f.deltaTime, phase));
            }
            touches = list.ToArray();
        }

        internal static void LoadScene(int index) => pendingScene = index;

        static void LoadNow()
        {
            int index = pendingScene;
            pendingScene = -1;
            Unload();
            activeScene = index;
            levelLoadTime = time;
            loading = true;
            try { Scenes[index](); }
            finally { loading = false; }
            foreach (var root in objects.Where(g => g.transform.parent == null).ToList())
            {
                if (root && root.activeInHierarchy) Activate(root);
            }
        }

        internal static IEnumerable<GameObject> Live() => objects.Where(g => !g.destroyed).ToList();
        static List<MonoBehaviour> Behaviours() => Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake", null);
            }
            if (b && b.enabled && !b.onEnableCalled && b.gameObject.activeInHierarchy)
            {
                b.onEnableCalled = true;
                Call(b, "OnEnable", null);
            }
        }

        internal static void Activate(GameObject g)
        {
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
            {
                if (g.activeInHierarchy) Wake(b);
            }
            foreach (var child in g.transform.children.ToList())
            {
                if (child.gameObject.activeInHierarchy) Activate(child.gameObject);
            }
        }

        internal static void Deactivate(GameObject g)
        {
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
            {
                b.StopAllCoroutines();
                if (b.onEnableCalled)
                {
                    b.onEnableCalled = false;
                    Call(b, "OnDisable", null);
                }
            }
            foreach (var child in g.transform.children.ToList())
            {
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
            }
        }

        internal static void EnabledChanged(MonoBehaviour b)
        {
            if (loading || !b.awoken || !b.gameObject.activeInHierarchy) return;
            if (b.enabled && !b.onEnableCalled)
            {
                b.onEnableCalled = true;
                Call(b, "OnEnable", null);
            }
            else if (!b.enabled && b.onEnableCalled)
            {
                b.onEnableCalled = false;
                Call(b, "OnDisable", null);
            }
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Calls a script's message by name, private ones too; a missing method is skipped.</summary>
        internal static object Call(MonoBehaviour b, string name, object[] args)
        {
            var key = (b.GetType(), name);
            if (!methods.TryGetValue(key, out var method))
            {
                for (var type = b.GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    method = type.GetMethods(Members).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == (args?.Length ?? 0));
                }
                methods[key] = method;
            }
            if (method == null) return null;
            try
            {
                return method.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Write($"exception in {b.GetType().Name}.{name}: {e.InnerException}");
                return null;
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat) => invokes.Add((owner, method, time + delay, repeat));

        static void RunInvokes()
        {
            foreach (var invoke in invokes.Where(i => i.due <= time).OrderBy(i => i.due).ToList())
            {
                int at = invokes.IndexOf(invoke);
                if (at < 0) continue;
                if (!invoke.owner)
                {
                    invokes.RemoveAt(at);
                    continue;
                }
                if (invoke.repeat > 0) invokes[at] = (invoke.owner, invoke.method, invoke.due + invoke.repeat, invoke.repeat);
                else invokes.RemoveAt(at);
                Call(invoke.owner, invoke.method, null);
            }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, string name, IEnumerator routine)
        {
            // An inactive owner gives null with no message, where Unity logs an error that the
            // coroutine could not be started.
            if (routine == null || !owner.gameObject.activeInHierarchy) return null;
            var r = new Routine { owner = owner, name = name };
            r.stack.Push(routine);
            routines.Add(r);
            Step(r);
            // The returned Coroutine is a bare marker. A routine that yields it resumes on the
            // next frame; it does not wait for the started routine to finish, as it would in
            // Unity.
            return new Coroutine();
        }

        static void Step(Routine r)
        {
            while (!r.done)
            {
                var e = r.stack.Peek();
                bool moved;
                try { moved = e.MoveNext(); }
                catch (Exception ex)
                {
                    Write($"exception in coroutine of {r.owner.GetType().Name}: {ex}");
                    r.done = true;
                    return;
                }
                if (r.done) return;
                if (!moved)
                {
                    r.stack.Pop();
                    r.done = r.stack.Count == 0;
                    continue;
                }
                if (e.Current is IEnumerator nested)
                {
                    r.stack.Push(nested);
                    continue;
                }
                r.yieldFrame = frame;
                r.resumeAt = e.Current is WaitForSeconds w ? time + w.seconds : time;
                return;
            }
        }

        static void RunRoutines()
        {
            foreach (var r in routines.ToList())
            {
                if (!r.done && r.owner && r.yieldFrame < frame && r.resumeAt <= time + 1e-6f) Step(r);
            }
            routines.RemoveAll(r => r.done || !r.owner);
        }

        internal static void After(float seconds, Action action) => later.Add((realtime + seconds, action));
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
