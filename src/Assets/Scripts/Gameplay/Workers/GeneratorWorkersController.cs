/*
 * Sends batches of worker agents from this object's position toward one mine shaft, which is
 * picked at random on wake. Workers are pooled: GetWorker hands back the first inactive instance
 * in workersInstances, and SpawnWorkerAgent instantiates a new child only when none is inactive.
 * So the list grows only when every existing worker is active.
 */
using System.Collections.Generic;
using Gameplay.Upgrades;
using UnityEngine;

namespace Assets.Scripts.Gameplay.Workers
{
    public class GeneratorWorkersController : MonoBehaviour
    {
        public WorkerLogic workerPrefab;
        public float workersSpawnDelay = 5f;
        public float workersWorkTime = 5f;
        public int workersSpawnCount = 5;

        Transform _mineShaftTransform;
        public List<WorkerLogic> workersInstances = new List<WorkerLogic>();

        void Awake()
        {
            // Random.Range with int arguments excludes the upper bound, so any index of
            // mineShaftsTransforms can be chosen. The chosen shaft stays fixed for this
            // controller's lifetime.
            _mineShaftTransform =
                GameController.get.mineShaftsTransforms[
                    Random.Range(0, GameController.get.mineShaftsTransforms.Length)];
            // workersSpawnDelay is read only here, so changing it later does not alter the repeat
            // interval; the first batch fires after half a second.
            InvokeRepeating("SpawnWorkers",.5f, workersSpawnDelay);
        }

        void SpawnWorkers()
        {
            // Each iteration takes a worker from the pool, moves it to this object and passes it
            // the work time and the target shaft.
            for (int i = 0; i < workersSpawnCount; i++)
            {
                var agent = GetWorker();
                agent.transform.position = transform.position;
                agent.Init(workersWorkTime, _mineShaftTransform);
            }
        }

        WorkerLogic GetWorker()
        {
            foreach (WorkerLogic agent in workersInstances)
            {
                if (!agent.gameObject.activeSelf)
                {
                    return agent;
                }
            }
            return SpawnWorkerAgent();
        }

        WorkerLogic SpawnWorkerAgent()
        {
            var agent = Instantiate(workerPrefab);
            // Passing false keeps the prefab's local transform relative to this parent;
            // SpawnWorkers then overwrites the world position anyway.
            agent.transform.SetParent(transform, false);
            workersInstances.Add(agent);
            return agent;
        }

    }
}
