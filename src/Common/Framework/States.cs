using System.Collections.Generic;
using Common.Managers.States;
using UnityEngine;

namespace Common.Managers.States
{
    /// <summary>
    /// What a state gets when it starts; states that need data derive from it.
    /// </summary>
    public class StartParameter
    {
    }

    /// <summary>
    /// A screen of the game. The state machine drives it; it gets UpdateState only while on top.
    /// </summary>
    public class BaseState : MonoBehaviour
    {
        public virtual void StartState(StartParameter startParameter)
        {
        }

        public virtual void FinishState()
        {
        }

        public virtual void FreezeState()
        {
        }

        public virtual void UnfreezeState()
        {
        }

        public virtual void UpdateState()
        {
        }
    }
}

namespace Common.Managers.States.UI
{
    /// <summary>
    /// The UI root of a state: a state shows it while it runs.
    /// </summary>
    public class UIConnector : MonoBehaviour
    {
    }

    public class UIConnectedState<T> : BaseState where T : UIConnector
    {
        public T connector;

        public override void StartState(StartParameter startParameter)
        {
            connector.gameObject.SetActive(true);
        }

        // Freeze and unfreeze leave the connector shown: popups draw over it.
        public override void FinishState()
        {
            connector.gameObject.SetActive(false);
        }
    }
}

namespace Common.Managers
{
    /// <summary>
    /// A stack of states; the top one is current. States are scene components, one per type.
    /// </summary>
    public class StateMachineManager : Manager
    {
        private readonly List<BaseState> _stack = new List<BaseState>();

        public BaseState currentState
        {
            get { return _stack.Count > 0 ? _stack[_stack.Count - 1] : null; }
        }

        public override void Init()
        {
        }

        /// <summary>
        /// Finishes every state, top first, then starts T.
        /// </summary>
        public void SetState<T>(StartParameter startParameter) where T : BaseState
        {
            while (_stack.Count > 0)
            {
                Pop().FinishState();
            }
            StartNew<T>(startParameter);
        }

        public void PushState<T>(StartParameter startParameter = null) where T : BaseState
        {
            if (currentState != null)
            {
                currentState.FreezeState();
            }
            StartNew<T>(startParameter);
        }

        public void PopState()
        {
            Pop().FinishState();
            if (currentState != null)
            {
                currentState.UnfreezeState();
            }
        }

        public void PopStatesUntil<T>() where T : BaseState
        {
            while (currentState != null && !(currentState is T))
            {
                PopState();
            }
        }

        public bool IsCurrentStateA<T>() where T : BaseState
        {
            return currentState is T;
        }

        private void Update()
        {
            if (currentState != null)
            {
                currentState.UpdateState();
            }
        }

        // The state is on the stack before it starts, so a state it pushes lands above it.
        private void StartNew<T>(StartParameter startParameter) where T : BaseState
        {
            T state = (T)FindObjectOfType(typeof(T));
            if (state == null)
            {
                throw new System.InvalidOperationException("No " + typeof(T).Name + " in the scene.");
            }
            _stack.Add(state);
            state.StartState(startParameter);
        }

        private BaseState Pop()
        {
            BaseState top = currentState;
            _stack.RemoveAt(_stack.Count - 1);
            return top;
        }
    }
}
