// Stand-in for Unity's Animator, StateMachineBehaviour and NavMeshAgent.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string _name;
        public float length { get; internal set; }

        /// <summary>
        /// Compares the bare state name only; Unity also accepts the layer-qualified path such as
        /// "Base Layer.Name".
        /// </summary>
        public bool IsName(string name) => _name == name;
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    // No clips: a trigger named as a state enters it; after the state's length its behaviours get OnStateExit.
    public class Animator : Behaviour, ITicked
    {
        [System.Serializable]
        internal class State
        {
            public string name;
            public float length;
            public StateMachineBehaviour[] behaviours;
        }

        [SerializeField] internal List<State> _states = new List<State>();
        readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        readonly HashSet<string> _triggers = new HashSet<string>();
        State _current;
        float _stateTime;

        public void AddState(string name, float length, params StateMachineBehaviour[] behaviours)
        {
            _states.Add(new State { name = name, length = length, behaviours = behaviours });
        }

        public void SetTrigger(string name)
        {
            State state = _states.Find(s => s.name == name);
            if (state == null)
            {
                // A trigger naming no state is kept, but nothing reads it, and the same goes for
                // SetBool. Unity would use both in transition conditions.
                _triggers.Add(name);
                return;
            }
            _current = state;
            _stateTime = 0f;
        }

        public void ResetTrigger(string name) => _triggers.Remove(name);
        public void SetBool(string name, bool value) => _bools[name] = value;

        /// <summary>
        /// layerIndex is ignored: every layer reports the one current state.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => Info();

        AnimatorStateInfo Info() => new AnimatorStateInfo { _name = _current?.name, length = _current?.length ?? 0f };

        void ITicked.Tick(float deltaTime)
        {
            if (_current == null)
            {
                return;
            }
            _stateTime += deltaTime;
            if (_stateTime >= _current.length)
            {
                State exited = _current;
                AnimatorStateInfo info = Info();
                _current = null;
                foreach (StateMachineBehaviour b in exited.behaviours)
                {
                    try
                    {
                        b.OnStateExit(this, info, 0);
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }
    }

    // Walks straight to the destination.
    public class NavMeshAgent : Behaviour, ITicked
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        Vector3 _destination;

        public bool hasPath { get; private set; }
        /// <summary>
        /// Always false, and the agent starts at full speed; Unity reports true while it computes a
        /// path, and it accelerates.
        /// </summary>
        public bool pathPending => false;
        public Vector3 velocity { get; private set; }
        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, _destination) : 0f;

        public Vector3 destination
        {
            get => _destination;
            set
            {
                _destination = value;
                hasPath = true;
            }
        }

        void ITicked.Tick(float deltaTime)
        {
            if (!hasPath)
            {
                return;
            }
            Vector3 before = transform.position;
            transform.position = Vector3.MoveTowards(before, _destination, speed * deltaTime);
            velocity = deltaTime > 0f ? (transform.position - before) / deltaTime : Vector3.zero;
            if (remainingDistance <= stoppingDistance)
            {
                velocity = Vector3.zero;
                hasPath = false;
            }
        }
    }
}
