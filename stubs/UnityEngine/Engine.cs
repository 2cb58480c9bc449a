// Stand-in for the Unity player loop: the host's API (scenes, frames, input), messages, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class EngineHost
    {
        static readonly List<GameObject> _objects = new List<GameObject>();
        static readonly List<Component> _components = new List<Component>();
        internal static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        internal static readonly List<MonoBehaviour.Invocation> _invokes = new List<MonoBehaviour.Invocation>();
        static readonly List<Object> _destroyQueue = new List<Object>();
        static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        static List<Component> _loaded = new List<Component>();
        static int _loadDepth;
        static int _cloneDepth;
        static GameObject _pendingTap;
        static GameObject _lastTap;
        internal static GameObject _tapped;
        internal static GameObject _released;
        static readonly HashSet<KeyCode> _pendingKeys = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();
        static string _prefsPath;

        public static string playerPrefsPath
        {
            get => _prefsPath;
            set
            {
                _prefsPath = value;
                PlayerPrefs.Load(value);
            }
        }

        public static IEnumerable<GameObject> liveObjects => _objects.Where(o => !o._destroyed && !IsPrefabPart(o)).ToList();

        public static void RegisterScene(string name, Action build) => _scenes[name] = build;

        internal static bool TryGetScene(string name, out Action build) => _scenes.TryGetValue(name, out build);

        public static void LoadScene(Action build)
        {
            _loadDepth++;
            try
            {
                build();
            }
            finally
            {
                _loadDepth--;
            }
            if (_loadDepth > 0)
            {
                return;
            }
            List<Component> loaded = _loaded;
            _loaded = new List<Component>();
            foreach (Component c in loaded)
            {
                if (!c._destroyed)
                {
                    ApplyDefaults(c);
                }
            }
            foreach (Component c in loaded)
            {
                if (!c._destroyed && c._gameObject.activeInHierarchy)
                {
                    Activate(c);
                }
            }
        }

        public static GameObject CreatePrefab(string name)
        {
            GameObject go = new GameObject(name);
            go._prefabRoot = true;
            return go;
        }

        public static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            _released = _lastTap;
            _tapped = _lastTap = _pendingTap;
            _pendingTap = null;
            _keysDown.Clear();
            _keysDown.UnionWith(_pendingKeys);
            _pendingKeys.Clear();

            foreach (MonoBehaviour mb in Behaviours(false))
            {
                if (!mb._started && mb.isActiveAndEnabled)
                {
                    mb._started = true;
                    Send(mb, "Start");
                }
            }
            // FixedUpdate runs exactly once per frame whatever deltaTime is, unlike Unity, which
            // runs it zero or more times per frame at the fixed timestep.
            Broadcast("FixedUpdate");
            // Mouse messages go straight to the enabled behaviours of the tapped object, with no
            // collider or raycast. Unity sends them only to an object whose collider is under the
            // pointer.
            SendMouse(_tapped, "OnMouseDown");
            SendMouse(_released, "OnMouseUp");
            Broadcast("Update");

            // Passes until none moves, so a coroutine waiting on one that just ended goes on this frame.
            for (bool moved = true; moved;)
            {
                moved = false;
                foreach (Coroutine co in _coroutines.ToList())
                {
                    if (!co._done && co.Ready)
                    {
                        co.Step();
                        moved = true;
                    }
                }
            }
            _coroutines.RemoveAll(c => c._done);
            RunInvokes();
            foreach (Component c in _components.ToList())
            {
                if (c is ITicked t && !c._destroyed && ((Behaviour)c).isActiveAndEnabled && !IsPrefabPart(c._gameObject))
                {
                    t.Tick(Time.deltaTime);
                }
            }
            Broadcast("LateUpdate");

            while (_destroyQueue.Count > 0)
            {
                Object o = _destroyQueue[0];
                _destroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
            _keysDown.Clear();
            _tapped = _released = null;
        }

        public static void Tap(GameObject target) => _pendingTap = target;

        public static void PressKey(KeyCode key) => _pendingKeys.Add(key);

        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in Behaviours(false))
            {
                Send(mb, "OnApplicationPause", paused);
            }
        }

        public static void Quit()
        {
            foreach (MonoBehaviour mb in Behaviours(false))
            {
                Send(mb, "OnApplicationQuit");
            }
            PlayerPrefs.Save();
        }

        public static void Reset()
        {
            foreach (GameObject go in _objects.ToList())
            {
                if (go.transform._parent == null)
                {
                    DestroyNow(go);
                }
            }
            _objects.Clear();
            _components.Clear();
            _coroutines.Clear();
            _invokes.Clear();
            _destroyQueue.Clear();
            _scenes.Clear();
            _loaded.Clear();
            _loadDepth = 0;
            _cloneDepth = 0;
            _pendingTap = _lastTap = _tapped = _released = null;
            _pendingKeys.Clear();
            _keysDown.Clear();
            Time.ResetClock();
        }

        // ---- bookkeeping ----

        internal static void Register(GameObject go) => _objects.Add(go);

        internal static void Register(Component c)
        {
            _components.Add(c);
            if (_loadDepth > 0)
            {
                _loaded.Add(c);
            }
        }

        internal static bool IsPrefabPart(GameObject go) => go.transform.root._gameObject._prefabRoot;

        static bool Suppressed(GameObject go) => _loadDepth > 0 || _cloneDepth > 0 || IsPrefabPart(go);

        // Live, awoken behaviours in creation order; with onlyStarted, only those whose Start ran.
        static List<MonoBehaviour> Behaviours(bool onlyStarted)
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (Component c in _components)
            {
                if (c is MonoBehaviour mb && !mb._destroyed && mb._awoken && (!onlyStarted || mb._started) && mb._gameObject.activeInHierarchy && !IsPrefabPart(mb._gameObject))
                {
                    list.Add(mb);
                }
            }
            return list;
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in Behaviours(true))
            {
                if (mb.isActiveAndEnabled && !mb._destroyed)
                {
                    Send(mb, message);
                }
            }
        }

        static void SendMouse(GameObject target, string message)
        {
            if (target == null || !target.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in target._components.ToList())
            {
                if (c is MonoBehaviour mb && mb.isActiveAndEnabled)
                {
                    Send(mb, message);
                }
            }
        }

        static void RunInvokes()
        {
            foreach (MonoBehaviour.Invocation inv in _invokes.ToList())
            {
                while (_invokes.Contains(inv) && Time.time >= inv.time)
                {
                    if (inv.owner._destroyed)
                    {
                        _invokes.Remove(inv);
                        break;
                    }
                    if (inv.rate > 0f)
                    {
                        inv.time += inv.rate;
                    }
                    else
                    {
                        _invokes.Remove(inv);
                    }
                    Send(inv.owner, inv.method);
                }
            }
        }

        // ---- messages ----

        static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();

        // The first declaration found from the most-derived class up, public or not.
        static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            if (_methods.TryGetValue((type, name, argCount), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethod);
            }
            _methods[(type, name, argCount)] = found;
            return found;
        }

        internal static void Send(Component c, string message, object arg = null)
        {
            MethodInfo m = FindMethod(c.GetType(), message, arg == null ? 0 : 1);
            if (m == null)
            {
                return;
            }
            try
            {
                object r = m.Invoke(c, arg == null ? null : new[] { arg });
                // Any message that returns an IEnumerator starts a coroutine here. Unity accepts
                // this only for some messages, such as Start, and not for Update.
                if (r is IEnumerator routine && c is MonoBehaviour mb)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void Activate(Component c)
        {
            GameObject go = c._gameObject;
            if (c._destroyed || Suppressed(go))
            {
                return;
            }
            if (!c._awoken)
            {
                c._awoken = true;
                Send(c, "Awake");
            }
            if (!c._destroyed && go.activeInHierarchy && !c._enableSent && (!(c is Behaviour b) || b._enabled))
            {
                c._enableSent = true;
                Send(c, "OnEnable");
            }
        }

        static void Deactivate(Component c, bool stopCoroutines)
        {
            if (c._enableSent)
            {
                c._enableSent = false;
                Send(c, "OnDisable");
            }
            if (stopCoroutines && c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b._destroyed || Suppressed(b._gameObject) || !b._gameObject.activeInHierarchy)
            {
                return;
            }
            if (b._enabled)
            {
                Activate(b);
            }
            else
            {
                Deactivate(b, false);
            }
        }

        static void Tree(GameObject go, List<GameObject> list, bool activeOnly)
        {
            list.Add(go);
            foreach (Transform child in go.transform._children)
            {
                if (!activeOnly || child._gameObject._activeSelf)
                {
                    Tree(child._gameObject, list, activeOnly);
                }
            }
        }

        internal static void HierarchyActiveChanged(GameObject go, bool active)
        {
            List<GameObject> tree = new List<GameObject>();
            Tree(go, tree, true);
            foreach (GameObject g in tree)
            {
                foreach (Component c in g._components.ToList())
                {
                    if (active)
                    {
                        if (g.activeInHierarchy)
                        {
                            Activate(c);
                        }
                    }
                    else
                    {
                        Deactivate(c, true);
                    }
                }
            }
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object o)
        {
            if (!_destroyQueue.Contains(o))
            {
                _destroyQueue.Add(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o._destroyed)
            {
                return;
            }
            if (o is GameObject go)
            {
                List<GameObject> tree = new List<GameObject>();
                Tree(go, tree, false);
                List<Component> comps = tree.SelectMany(g => g._components).ToList();
                foreach (Component c in comps)
                {
                    Deactivate(c, true);
                }
                foreach (Component c in comps)
                {
                    if (c._awoken && !c._destroyed)
                    {
                        Send(c, "OnDestroy");
                    }
                }
                go.transform._parent?._children.Remove(go.transform);
                go.transform._parent = null;
                foreach (GameObject g in tree)
                {
                    g._destroyed = true;
                    _objects.Remove(g);
                }
                foreach (Component c in comps)
                {
                    Forget(c);
                }
            }
            else if (o is Component c)
            {
                if (c is Transform)
                {
                    Debug.LogError("Can't destroy Transform component of '" + c.name + "'.");
                    return;
                }
                Deactivate(c, true);
                if (c._awoken)
                {
                    Send(c, "OnDestroy");
                }
                c._gameObject._components.Remove(c);
                Forget(c);
            }
            else
            {
                o._destroyed = true;
            }
        }

        static void Forget(Component c)
        {
            c._destroyed = true;
            _components.Remove(c);
            _invokes.RemoveAll(i => i.owner == c);
            foreach (Coroutine co in _coroutines)
            {
                if (co._owner == c)
                {
                    co._done = true;
                }
            }
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            if (typeof(GameObject).IsAssignableFrom(type))
            {
                return liveObjects.Where(g => g.activeInHierarchy);
            }
            return _components.Where(c => !c._destroyed && type.IsInstanceOfType(c) && c._gameObject.activeInHierarchy && !IsPrefabPart(c._gameObject)).ToList();
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (!(original is GameObject) && !(original is Component))
            {
                return original.ShallowCopy();
            }
            GameObject src = original as GameObject ?? ((Component)original)._gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            _cloneDepth++;
            try
            {
                root = CloneTree(src, map);
                foreach (KeyValuePair<Object, Object> pair in map.ToList())
                {
                    if (pair.Key is Component from)
                    {
                        CopyFields(from, pair.Value, map, 0);
                    }
                }
                root.name = src.name + "(Clone)";
                if (parent != null)
                {
                    root.transform._parent = parent;
                    parent._children.Add(root.transform);
                }
                if (parent == null || worldPositionStays)
                {
                    root.transform.position = src.transform.position;
                }
            }
            finally
            {
                _cloneDepth--;
            }
            if (root.activeInHierarchy)
            {
                HierarchyActiveChanged(root, true);
            }
            return original is GameObject ? root : map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(src.name) { tag = src.tag, _activeSelf = src._activeSelf };
            if (g.transform.GetType() != src.transform.GetType())
            {
                g.SetTransform((Transform)Activator.CreateInstance(src.transform.GetType(), true));
            }
            g.transform._localPosition = src.transform._localPosition;
            map[src] = g;
            foreach (Component c in src._components)
            {
                if (c is Transform)
                {
                    map[c] = g.transform;
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy._gameObject = g;
                g._components.Add(copy);
                Register(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform._children)
            {
                GameObject cc = CloneTree(child._gameObject, map);
                cc.transform._parent = g.transform;
                g.transform._children.Add(cc.transform);
            }
            return g;
        }

        // ---- serialization rules ----

        static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();
        const int MaxDepth = 10;

        // Public or [SerializeField], not static/const/readonly/[NonSerialized], of a serializable type; base classes too.
        static FieldInfo[] SerializedFields(Type type)
        {
            if (_fields.TryGetValue(type, out FieldInfo[] found))
            {
                return found;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializable(f.FieldType, true))
                    {
                        list.Add(f);
                    }
                }
            }
            return _fields[type] = list.ToArray();
        }

        static bool IsPlain(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || (t.IsValueType && t.Assembly == typeof(Object).Assembly);

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static bool IsSerializableClass(Type t) => t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters
            && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t);

        static bool IsSerializable(Type t, bool allowCollection)
        {
            if (IsPlain(t) || typeof(Object).IsAssignableFrom(t) || IsSerializableClass(t))
            {
                return true;
            }
            if (!allowCollection)
            {
                return false;
            }
            if (t.IsArray && t.GetArrayRank() == 1)
            {
                return IsSerializable(t.GetElementType(), false);
            }
            return IsList(t) && IsSerializable(t.GetGenericArguments()[0], false);
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, depth));
            }
        }

        static object CopyValue(object v, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || IsPlain(type))
            {
                return v;
            }
            if (v is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            if (depth > MaxDepth)
            {
                return null;
            }
            if (v is Array array)
            {
                Type element = type.GetElementType();
                Array copy = Array.CreateInstance(element, array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), element, map, depth + 1), i);
                }
                return copy;
            }
            if (v is IList list && IsList(type))
            {
                Type element = type.GetGenericArguments()[0];
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, element, map, depth + 1));
                }
                return copy;
            }
            object instance = New(v.GetType());
            CopyFields(v, instance, map, depth + 1);
            return instance;
        }

        static object New(Type t) => t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true)
            : RuntimeHelpers.GetUninitializedObject(t);

        // Unity's serializer leaves no null array, list, string or [Serializable] class in a serialized field.
        internal static void ApplyDefaults(object target, int depth = 0)
        {
            if (depth > MaxDepth)
            {
                return;
            }
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                object value = f.GetValue(target);
                Type t = f.FieldType;
                if (value != null)
                {
                    if (!t.IsValueType && IsSerializableClass(t))
                    {
                        ApplyDefaults(value, depth + 1);
                    }
                    else if (value is IList items)
                    {
                        foreach (object item in items)
                        {
                            if (item != null && !item.GetType().IsValueType && IsSerializableClass(item.GetType()))
                            {
                                ApplyDefaults(item, depth + 1);
                            }
                        }
                    }
                    continue;
                }
                if (t == typeof(string))
                {
                    f.SetValue(target, "");
                }
                else if (t.IsArray)
                {
                    f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                }
                else if (IsList(t))
                {
                    f.SetValue(target, Activator.CreateInstance(t));
                }
                else if (IsSerializableClass(t) && depth < MaxDepth)
                {
                    object instance = New(t);
                    ApplyDefaults(instance, depth + 1);
                    f.SetValue(target, instance);
                }
            }
        }
    }

    // Components the frame loop advances after the coroutines (Animator, NavMeshAgent).
    internal interface ITicked
    {
        void Tick(float deltaTime);
    }
}
