// Part of the stand-in for the Unity engine: the player loop (objects, messages, frames, destroys, scene loads). Internal.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The engine's state and its player loop. EngineHost is its public face.</summary>
    internal static class Engine
    {
        /// <summary>
        /// Every frame counts as exactly 1/60 s of unscaled time, whatever time really passed;
        /// Unity measures each frame's real duration instead.
        /// </summary>
        internal const float FrameTime = 1f / 60f;
        internal const float FixedStep = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> assets = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        internal static readonly Dictionary<AudioClip, int> playCounts = new Dictionary<AudioClip, int>(ReferenceEqualityComparer.Instance);
        static readonly List<(Object obj, double due)> pendingDestroy = new List<(Object, double)>();
        static (int index, AsyncOperation op)? pendingLoad;

        /// <summary>Above 0 while a scene is built or an object cloned: no Awake/OnEnable then.</summary>
        internal static int defer;
        internal static int frameCount;
        internal static int fixedSteps;
        internal static double time;
        internal static double unscaledTime;
        internal static float deltaTime = FrameTime;
        internal static float timeScale = 1;
        static double fixedAccumulator;

        internal static bool hostDown, hostOverUI;
        internal static Vector2 hostPosition;
        internal static bool mouseHeld, mouseDownEdge, mouseUpEdge, overUI;
        internal static Vector2 mousePosition;

        // ---- messages ----

        sealed class Message
        {
            internal MethodInfo method;
            internal Type parameter;
        }

        static readonly Dictionary<(Type, string, int), Message> methodCache = new Dictionary<(Type, string, int), Message>();

        /// <summary>The instance method with that name (public or private, declared or inherited) taking
        /// argCount parameters, or else the other of 0 and 1.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int argCount) => Lookup(type, name, argCount)?.method;

        static Message Lookup(Type type, string name, int argCount)
        {
            if (methodCache.TryGetValue((type, name, argCount), out Message msg)) return msg;
            MethodInfo exact = null, other = null;
            for (Type t = type; t != null && exact == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == argCount) { exact = m; break; }
                    if (n <= 1 && other == null) other = m;
                }
            }
            MethodInfo found = exact ?? other;
            msg = found == null ? null : new Message
            {
                method = found,
                parameter = found.GetParameters().Length == 1 ? found.GetParameters()[0].ParameterType : null
            };
            methodCache[(type, name, argCount)] = msg;
            return msg;
        }

        /// <summary>Calls the message on a MonoBehaviour if it has it; an IEnumerator result runs as a coroutine.</summary>
        internal static bool Send(Component c, string name, object arg = null)
        {
            if (!(c is MonoBehaviour mb)) return false;
            Message msg = Lookup(c.GetType(), name, arg == null ? 0 : 1);
            if (msg == null) return false;
            object[] args = null;
            if (msg.parameter != null)
            {
                args = new[] { arg ?? (msg.parameter.IsValueType ? Activator.CreateInstance(msg.parameter) : null) };
            }
            try
            {
                object r = msg.method.Invoke(mb, args);
                if (r is IEnumerator routine && IsLive(mb)) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                LogException(mb, name, e.InnerException);
            }
            catch (ArgumentException e)
            {
                LogException(mb, name, e);
            }
            return true;
        }

        /// <summary>Sends to every MonoBehaviour of the object (disabled ones too); true if one had it.</summary>
        internal static bool SendToAll(GameObject go, string name, object arg = null)
        {
            bool any = false;
            foreach (Component c in go.components.ToArray())
            {
                if (!c.destroyed && Send(c, name, arg)) any = true;
            }
            return any;
        }

        /// <summary>Unity logs an exception thrown by a script and goes on; so does the stand-in.</summary>
        internal static void LogException(Object context, string where, Exception e)
        {
            // The exception is written to standard output through Console, where Unity would send
            // it to its log and its console window.
            Console.WriteLine("Exception in " + context.GetType().Name + "." + where + " (" + context.name + "): " + e);
        }

        // ---- objects ----

        internal static void Register(GameObject go) { objects.Add(go); }

        /// <summary>Removes by reference (a destroyed Object equals every other destroyed one).</summary>
        internal static void RemoveRef<T>(List<T> list, T item) where T : class
        {
            int i = list.FindIndex(x => ReferenceEquals(x, item));
            if (i >= 0) list.RemoveAt(i);
        }

        internal static bool IsLive(Component c)
        {
            GameObject go = c.m_GameObject;
            return !ReferenceEquals(go, null) && !c.destroyed && !go.destroyed && !go.isAsset && go.activeInHierarchy;
        }

        /// <summary>Awake/OnEnable or OnDisable for the object and its children, as their active state says.</summary>
        internal static void Refresh(GameObject go)
        {
            ActivateOne(go);
            foreach (Transform child in go.m_Transform.children.ToArray()) Refresh(child.gameObject);
        }

        internal static void ActivateOne(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) ActivateComponent(c);
        }

        /// <summary>Brings one component's messages in line with its state: Awake the first time the object
        /// is active, OnEnable when active and enabled, OnDisable when it stops being so.</summary>
        internal static void ActivateComponent(Component c)
        {
            GameObject go = c.m_GameObject;
            if (ReferenceEquals(go, null) || c.destroyed) return;
            bool live = IsLive(c);
            if (live && defer > 0) return;
            if (live && !c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
                live = IsLive(c);
            }
            if (c is Behaviour b)
            {
                bool want = live && b.enabled;
                if (want && !b.enabledState)
                {
                    b.enabledState = true;
                    Send(c, "OnEnable");
                }
                else if (!want && b.enabledState)
                {
                    b.enabledState = false;
                    Send(c, "OnDisable");
                }
            }
            if (!live && c is MonoBehaviour mb) StopCoroutines(mb);
        }

        static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine co in coroutines) if (co.owner == (object)mb) co.done = true;
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            pendingDestroy.Add((obj, t <= 0 ? double.NegativeInfinity : time + t));
        }

        /// <summary>Destroys what is due: OnDisable and OnDestroy, children too.</summary>
        static void ProcessDestroys()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                var due = pendingDestroy.FindAll(p => p.due <= time + 1e-5);
                if (due.Count == 0) return;
                pendingDestroy.RemoveAll(p => p.due <= time + 1e-5);
                foreach (var p in due) DestroyNow(p.obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.m_Transform.m_Parent is Transform p) RemoveRef(p.children, go.m_Transform);
                DestroyTree(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted.");
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.enabledState) { b.enabledState = false; Send(c, "OnDisable"); }
                if (c.awoken) Send(c, "OnDestroy");
                c.destroyed = true;
                RemoveRef(c.m_GameObject.components, c);
                if (c is MonoBehaviour mb) StopCoroutines(mb);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            if (go.destroyed) return;
            Component[] comps = go.components.ToArray();
            foreach (Component c in comps)
            {
                if (c is Behaviour b && b.enabledState) { b.enabledState = false; Send(c, "OnDisable"); }
            }
            foreach (Component c in comps)
            {
                if (c.awoken && !c.destroyed) Send(c, "OnDestroy");
            }
            foreach (Transform child in go.m_Transform.children.ToArray()) DestroyTree(child.gameObject);
            go.destroyed = true;
            foreach (Component c in comps)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb) StopCoroutines(mb);
            }
            RemoveRef(objects, go);
            RemoveRef(assets, go);
        }

        /// <summary>Drops every object without messages (Launch).</summary>
        static void DropAll()
        {
            foreach (GameObject go in objects) MarkDestroyed(go);
            foreach (GameObject go in assets) MarkDestroyed(go);
            objects.Clear();
            assets.Clear();
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
        }

        internal static void MakeAsset(GameObject go)
        {
            go.isAsset = true;
            RemoveRef(objects, go);
            assets.Add(go);
            foreach (Transform child in go.m_Transform.children) MakeAsset(child.gameObject);
        }

        /// <summary>Components (or GameObjects) of that type on active scene objects, in creation order.</summary>
        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.components)
                {
                    if (type.IsInstanceOfType(c)) yield return c;
                }
            }
        }

        internal static GameObject FindGameObject(string name)
        {
            bool rooted = name.StartsWith("/");
            string[] parts = name.TrimStart('/').Split('/', 2);
            foreach (GameObject go in objects)
            {
                if (go.destroyed || go.name != parts[0] || !go.activeInHierarchy) continue;
                if (rooted && go.m_Transform.m_Parent != null) continue;
                if (parts.Length == 1) return go;
                Transform t = go.m_Transform.Find(parts[1]);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        // ---- scenes ----

        internal static AsyncOperation RequestLoad(int index)
        {
            var op = new AsyncOperation();
            pendingLoad = (index, op);
            return op;
        }

        /// <summary>Destroys the scene's objects (not DontDestroyOnLoad ones), builds the scene, then Awake
        /// and OnEnable in creation order, then OnLevelWasLoaded unless it is the launch.</summary>
        static void LoadScene(int index, bool launch)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && ReferenceEquals(go.m_Transform.m_Parent, null) && !go.ddol) DestroyTree(go);
            }
            SceneManagement.SceneManager.activeIndex = index;
            defer++;
            try
            {
                scenes[index].build();
            }
            finally
            {
                defer--;
            }
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed) ActivateOne(go);
            }
            if (!launch)
            {
                foreach (GameObject go in objects.ToArray())
                {
                    if (!go.destroyed && go.activeInHierarchy) SendToAll(go, "OnLevelWasLoaded", index);
                }
            }
            ProcessDestroys();
        }

        // ---- the host's calls ----

        internal static void Launch()
        {
            DropAll();
            coroutines.Clear();
            pendingDestroy.Clear();
            pendingLoad = null;
            frameCount = 0;
            fixedSteps = 0;
            time = unscaledTime = fixedAccumulator = 0;
            timeScale = 1;
            deltaTime = FrameTime;
            hostDown = hostOverUI = mouseHeld = mouseDownEdge = mouseUpEdge = overUI = false;
            hostPosition = mousePosition = Vector2.zero;
            playCounts.Clear();
            // The fixed seed makes Random give the same sequence after every launch, whereas Unity
            // seeds Random differently each time the player starts.
            Random.Reseed(12345);
            // The screen size is fixed here at 1920x1080 until EngineHost.SetScreen changes it,
            // instead of coming from the display as in Unity.
            Screen.width = 1920;
            Screen.height = 1080;
            Application.targetFrameRate = -1;
            UnityEngine.EventSystems.EventSystem.current = null;
            WWW.DropAll();
            PlayerPrefs.Load();
            if (!scenes.ContainsKey(0)) throw new InvalidOperationException("No scene with build index 0 is registered.");
            LoadScene(0, true);
        }

        internal static void Frame()
        {
            WWW.Settle();
            frameCount++;
            deltaTime = FrameTime * timeScale;
            time += deltaTime;
            unscaledTime += FrameTime;

            if (pendingLoad is (int index, AsyncOperation op))
            {
                pendingLoad = null;
                LoadScene(index, false);
                op.done = true;
            }

            mouseDownEdge = hostDown && !mouseHeld;
            mouseUpEdge = !hostDown && mouseHeld;
            mouseHeld = hostDown;
            mousePosition = hostPosition;
            overUI = hostOverUI;

            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!mb.started && mb.enabledState && IsLive(mb))
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }

            fixedAccumulator += deltaTime;
            while (fixedAccumulator >= FixedStep - 1e-6)
            {
                fixedAccumulator -= FixedStep;
                fixedSteps++;
                float frameDelta = deltaTime;
                deltaTime = FixedStep;
                CallAll("FixedUpdate");
                Physics2D.Step(FixedStep);
                foreach (Coroutine c in coroutines.ToArray())
                {
                    if (!c.done && c.wait is WaitForFixedUpdate && c.waitStep < fixedSteps && IsLive(c.owner)) c.Step();
                }
                deltaTime = frameDelta;
            }

            CallAll("Update");

            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (!IsLive(c.owner)) c.done = true;
                else if (c.Ready()) c.Step();
            }
            coroutines.RemoveAll(c => c.done);

            CallAll("LateUpdate");
            ProcessDestroys();
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb) yield return mb;
                }
            }
        }

        /// <summary>Calls a per-frame message on every started, enabled behaviour of active objects.</summary>
        static void CallAll(string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.started && mb.enabledState && IsLive(mb)) Send(mb, message);
            }
        }

        internal static void Contact(GameObject a, GameObject b, ContactPhase phase)
        {
            if (a == null || b == null) return;
            Collider2D ca = a.GetComponent<Collider2D>(), cb = b.GetComponent<Collider2D>();
            if (ca == null || cb == null || !ca.enabled || !cb.enabled) return;
            if (!a.activeInHierarchy || !b.activeInHierarchy) return;
            if (ca.isTrigger || cb.isTrigger)
            {
                string m = "OnTrigger" + phase + "2D";
                SendToAll(a, m, cb);
                if (b != null && b.activeInHierarchy) SendToAll(b, m, ca);
            }
            else
            {
                string m = "OnCollision" + phase + "2D";
                SendToAll(a, m, new Collision2D(b, cb));
                if (b != null && b.activeInHierarchy) SendToAll(b, m, new Collision2D(a, ca));
            }
        }

        internal static void Quit()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.activeInHierarchy) SendToAll(go, "OnApplicationQuit");
            }
            PlayerPrefs.Save();
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && ReferenceEquals(go.m_Transform.m_Parent, null)) DestroyTree(go);
            }
            coroutines.Clear();
            pendingDestroy.Clear();
            pendingLoad = null;
        }
    }
}
