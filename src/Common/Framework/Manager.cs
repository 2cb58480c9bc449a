using System;
using System.Collections.Generic;
using UnityEngine;

namespace Common.Managers
{
    /// <summary>
    /// A scene-wide service. Awake registers it by its type and Start calls Init, so every manager
    /// of a scene is registered before the first Init runs, and Inits run in creation order.
    /// </summary>
    public abstract class Manager : MonoBehaviour
    {
        private static readonly Dictionary<Type, Manager> _managers = new Dictionary<Type, Manager>();

        public abstract void Init();

        public static T Get<T>() where T : Manager
        {
            Manager manager;
            if (!_managers.TryGetValue(typeof(T), out manager))
            {
                throw new InvalidOperationException("No " + typeof(T).Name + " is registered: it is missing from the scene or not awake yet.");
            }
            return (T)manager;
        }

        public static bool Contains<T>() where T : Manager
        {
            return _managers.ContainsKey(typeof(T));
        }

        protected void Awake()
        {
            _managers[GetType()] = this;
        }

        protected void Start()
        {
            Init();
        }

        protected void OnDestroy()
        {
            Manager registered;
            if (_managers.TryGetValue(GetType(), out registered) && registered == this)
            {
                _managers.Remove(GetType());
            }
        }
    }
}
