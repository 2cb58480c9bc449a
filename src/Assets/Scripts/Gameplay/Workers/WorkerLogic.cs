/*
 * Moves a NavMesh agent to the target given by Init and waits there for the work time once it
 * arrives. It then walks the agent back to its parent transform and deactivates it on arrival.
 * FixedUpdate polls the agent for arrival, and _finishedWorking keeps the return trip from being
 * scheduled more than once per Init.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Gameplay.Workers
{
    public class WorkerLogic : MonoBehaviour
    {
        private NavMeshAgent _agent;

        private bool _finishedWorking;

        private float _workTime;

        private Transform _destination;
    
        private void Awake()
        {
            _agent = GetComponent<NavMeshAgent>();
            _finishedWorking = false;
        }
    
        public void Init(float workTime, Transform destination)
        {
            gameObject.SetActive(true);
            SetDestination(destination);
            _finishedWorking = false;
            _workTime = workTime;
        }

        private void FixedUpdate()
        {
            if (_agent.pathPending) 
                return;
            
            // Arrival needs a resolved path and a remaining distance within stopping distance, and
            // an agent that still has a path must also have nearly stopped moving.
            if (!(_agent.remainingDistance <= _agent.stoppingDistance)) 
                return;
            
            if (_agent.hasPath)
                if (!(System.Math.Abs(_agent.velocity.sqrMagnitude) < 0.1f))
                    return;

            if (_destination == transform.parent)
                gameObject.SetActive(false);
            
            else if (!_finishedWorking)
            {
                StartCoroutine(BackToGenerator());
                _finishedWorking = true;
            }
        }
    
        private void SetDestination(Transform destination)
        {
            _destination = destination;
            _agent.destination = _destination.position;
        }
    
        IEnumerator BackToGenerator()
        {
            yield return new WaitForSeconds(_workTime);
            SetDestination(transform.parent);
        }
    }
}
