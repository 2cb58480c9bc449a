// Stand-in for UnityEngine.GameObject, Transform and RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _prefabRoot;
        Transform _transform;

        /// <summary>
        /// A plain field, so any string can be set; Unity's tag setter throws for a tag that is not
        /// defined in the project.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            SetTransform(new Transform());
            EngineHost.Register(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        public Transform transform => _transform;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (_transform._parent == null || _transform._parent._gameObject.activeInHierarchy);

        internal void SetTransform(Transform t)
        {
            t._gameObject = this;
            if (_transform == null)
            {
                _components.Insert(0, t);
                EngineHost.Register(t);
            }
            else
            {
                // The replacement takes over the old one's place, values, parent and children.
                Transform old = _transform;
                t._localPosition = old._localPosition;
                t.localScale = old.localScale;
                t._parent = old._parent;
                if (old._parent != null)
                {
                    old._parent._children[old._parent._children.IndexOf(old)] = t;
                }
                t._children.AddRange(old._children);
                foreach (Transform c in t._children)
                {
                    c._parent = t;
                }
                old._children.Clear();
                _components[_components.IndexOf(old)] = t;
                old._destroyed = true;
                EngineHost.Register(t);
            }
            _transform = t;
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            _activeSelf = value;
            if (was != activeInHierarchy)
            {
                EngineHost.HierarchyActiveChanged(this, !was);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
            {
                if (req.m_Type0 != null && GetComponent(req.m_Type0) == null)
                {
                    AddComponent(req.m_Type0);
                }
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (!type.IsInstanceOfType(_transform))
                {
                    SetTransform((Transform)Activator.CreateInstance(type, true));
                }
                return _transform;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = this;
            _components.Add(c);
            EngineHost.Register(c);
            EngineHost.ApplyDefaults(c);
            if (activeInHierarchy)
            {
                EngineHost.Activate(c);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in _components)
            {
                if (c is T t && !c._destroyed)
                {
                    return t;
                }
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
            {
                if (type.IsInstanceOfType(c) && !c._destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        void CollectOwn<T>(List<T> list)
        {
            foreach (Component c in _components)
            {
                if (c is T t && !c._destroyed)
                {
                    list.Add(t);
                }
            }
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            CollectTree(list, includeInactive);
            return list.ToArray();
        }

        void CollectTree<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            CollectOwn(list);
            foreach (Transform child in _transform._children)
            {
                child._gameObject.CollectTree(list, includeInactive);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = _transform; t != null; t = t._parent)
            {
                if (t._gameObject.activeInHierarchy)
                {
                    T c = t._gameObject.GetComponent<T>();
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return default;
        }

        /// <summary>
        /// Gives null for any tag with no active match, even a tag that is not defined, unlike
        /// Unity, which throws for an undefined tag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in EngineHost.liveObjects)
            {
                if (go.tag == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        internal Vector3 _localPosition;

        public Vector3 localScale = Vector3.one;

        protected internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get => _localPosition;
            set => _localPosition = value;
        }

        // No rotation or scale maths: world position is the parent's plus the local one.
        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.position + _localPosition;
            set => _localPosition = _parent == null ? value : value - _parent.position;
        }

        public Transform parent
        {
            get => _parent;
            set => SetParent(value, true);
        }

        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];
        public IEnumerator GetEnumerator() => new List<Transform>(_children).GetEnumerator();

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent)
            {
                return;
            }
            Vector3 world = position;
            bool was = _gameObject.activeInHierarchy;
            _parent?._children.Remove(this);
            _parent = p;
            p?._children.Add(this);
            if (worldPositionStays)
            {
                position = world;
            }
            if (was != _gameObject.activeInHierarchy)
            {
                EngineHost.HierarchyActiveChanged(_gameObject, !was);
            }
        }

        // Direct children by name; "a/b" walks down.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t._children)
                {
                    if (c.name == part)
                    {
                        next = c;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                t = next;
            }
            return t;
        }
    }

    // Plain values only, no layout.
    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);
        /// <summary>
        /// These are independent fields here; in Unity offsetMin and offsetMax are properties
        /// worked out from the anchors, pivot, sizeDelta and anchoredPosition, and setting them
        /// changes those values.
        /// </summary>
        public Vector2 offsetMin;
        public Vector2 offsetMax;

        /// <summary>
        /// This is always the x and y of localPosition, with z kept; in Unity anchoredPosition is
        /// measured from the anchor reference point, so it does not track localPosition this way
        /// for every anchor and pivot setup.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }
}
