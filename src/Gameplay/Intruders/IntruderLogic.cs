/*
 * Drives one pooled intruder from spawn to death. Init turns its navigation agent back on and
 * sends it toward the generator's destination point. FixedUpdate watches for arrival and then
 * blocks that generator, and a click kills it and reports to the controller. The agent's enabled
 * flag doubles as state: on while walking, off after blocking or death, and KillIntruder reads it
 * to decide whether to unblock.
 */
using System;
using Gameplay.Upgrades;
using Gameplay.Upgrades.GeneratorVisualization;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Gameplay.Intruders
{
    public class IntruderLogic : MonoBehaviour
    {
        NavMeshAgent _agent;
        Transform _destination;
        GeneratorVisualization _generatorVisualization;
        IntrudersController _intrudersController;
        Animator _animator;
        bool _intruderKilled;

        private void Awake()
        {
            _agent = GetComponent<NavMeshAgent>();
            _animator = GetComponentInChildren<Animator>();
        }

        /// <summary>
        /// Needs Awake to have cached the agent first; clearing _intruderKilled lets a reused
        /// pooled instance be clicked again.
        /// </summary>
        public void Init(IntrudersController intrudersController, GeneratorHolder generatorHolder)
        {
            _agent.enabled = true;
            _intruderKilled = false;
            _intrudersController = intrudersController;
            _generatorVisualization = generatorHolder.GetComponentInChildren<GeneratorVisualization>();

            gameObject.SetActive(true);
            SetDestination(generatorHolder.intruderDestinationTransform.transform);
        }

        /// <summary>
        /// Arrival test: wait while the agent is disabled or the path is pending, or while it is
        /// farther than stoppingDistance. If it still has a path, also wait until squared speed
        /// drops below 0.1 (about 0.32 units per second). BlockGenerator disables the agent, so it
        /// fires once per trip.
        /// </summary>
        private void FixedUpdate()
        {
            if (!_agent.enabled)
                return;

            if (_agent.pathPending)
                return;

            if (_agent.remainingDistance > _agent.stoppingDistance)
                return;

            if (_agent.hasPath)
            {
                if (Math.Abs(_agent.velocity.sqrMagnitude) >= 0.1f)
                    return;
            }
            
            BlockGenerator();
        }

        void SetDestination(Transform destination)
        {
            _destination = destination;
            _agent.destination = _destination.position;
        }

        void BlockGenerator()
        {
            _agent.enabled = false;
            _animator.SetTrigger("BlockGenerator");
            _generatorVisualization.Block();
        }

        /// <summary>
        /// The controller pays the reward and drops this intruder from activeIntruders, and only
        /// after that is the agent state read and then turned off.
        /// </summary>
        void KillIntruder()
        {
            GameController.get.tapsNpcsCount += 1;
            _intruderKilled = true;
            _animator.SetTrigger("Die");
            _intrudersController.IntruderKilled(this);

            // Only an intruder that reached its generator (agent already off) lifts the block.
            if(!_agent.enabled)
                _generatorVisualization.Unblock();
            _agent.enabled = false;
        }

        private void OnMouseDown()
        {
            // Ignores clicks that land on UI; the killed flag stops a second click on the dying
            // body from paying out twice.
            if (EventSystem.current.IsPointerOverGameObject())
                return;

            if (_intruderKilled)
                return;

            KillIntruder();
        }
    }
}
