// Stand-in for UnityEngine.MonoBehaviour with its coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal float _resumeAt;
        internal Coroutine _waitFor;
        internal int _steppedFrame;
        internal bool _done;

        // Runs until the next yield; false when finished.
        internal void Step()
        {
            while (true)
            {
                IEnumerator top = _stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    _done = true;
                    return;
                }
                if (_done)
                {
                    return;
                }
                if (!moved)
                {
                    _stack.Pop();
                    if (_stack.Count == 0)
                    {
                        _done = true;
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    _stack.Push(nested);
                    continue;
                }
                // Anything else yielded, such as null or a YieldInstruction other than
                // WaitForSeconds or a Coroutine, only waits one frame; Unity holds the routine
                // until such an instruction completes, for example an AsyncOperation.
                _waitFor = y as Coroutine;
                _resumeAt = y is WaitForSeconds w ? Time.time + w._seconds : 0f;
                _steppedFrame = Time.frameCount;
                return;
            }
        }

        internal bool Ready => _steppedFrame < Time.frameCount && (_waitFor == null || _waitFor._done) && Time.time >= _resumeAt;
    }

    public class MonoBehaviour : Behaviour
    {
        internal sealed class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
            public float rate;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!_gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { _owner = this };
            co._stack.Push(routine);
            EngineHost._coroutines.Add(co);
            co.Step();
            // As in Unity, a routine that ends before its first yield hands back no coroutine.
            return co._done ? null : co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine._owner == this)
            {
                routine._done = true;
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in EngineHost._coroutines)
            {
                if (co._owner == this)
                {
                    co._done = true;
                }
            }
        }

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1f);

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineHost._invokes.Add(new Invocation { owner = this, method = methodName, time = Time.time + time, rate = repeatRate });
        }

        public void CancelInvoke(string methodName) => EngineHost._invokes.RemoveAll(i => i.owner == this && i.method == methodName);
    }
}
