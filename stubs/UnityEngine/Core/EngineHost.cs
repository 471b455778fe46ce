// Stand-in only (not a Unity API): the host's side of the engine. It keeps the live objects, runs Unity's player
// loop one frame at a time (Start, FixedUpdate + physics, Update, coroutines, Invoke, LateUpdate, the renderers'
// visibility, end of frame, destroy queue, scene loads), loads the scenes the host registered by name, counts logged
// errors and can reset everything for a test.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        static readonly List<GameObject> gameObjects = new List<GameObject>();
        static readonly List<Component> pendingActivation = new List<Component>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly List<List<GameObject>> captures = new List<List<GameObject>>();
        static int deferDepth;
        static float fixedAccumulator;

        /// <summary>Where Debug and the trace lines go.</summary>
        public static TextWriter Output = Console.Out;
        /// <summary>Prints the engine's own trace lines (scene loads, audio played) when set.</summary>
        public static bool Trace;
        /// <summary>The length of one frame the host steps.</summary>
        public static float FrameTime = 0.02f;
        public static int ErrorCount { get; internal set; }
        public static int ExceptionCount { get; internal set; }
        public static bool QuitRequested { get; internal set; }

        public static void TraceLine(string line)
        {
            if (Trace)
            {
                Output.WriteLine(line);
            }
        }

        #region Scenes
        /// <summary>Registers the code that creates the objects the scene of this name holds.</summary>
        public static void RegisterScene(string name, Action build)
        {
            sceneBuilders[name] = build;
        }

        internal static void BuildScene(string name, bool single)
        {
            if (!sceneBuilders.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            if (single)
            {
                foreach (GameObject go in gameObjects.ToArray())
                {
                    if (!go.destroyed && go.transform.parent == null && !go.dontDestroyOnLoad)
                    {
                        DestroyNow(go);
                    }
                }
            }
            TraceLine("[Scene] loading " + name);
            Deferred(build);
            TraceLine("[Scene] loaded " + name);
        }

        /// <summary>Runs code that creates objects the way a scene load does: Awake and OnEnable of everything it
        /// created run once it has returned, after all the fields have been wired.</summary>
        public static void Deferred(Action build)
        {
            deferDepth++;
            try
            {
                build();
            }
            finally
            {
                deferDepth--;
            }
            if (deferDepth == 0)
            {
                Component[] created = pendingActivation.ToArray();
                pendingActivation.Clear();
                foreach (Component c in created)
                {
                    c.pending = false;
                }
                foreach (Component c in created)
                {
                    if (!c.destroyed)
                    {
                        RefreshComponent(c);
                    }
                }
            }
        }

        /// <summary>Creates a prefab asset: the objects the build creates are kept out of the scene and never run;
        /// Instantiate makes live copies of them.</summary>
        public static GameObject Prefab(Func<GameObject> build)
        {
            List<GameObject> created = new List<GameObject>();
            captures.Add(created);
            GameObject root;
            deferDepth++;
            try
            {
                root = build();
            }
            finally
            {
                deferDepth--;
                captures.Remove(created);
            }
            foreach (GameObject go in created)
            {
                go.isAsset = true;
                gameObjects.Remove(go);
                foreach (Component c in go.components)
                {
                    pendingActivation.Remove(c);
                    c.pending = false;
                }
            }
            return root;
        }
        #endregion

        #region Registry
        internal static void Register(GameObject go)
        {
            gameObjects.Add(go);
            foreach (List<GameObject> capture in captures)
            {
                capture.Add(go);
            }
        }

        internal static IEnumerable<GameObject> LiveGameObjects()
        {
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (!go.destroyed)
                {
                    yield return go;
                }
            }
        }

        /// <summary>Live objects of a type, as FindObjectsOfType sees them: components on active objects only.</summary>
        internal static IEnumerable<Object> LiveObjects(Type type)
        {
            foreach (GameObject go in LiveGameObjects())
            {
                // GameObjects are yielded even when inactive. Unity's FindObjectsOfType leaves
                // inactive objects out.
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        /// <summary>Every live component of a type, active or not (the engine's own lists).</summary>
        public static List<T> AllComponents<T>() where T : class
        {
            List<T> found = new List<T>();
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (go.destroyed)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (!c.destroyed && c is T t)
                    {
                        found.Add(t);
                    }
                }
            }
            return found;
        }

        internal static void Reparented(GameObject go)
        {
            Transform p = go.transform.parent;
            if (p != null && p.gameObject.isAsset && !go.isAsset)
            {
                MarkAsset(go);
            }
            RefreshHierarchy(go);
        }

        static void MarkAsset(GameObject go)
        {
            go.isAsset = true;
            gameObjects.Remove(go);
            foreach (Transform child in go.transform.children)
            {
                MarkAsset(child.gameObject);
            }
        }
        #endregion

        #region Lifecycle
        internal static void ComponentAdded(Component c)
        {
            if (c.gameObject.isAsset)
            {
                return;
            }
            if (deferDepth > 0)
            {
                c.pending = true;
                pendingActivation.Add(c);
                return;
            }
            RefreshComponent(c);
        }

        internal static void RefreshHierarchy(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                RefreshComponent(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                RefreshHierarchy(child.gameObject);
            }
        }

        internal static void RefreshComponent(Component c)
        {
            if (c.pending || c.destroyed || c.gameObject.isAsset)
            {
                return;
            }
            bool activeObject = c.gameObject.activeInHierarchy;
            if (activeObject && !c.awoken)
            {
                c.awoken = true;
                if (c is MonoBehaviour mb)
                {
                    CallMessage(mb, "Awake");
                }
            }
            bool run = c.WantsToRun && !c.destroyed;
            if (run == c.running)
            {
                return;
            }
            c.running = run;
            if (run)
            {
                c.EngineEnable();
                if (c is MonoBehaviour mb)
                {
                    CallMessage(mb, "OnEnable");
                }
            }
            else
            {
                c.EngineDisable();
                if (c is MonoBehaviour mb)
                {
                    if (!activeObject)
                    {
                        Coroutines.StopAll(mb);
                    }
                    CallMessage(mb, "OnDisable");
                }
            }
        }

        internal static void CallMessage(MonoBehaviour mb, string message)
        {
            MethodInfo m = MessageCache.Find(mb.GetType(), message);
            if (m != null)
            {
                CallMessage(mb, m, null);
            }
        }

        /// <summary>Calls a script method as the engine does: an exception is logged and the loop goes on; a method
        /// that returns IEnumerator runs as a coroutine.</summary>
        internal static object CallMessage(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                object result = m.Invoke(mb, args);
                // Here any message that returns IEnumerator starts a coroutine, Update included.
                // Unity runs only Start and some event messages as coroutines.
                if (result is System.Collections.IEnumerator routine && m.ReturnType != typeof(void))
                {
                    Coroutines.Start(mb, routine, null);
                }
                return result;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                // As Unity: the whole hierarchy is deactivated, the parent before its children, before any of it goes
                DisableHierarchy(go);
                foreach (Transform child in go.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component c in go.components.ToArray())
                {
                    DestroyComponent(c);
                }
                go.destroyed = true;
                go.transform.parent?.children.Remove(go.transform);
                gameObjects.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted.");
                    return;
                }
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void DisableHierarchy(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                DisableComponent(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                DisableHierarchy(child.gameObject);
            }
        }

        static void DisableComponent(Component c)
        {
            if (c.running)
            {
                c.running = false;
                c.EngineDisable();
                if (c is MonoBehaviour mb)
                {
                    Coroutines.StopAll(mb);
                    CallMessage(mb, "OnDisable");
                }
            }
        }

        static void DestroyComponent(Component c)
        {
            DisableComponent(c);
            if (c.awoken && c is MonoBehaviour script)
            {
                CallMessage(script, "OnDestroy");
            }
            Coroutines.StopAll(c as MonoBehaviour);
            Invoker.Cancel(c as MonoBehaviour, null);
            c.destroyed = true;
        }
        #endregion

        #region Player loop
        /// <summary>Runs the player loop for this many seconds of frames.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames && !QuitRequested; i++)
            {
                Frame();
            }
        }

        /// <summary>Runs frames until the condition holds or the time runs out; answers whether it held.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            float end = Time.unscaledTime + maxSeconds;
            while (!condition())
            {
                if (Time.unscaledTime >= end || QuitRequested)
                {
                    return false;
                }
                Frame();
            }
            return true;
        }

        /// <summary>One frame of Unity's player loop.</summary>
        public static void Frame()
        {
            Time.BeginFrame(FrameTime);
            RunStarts();
            // Unity reads the devices at the start of the frame: FixedUpdate sees this frame's input too
            Input.BeginUpdate();
            fixedAccumulator += Time.deltaTime;
            // Unity limits the catch-up with Time.maximumDeltaTime. Here every whole fixed step
            // that is owed runs, so a long frame runs many of them.
            while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.BeginFixed();
                ForEachRunning("FixedUpdate");
                FixedStep(Time.fixedDeltaTime);
                Coroutines.Resume(Coroutines.Phase.FixedUpdate);
                Time.EndFixed();
            }
            RunStarts();
            ForEachRunning("Update");
            FrameStep(Time.deltaTime);
            Coroutines.Resume(Coroutines.Phase.Update);
            Invoker.Run();
            ForEachRunning("LateUpdate");
            RenderStep();
            Event.DeliverKeyEvents();
            Coroutines.Resume(Coroutines.Phase.EndOfFrame);
            Input.EndFrame();
            // Queued objects are destroyed only here, after rendering and after the end-of-frame
            // coroutines. Unity destroys them before rendering.
            RunDestroyQueue();
            SceneManagement.SceneManager.Step();
        }

        static void RunStarts()
        {
            foreach (Component c in AllComponents<MonoBehaviour>())
            {
                if (c.running && !c.started)
                {
                    c.started = true;
                    CallMessage((MonoBehaviour)c, "Start");
                }
            }
        }

        // As Unity's behaviour lists, the pass calls the scripts running at its start: one enabled during it waits
        // for the next frame's
        static void ForEachRunning(string message)
        {
            foreach (MonoBehaviour mb in AllComponents<MonoBehaviour>().FindAll(b => b.running && b.started))
            {
                if (mb.running && !mb.destroyed)
                {
                    MethodInfo m = MessageCache.Find(mb.GetType(), message);
                    if (m != null)
                    {
                        CallMessage(mb, m, null);
                    }
                }
            }
        }

        static void RunDestroyQueue()
        {
            if (destroyQueue.Count == 0)
            {
                return;
            }
            KeyValuePair<Object, float>[] due = destroyQueue.FindAll(p => p.Value <= Time.time).ToArray();
            destroyQueue.RemoveAll(p => p.Value <= Time.time);
            foreach (KeyValuePair<Object, float> p in due)
            {
                if (!p.Key.destroyed)
                {
                    DestroyNow(p.Key);
                }
            }
        }

        /// <summary>Application.Quit: OnApplicationQuit on every script, then the host's loop ends.</summary>
        internal static void Quit()
        {
            if (QuitRequested)
            {
                return;
            }
            foreach (MonoBehaviour mb in AllComponents<MonoBehaviour>())
            {
                CallMessage(mb, "OnApplicationQuit");
            }
            QuitRequested = true;
            TraceLine("[Application] quit");
        }

        // Each built-in system steps and resets itself in its own file (a partial method left unwritten is skipped).
        static partial void PhysicsStep(float dt);
        static partial void NavigationStep(float dt);
        static partial void AnimationStep(float dt);
        static partial void RenderStep();
        static partial void ResetPhysics();
        static partial void ResetNavigation();
        static partial void ResetRendering();

        static void FixedStep(float dt)
        {
            PhysicsStep(dt);
        }

        static void FrameStep(float dt)
        {
            NavigationStep(dt);
            AnimationStep(dt);
        }

        static void ResetSubsystems()
        {
            ResetPhysics();
            ResetNavigation();
            ResetRendering();
        }

        /// <summary>Destroys every object, clears the scenes, time, input, logs and statics of the stand-in, and
        /// reloads PlayerPrefs (from the folder Application.persistentDataPath now names).</summary>
        public static void Reset()
        {
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            gameObjects.Clear();
            pendingActivation.Clear();
            destroyQueue.Clear();
            sceneBuilders.Clear();
            captures.Clear();
            deferDepth = 0;
            fixedAccumulator = 0f;
            ErrorCount = 0;
            ExceptionCount = 0;
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
            Coroutines.Reset();
            Invoker.Reset();
            PlayerPrefs.Reload();
            SceneManagement.SceneManager.Reset();
            AudioListener.pause = false;
            AudioListener.volume = 1f;
            Analytics.Analytics.Recorded.Clear();
            ResetSubsystems();
        }
        #endregion
    }
}
