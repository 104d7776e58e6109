// The stand-in engine's own host API and its frame loop, in place of the Unity player. A host (the
// example, the tests) calls Engine.Step for one frame, Engine.Run for some seconds and Engine.Reset
// to start over. A frame is 1/60 s of game time and runs, in order: Start of new components,
// physics (triggers), Update, Invoke timers, coroutines, end of frame (WaitForEndOfFrame), pending
// destroys, then a requested scene load.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal const int FramesPerSecond = 60;

        static int s_Frame;
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<MonoBehaviour, KeyValuePair<string, double>>> s_Invokes = new List<KeyValuePair<MonoBehaviour, KeyValuePair<string, double>>>();
        static readonly List<KeyValuePair<Object, double>> s_PendingDestroy = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        internal static string s_SceneToLoad;

        /// <summary>
        /// Set by Application.Quit: the host ends its run.
        /// </summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>
        /// Every exception logged since the last Reset, so a test can assert there was none.
        /// </summary>
        public static readonly List<string> Errors = new List<string>();

        internal static int frame { get { return s_Frame; } }

        internal static double now { get { return s_Frame / (double)FramesPerSecond; } }

        /// <summary>
        /// Runs one frame.
        /// </summary>
        public static void Step()
        {
            s_Frame++;
            RunStarts();
            Physics2D.Step();
            // Step sends Update but no LateUpdate of its own, unlike Unity, which calls LateUpdate
            // after all the Updates of the frame.
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Started && IsLive(mb))
                    Send(mb, "Update");
            }
            RunInvokes();
            RunCoroutines(false);
            RunCoroutines(true);
            RunDestroys();
            LoadScene();
            s_Objects.RemoveAll(go => go.m_Destroyed);
            s_Behaviours.RemoveAll(mb => mb.m_Destroyed);
            s_Coroutines.RemoveAll(co => co.m_Done);
        }

        /// <summary>
        /// Runs frames for the given seconds of game time, or until the game quits.
        /// </summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds * FramesPerSecond);
            for (int i = 0; i < frames && !QuitRequested; i++)
                Step();
        }

        /// <summary>
        /// Forgets every object, DontDestroyOnLoad ones too, without sending them messages, and sets
        /// time back to 0; PlayerPrefs are read again from their file at next use, as in a new start.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in s_Objects)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components)
                    c.m_Destroyed = true;
            }
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_PendingStart.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_PendingDestroy.Clear();
            s_SceneToLoad = null;
            s_Frame = 0;
            QuitRequested = false;
            Errors.Clear();
            Physics2D.Reset();
            Input.Reset();
            Gizmos.Reset();
            PlayerPrefs.Unload();
        }

        internal static IEnumerable<GameObject> Objects()
        {
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (!go.m_Destroyed)
                    yield return go;
            }
        }

        /// <summary>
        /// Components of the type on active scene objects, in the order they were added.
        /// </summary>
        internal static IEnumerable<Component> ActiveComponents(Type type)
        {
            foreach (GameObject go in Objects())
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                        yield return c;
                }
            }
        }

        static bool IsLive(MonoBehaviour mb)
        {
            return !mb.m_Destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        // ---------------------------------------------------------------- objects

        internal static void Register(GameObject go)
        {
            s_Objects.Add(go);
        }

        /// <summary>
        /// A component added to a scene object: Awake and OnEnable at once when the object is active.
        /// </summary>
        internal static void Added(Component c)
        {
            Physics2D.Added(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null)
                return;
            s_Behaviours.Add(mb);
            s_PendingStart.Add(mb);
            if (mb.gameObject.activeInHierarchy)
                Activate(mb);
        }

        /// <summary>
        /// Brings a hierarchy built as an asset (a clone) into the scene.
        /// </summary>
        internal static void Adopt(GameObject root)
        {
            List<GameObject> all = new List<GameObject>();
            Subtree(root, all);
            foreach (GameObject go in all)
            {
                go.m_IsAsset = false;
                s_Objects.Add(go);
                foreach (Component c in go.m_Components)
                {
                    Physics2D.Added(c);
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null)
                    {
                        s_Behaviours.Add(mb);
                        s_PendingStart.Add(mb);
                    }
                }
            }
            foreach (GameObject go in all)
            {
                if (go.activeInHierarchy)
                    ActivateAll(go);
            }
        }

        static void Subtree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transform.m_Children)
                Subtree(child.gameObject, list);
        }

        static void Activate(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && !mb.m_OnEnableSent && !mb.m_Destroyed)
            {
                mb.m_OnEnableSent = true;
                Send(mb, "OnEnable");
            }
        }

        static void Deactivate(MonoBehaviour mb)
        {
            if (mb.m_OnEnableSent)
            {
                mb.m_OnEnableSent = false;
                Send(mb, "OnDisable");
            }
        }

        static void ActivateAll(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.m_Destroyed)
                    Activate(mb);
            }
        }

        internal static void SetActive(GameObject go, bool value)
        {
            bool was = go.activeInHierarchy;
            go.m_ActiveSelf = value;
            if (!go.m_IsAsset && was != go.activeInHierarchy)
                ActiveChanged(go, was);
        }

        /// <summary>
        /// OnEnable or OnDisable through the subtree; deactivation also ends its coroutines.
        /// </summary>
        internal static void ActiveChanged(GameObject go, bool was)
        {
            if (go.m_IsAsset)
                return;
            List<GameObject> all = new List<GameObject>();
            Subtree(go, all);
            foreach (GameObject g in all)
            {
                if (!g.activeInHierarchy == !was)
                    continue;
                foreach (Component c in g.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || mb.m_Destroyed)
                        continue;
                    if (was)
                    {
                        Deactivate(mb);
                        StopCoroutines(mb, null, null);
                    }
                    else
                    {
                        Activate(mb);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || b.gameObject.m_IsAsset || !b.gameObject.activeInHierarchy)
                return;
            if (b.enabled)
                Activate(mb);
            else
                Deactivate(mb);
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj == null)
                return;
            s_PendingDestroy.Add(new KeyValuePair<Object, double>(obj, now + t));
        }

        /// <summary>
        /// Destroys at once: OnDisable and OnDestroy through the hierarchy, then the objects equal
        /// null.
        /// </summary>
        internal static void DestroyNow(Object obj, bool messages)
        {
            if (obj == null)
                return;
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            // Destroying a Transform here destroys its whole GameObject; Unity refuses to destroy
            // a Transform and logs an error.
            if (comp is Transform)
                go = comp.gameObject;
            if (go != null)
            {
                List<GameObject> all = new List<GameObject>();
                Subtree(go, all);
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.m_Components.ToArray())
                        DestroyComponent(c, messages && !g.m_IsAsset);
                    g.m_Destroyed = true;
                }
                if (go.transform.m_Parent != null)
                    go.transform.m_Parent.m_Children.Remove(go.transform);
                go.transform.m_Parent = null;
            }
            else if (comp != null)
            {
                DestroyComponent(comp, messages && !comp.gameObject.m_IsAsset);
                comp.gameObject.m_Components.Remove(comp);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        static void DestroyComponent(Component c, bool messages)
        {
            if (c.m_Destroyed)
                return;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                StopCoroutines(mb, null, null);
                s_Invokes.RemoveAll(i => i.Key == mb);
                if (messages)
                {
                    Deactivate(mb);
                    if (mb.m_Awoken)
                        Send(mb, "OnDestroy");
                }
            }
            c.m_Destroyed = true;
        }

        // ---------------------------------------------------------------- messages

        static MethodInfo FindMethod(Type type, string name)
        {
            var key = (type, name);
            MethodInfo found;
            if (s_Methods.TryGetValue(key, out found))
                return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1 && (found == null || m.GetParameters().Length == 0))
                        found = m;
                }
                if (found != null)
                    break;
            }
            s_Methods[key] = found;
            return found;
        }

        /// <summary>
        /// Calls a message by name, as Unity does: private and inherited methods count, a missing
        /// one is skipped, and an exception is logged while the frame goes on.
        /// </summary>
        internal static object Send(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null)
                return null;
            object[] pass = m.GetParameters().Length == 0 ? null : new object[] { args.Length > 0 ? args[0] : null };
            try
            {
                return m.Invoke(mb, pass);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        static void RunStarts()
        {
            for (int round = 0; round < 100; round++)
            {
                List<MonoBehaviour> ready = s_PendingStart.FindAll(mb => mb.m_Destroyed || IsLive(mb));
                if (ready.Count == 0)
                    return;
                s_PendingStart.RemoveAll(ready.Contains);
                foreach (MonoBehaviour mb in ready)
                {
                    if (mb.m_Destroyed || !IsLive(mb))
                        continue;
                    mb.m_Started = true;
                    IEnumerator routine = Send(mb, "Start") as IEnumerator;
                    if (routine != null)
                        StartCoroutine(mb, routine, null);
                }
            }
        }

        internal static void Invoke(MonoBehaviour mb, string name, float time)
        {
            s_Invokes.Add(new KeyValuePair<MonoBehaviour, KeyValuePair<string, double>>(mb, new KeyValuePair<string, double>(name, now + time)));
        }

        static void RunInvokes()
        {
            var due = s_Invokes.FindAll(i => i.Value.Value <= now + 1e-6);
            s_Invokes.RemoveAll(due.Contains);
            foreach (var i in due)
            {
                if (!i.Key.m_Destroyed)
                    Send(i.Key, i.Value.Key);
            }
        }

        static void RunDestroys()
        {
            var due = s_PendingDestroy.FindAll(d => d.Value <= now + 1e-6);
            s_PendingDestroy.RemoveAll(due.Contains);
            foreach (var d in due)
                DestroyNow(d.Key, true);
        }

        static void LoadScene()
        {
            string name = s_SceneToLoad;
            if (name == null)
                return;
            s_SceneToLoad = null;
            foreach (GameObject go in Objects())
            {
                if (go.transform.m_Parent == null && !go.m_DontDestroy)
                    DestroyNow(go, true);
            }
            SceneManagement.SceneManager.RaiseLoaded(name);
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            Coroutine co = new Coroutine { m_Owner = owner, m_Routine = routine, m_Name = name };
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        /// <summary>
        /// Runs the coroutine to its next yield and notes what it waits for.
        /// </summary>
        static void Advance(Coroutine co)
        {
            try
            {
                if (!co.m_Routine.MoveNext())
                {
                    co.m_Done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                co.m_Done = true;
                Debug.LogException(e);
                return;
            }
            object wait = co.m_Routine.Current;
            co.m_YieldFrame = s_Frame;
            co.m_Wait = wait;
            if (wait is WaitForSeconds)
                co.m_ResumeAt = now + ((WaitForSeconds)wait).m_Seconds;
            else if (wait is WaitForSecondsRealtime)
                co.m_ResumeAt = now + ((WaitForSecondsRealtime)wait).m_Seconds;
        }

        static bool Ready(Coroutine co)
        {
            if (co.m_YieldFrame >= s_Frame)
                return false;
            object wait = co.m_Wait;
            if (wait is WaitForEndOfFrame)
                return false;
            if (wait is WaitForSeconds || wait is WaitForSecondsRealtime)
                return co.m_ResumeAt <= now + 1e-6;
            if (wait is Coroutine)
                return ((Coroutine)wait).m_Done;
            // Any other yielded value resumes on the next frame without being run or checked,
            // including an IEnumerator. Unity instead runs a yielded IEnumerator as a nested
            // coroutine.
            return true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done)
                    continue;
                if (co.m_Owner.m_Destroyed)
                {
                    co.m_Done = true;
                    continue;
                }
                bool ready = endOfFrame ? co.m_Wait is WaitForEndOfFrame : Ready(co);
                if (ready)
                    Advance(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name, Coroutine one)
        {
            foreach (Coroutine co in s_Coroutines)
            {
                if (co.m_Owner == (object)owner && (one == null || co == one) && (name == null || co.m_Name == name))
                    co.m_Done = true;
            }
        }
    }
}
