// Stand-in for the Unity engine's player loop. This is the host's side, not Unity's API: only
// example/ and the tests call it. It registers scenes and assets, builds a scene's objects, steps
// frames (Start, FixedUpdate and physics, Update, coroutines and Invoke, LateUpdate, destroys,
// scene loads), sets keys and axes, and resets all state between tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        class Scene
        {
            public string name;
            public int buildIndex;
            public Action build;
        }

        class Pending
        {
            public Object target;
            public MonoBehaviour owner;
            public string method;
            public float due;
        }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Scene> scenes = new List<Scene>();
        static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Pending> invokes = new List<Pending>();
        static readonly List<Pending> destroys = new List<Pending>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static readonly HashSet<(GameObject, GameObject)> contacts = new HashSet<(GameObject, GameObject)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static string sceneToLoad;
        static bool building;

        /// <summary>Every Debug.Log line since the last reset.</summary>
        public static readonly List<string> log = new List<string>();
        /// <summary>Exceptions thrown by the game's messages, logged as Unity does, since the last reset.</summary>
        public static readonly List<Exception> exceptions = new List<Exception>();
        public static bool quitRequested;
        public static string activeScene;

        public static void Reset(string dataPath)
        {
            foreach (GameObject go in objects.ToList())
            {
                if (go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            objects.Clear();
            scenes.Clear();
            resources.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            destroyQueue.Clear();
            loads.Clear();
            contacts.Clear();
            keysDown.Clear();
            keysHeld.Clear();
            axes.Clear();
            log.Clear();
            exceptions.Clear();
            sceneToLoad = null;
            activeScene = null;
            quitRequested = false;
            building = false;
            Time.scale = 1f;
            Time.time = 0f;
            Time.realtimeSinceStartup = 0f;
            Time.deltaTime = 0f;
            Time.frameCount = 0;
            Application.dataPath = dataPath;
            PlayerPrefs.Reload();
        }

        public static void RegisterScene(string name, int buildIndex, Action build)
        {
            scenes.Add(new Scene { name = name, buildIndex = buildIndex, build = build });
        }

        public static void RegisterResource(string name, Object asset)
        {
            resources[name] = asset;
        }

        internal static Object LoadResource(string name)
        {
            Object asset;
            return resources.TryGetValue(name, out asset) ? asset : null;
        }

        /// <summary>
        /// Runs a builder that makes objects and sets their fields, then wakes them in creation
        /// order (Awake and OnEnable), as a scene load does.
        /// </summary>
        public static void Build(Action build)
        {
            int first = objects.Count;
            building = true;
            try
            {
                build();
            }
            finally
            {
                building = false;
            }
            foreach (GameObject go in objects.Skip(first).ToList())
            {
                RefreshObject(go);
            }
        }

        /// <summary>Keeps an object out of the running scene, as a prefab asset is.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.isPrefab = true;
            return go;
        }

        public static void LoadScene(string name)
        {
            Scene scene = scenes.FirstOrDefault(s => s.name == name);
            if (scene == null)
            {
                Debug.Log("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject go in objects.ToList())
            {
                if (go.transform.parent == null && !go.kept)
                {
                    DestroyNow(go);
                }
            }
            activeScene = name;
            Build(scene.build);
        }

        internal static void RequestLoad(string name)
        {
            sceneToLoad = name;
        }

        internal static string SceneName(int buildIndex)
        {
            Scene scene = scenes.FirstOrDefault(s => s.buildIndex == buildIndex);
            return scene == null ? "#" + buildIndex : scene.name;
        }

        internal static void StartLoad(AsyncOperation operation)
        {
            loads.Add(operation);
        }

        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
        }

        public static void HoldKey(KeyCode key, bool held)
        {
            if (held)
            {
                keysHeld.Add(key);
            }
            else
            {
                keysHeld.Remove(key);
            }
        }

        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        public static IEnumerable<GameObject> SceneObjects()
        {
            return objects.Where(g => !g.destroyed && !g.InPrefab).ToList();
        }

        public static GameObject Find(string name)
        {
            return SceneObjects().FirstOrDefault(g => g.name == name);
        }

        public static void Run(float seconds, float frameTime = 0.02f)
        {
            for (float t = 0; t < seconds - 1e-4f && !quitRequested; t += frameTime)
            {
                Step(frameTime);
            }
        }

        public static void Step(float frameTime = 0.02f)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = frameTime;
            Time.realtimeSinceStartup += frameTime;
            Time.deltaTime = frameTime * Time.scale;
            Time.time += Time.deltaTime;

            for (int pass = 0; pass < 10; pass++)
            {
                List<Behaviour> toStart = Behaviours().Where(b => b.isOn && !b.started).ToList();
                if (toStart.Count == 0)
                {
                    break;
                }
                foreach (Behaviour b in toStart)
                {
                    if (b.isOn && !b.started)
                    {
                        b.started = true;
                        Call(b, "Start");
                    }
                }
            }
            // FixedUpdate and physics run exactly once per frame, stepped by the frame's scaled
            // time; Unity runs them on a fixed timestep, zero or more times per frame, though it
            // also skips them while the time scale is 0.
            if (Time.scale > 0f)
            {
                CallAll("FixedUpdate");
                Physics();
            }
            CallAll("Update");
            RunCoroutines();
            RunInvokes();
            CallAll("LateUpdate");
            RunLoads();

            foreach (Pending p in destroys.Where(d => d.due <= Time.time).ToList())
            {
                destroys.Remove(p);
                destroyQueue.Add(p.target);
            }
            while (destroyQueue.Count > 0)
            {
                Object target = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (target is GameObject go)
                {
                    DestroyNow(go);
                }
                else if (target is Component c)
                {
                    DestroyComponent(c);
                }
                else if (target != null)
                {
                    target.destroyed = true;
                }
            }
            if (sceneToLoad != null)
            {
                string name = sceneToLoad;
                sceneToLoad = null;
                LoadScene(name);
            }
            keysDown.Clear();
        }

        static IEnumerable<Behaviour> Behaviours()
        {
            return SceneObjects().SelectMany(g => g.components.OfType<Behaviour>().ToList());
        }

        static void CallAll(string message)
        {
            foreach (Behaviour b in Behaviours().ToList())
            {
                if (b.isOn && b.started && !b.destroyed)
                {
                    Call(b, message);
                }
            }
        }

        /// <summary>
        /// Moves the bodies, then sends OnCollisionEnter to both sides of each pair that has come
        /// within 1 unit, once per touch; at least one side of a pair has a Rigidbody.
        /// </summary>
        static void Physics()
        {
            List<GameObject> solids = SceneObjects().Where(g => g.activeInHierarchy && (g.GetComponent<Rigidbody>() != null || g.GetComponent<CharacterController>() != null)).ToList();
            foreach (GameObject solid in solids)
            {
                solid.GetComponent<Rigidbody>()?.Integrate(Time.deltaTime);
            }
            for (int i = 0; i < solids.Count; i++)
            {
                for (int j = i + 1; j < solids.Count; j++)
                {
                    GameObject a = solids[i];
                    GameObject b = solids[j];
                    if (a.GetComponent<Rigidbody>() == null && b.GetComponent<Rigidbody>() == null)
                    {
                        continue;
                    }
                    // Two bodies touch when their positions are under 1 unit apart, whatever their
                    // size or shape; Unity tests Collider surfaces and needs a Collider on both
                    // sides. Only OnCollisionEnter is sent here, never the OnCollisionStay or
                    // OnCollisionExit that Unity also sends.
                    if (Vector3.Distance(a.transform.position, b.transform.position) >= 1f)
                    {
                        contacts.Remove((a, b));
                    }
                    else if (contacts.Add((a, b)))
                    {
                        Collide(a, b);
                        Collide(b, a);
                    }
                }
            }
        }

        static void Collide(GameObject self, GameObject other)
        {
            foreach (Behaviour b in self.components.OfType<Behaviour>().ToList())
            {
                // Only an OnCollisionEnter that takes one argument is found; Unity also calls one
                // declared with no parameter, which is skipped here.
                CallWith(b, "OnCollisionEnter", new Collision { gameObject = other });
            }
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        /// <summary>Wakes, enables or disables the components of one object to match its state.</summary>
        internal static void RefreshObject(GameObject go)
        {
            if (building || go.destroyed || go.InPrefab)
            {
                return;
            }
            foreach (Behaviour b in go.components.OfType<Behaviour>().ToList())
            {
                if (b.destroyed)
                {
                    continue;
                }
                if (go.activeInHierarchy && !b.awoken)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
                bool wanted = go.activeInHierarchy && b.enabledSelf && !b.destroyed;
                if (wanted && !b.isOn)
                {
                    b.isOn = true;
                    Call(b, "OnEnable");
                }
                else if (!wanted && b.isOn)
                {
                    b.isOn = false;
                    Call(b, "OnDisable");
                }
                if (!go.activeInHierarchy && b is MonoBehaviour mb)
                {
                    StopCoroutines(r => r.owner == mb);
                }
            }
        }

        internal static void RefreshTree(GameObject go)
        {
            RefreshObject(go);
            foreach (Transform child in go.transform.children.ToList())
            {
                RefreshTree(child.gameObject);
            }
        }

        static List<GameObject> Subtree(GameObject go)
        {
            List<GameObject> all = new List<GameObject> { go };
            foreach (Transform child in go.transform.children)
            {
                all.AddRange(Subtree(child.gameObject));
            }
            return all;
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            List<GameObject> all = Subtree(go);
            List<Behaviour> behaviours = all.SelectMany(g => g.components.OfType<Behaviour>()).ToList();
            foreach (Behaviour b in behaviours.Where(b => b.isOn))
            {
                b.isOn = false;
                Call(b, "OnDisable");
            }
            foreach (Behaviour b in behaviours.Where(b => b.awoken))
            {
                Call(b, "OnDestroy");
            }
            foreach (GameObject g in all)
            {
                g.destroyed = true;
                foreach (Component c in g.components)
                {
                    c.destroyed = true;
                }
                objects.Remove(g);
            }
            coroutines.RemoveAll(r => r.owner.destroyed);
            if (go.transform.parent != null)
            {
                go.transform.parent.children.Remove(go.transform);
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            if (c is Behaviour b)
            {
                if (b.isOn)
                {
                    b.isOn = false;
                    Call(b, "OnDisable");
                }
                if (b.awoken)
                {
                    Call(b, "OnDestroy");
                }
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
            coroutines.RemoveAll(r => r.owner == c);
        }

        internal static void ScheduleDestroy(Object target, float delay)
        {
            if (delay <= 0f)
            {
                destroyQueue.Add(target);
            }
            else
            {
                destroys.Add(new Pending { target = target, due = Time.time + delay });
            }
        }

        internal static void ScheduleInvoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new Pending { owner = owner, method = method, due = Time.time + delay });
        }

        static void RunInvokes()
        {
            foreach (Pending p in invokes.Where(i => i.due <= Time.time).ToList())
            {
                invokes.Remove(p);
                if (!p.owner.destroyed)
                {
                    Call(p.owner, p.method);
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(Predicate<Coroutine> match)
        {
            foreach (Coroutine c in coroutines.Where(r => match(r)))
            {
                c.done = true;
            }
            coroutines.RemoveAll(match);
        }

        static void Advance(Coroutine c)
        {
            c.lastFrame = Time.frameCount;
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Report(e);
                more = false;
            }
            if (!more)
            {
                c.done = true;
                coroutines.Remove(c);
                return;
            }
            object current = c.routine.Current;
            if (current is WaitForSeconds wait)
            {
                c.realtime = false;
                c.resumeTime = Time.time + wait.seconds;
            }
            else if (current is WaitForSecondsRealtime realWait)
            {
                c.realtime = true;
                c.resumeTime = Time.realtimeSinceStartup + realWait.seconds;
            }
            else
            {
                // Any other yield, such as null, WaitForEndOfFrame, WaitForFixedUpdate, an
                // AsyncOperation or another coroutine, resumes on the next frame; Unity waits for
                // the fixed step, the end of the frame, the load or the inner coroutine to finish.
                c.realtime = false;
                c.resumeTime = 0;
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done || c.lastFrame == Time.frameCount || c.owner.destroyed)
                {
                    continue;
                }
                double now = c.realtime ? Time.realtimeSinceStartup : Time.time;
                if (now + 1e-4 >= c.resumeTime)
                {
                    Advance(c);
                }
            }
        }

        static void RunLoads()
        {
            foreach (AsyncOperation operation in loads.ToList())
            {
                // Each frame adds 0.25 up to a cap of 0.9, so from 0 the progress reads 0.25, 0.5,
                // 0.75 and then 0.9. Once allowSceneActivation is set, the next frame marks the
                // load done, and the scene is swapped at the end of that same frame. Unity also
                // holds progress at 0.9, but its pace follows the real load.
                if (operation.progress < 0.9f)
                {
                    operation.progress = Math.Min(0.9f, operation.progress + 0.25f);
                }
                else if (operation.allowSceneActivation)
                {
                    loads.Remove(operation);
                    operation.progress = 1f;
                    operation.isDone = true;
                    sceneToLoad = operation.sceneName;
                }
            }
        }

        static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            MethodInfo found;
            if (methods.TryGetValue((type, name, parameters), out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
                if (found != null)
                {
                    break;
                }
            }
            methods[(type, name, parameters)] = found;
            return found;
        }

        static void Report(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            exceptions.Add(e);
            Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        internal static bool Call(Behaviour b, string message)
        {
            MethodInfo m = FindMethod(b.GetType(), message, 0);
            if (m == null)
            {
                return false;
            }
            try
            {
                m.Invoke(b, null);
            }
            catch (Exception e)
            {
                Report(e);
            }
            return true;
        }

        static void CallWith(Behaviour b, string message, object argument)
        {
            MethodInfo m = FindMethod(b.GetType(), message, 1);
            if (m != null)
            {
                try
                {
                    m.Invoke(b, new[] { argument });
                }
                catch (Exception e)
                {
                    Report(e);
                }
            }
        }

        /// <summary>SendMessage: the value is converted to the parameter's type.</summary>
        internal static bool CallWithValue(Behaviour b, string message, object value)
        {
            MethodInfo m = value == null ? null : FindMethod(b.GetType(), message, 1);
            if (m == null)
            {
                return Call(b, message);
            }
            Type target = m.GetParameters()[0].ParameterType;
            object argument = value;
            if (!target.IsInstanceOfType(value))
            {
                argument = target.IsEnum ? Enum.Parse(target, value.ToString()) : Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
            }
            CallWith(b, message, argument);
            return true;
        }

        internal static T Clone<T>(T original, Transform parent, bool place, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // Unity's Instantiate also copies other Objects, such as a ScriptableObject or a
                // Material; here they throw.
                throw new NotSupportedException("Instantiate copies game objects and components only");
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            int first = objects.Count;
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, pair.Value, from.GetType(), map, 0);
                }
            }
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            if (place)
            {
                copy.transform.SetPositionAndRotation(position, rotation);
            }
            foreach (GameObject go in objects.Skip(first).ToList())
            {
                RefreshObject(go);
            }
            return original is GameObject ? (T)(Object)copy : (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.activeSelfFlag = source.activeSelfFlag;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                Component added = (Component)Activator.CreateInstance(c.GetType(), true);
                added.Attach(copy);
                copy.components.Add(added);
                if (c is Behaviour b)
                {
                    ((Behaviour)added).enabledSelf = b.enabledSelf;
                }
                map[c] = added;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        static bool Serialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null);
        }

        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(Serialized))
                {
                    object value;
                    if (MapValue(f.GetValue(from), map, depth, out value))
                    {
                        f.SetValue(to, value);
                    }
                }
            }
        }

        /// <summary>
        /// Copies a serialized value: references into the copied hierarchy point at the copies,
        /// arrays, lists and [Serializable] classes are copied anew, and anything Unity would not
        /// serialize is left at the copy's default.
        /// </summary>
        static bool MapValue(object value, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = value;
            // A null field stays null in the copy; Unity's serializer gives a [Serializable] class
            // field a new default instance and turns a null array or list into an empty one.
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return true;
            }
            if (value is Object reference)
            {
                Object mapped;
                result = map.TryGetValue(reference, out mapped) ? mapped : reference;
                return true;
            }
            if (depth > 10)
            {
                return false;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object element;
                    MapValue(array.GetValue(i), map, depth + 1, out element);
                    copy.SetValue(element, i);
                }
                result = copy;
                return true;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    object element;
                    MapValue(item, map, depth + 1, out element);
                    copy.Add(element);
                }
                result = copy;
                return true;
            }
            if (type.IsSerializable && type.IsClass)
            {
                object copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, type, map, depth + 1);
                result = copy;
                return true;
            }
            return false;
        }
    }
}
