/*
 * StartGame adds a loader that loads MainScene additively, on top of the current scene. When
 * loading ends, the loader calls back, and StartGame switches the state machine to LoadingState
 * and destroys its object, loader included.
 */
using UnityEngine;
using Common.Managers;
using Common.Managers.States;

namespace Gameplay
{
    public class LoadMainSceneAdditively : MonoBehaviour
    {
        #region Delegates
        public delegate void OnLoaded();

        #endregion

        #region Class constants fields and properties
        public OnLoaded onLoaded;
        private AsyncOperation loadOperation;

        #endregion


        private void Awake()
        {

            loadOperation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("MainScene", UnityEngine.SceneManagement.LoadSceneMode.Additive);

        }
        private void Update()
        {
            // Fires on each frame once loading is done, until StartGame destroys the object.
            if (loadOperation.isDone && onLoaded != null)
            {
                onLoaded();
            }
        }
    }


    public class StartGame : MonoBehaviour
    {

        private void Awake()
        {
            LoadMainSceneAdditively load = gameObject.AddComponent<LoadMainSceneAdditively>();
            // AddComponent runs the loader's Awake at once, so loading has already started when
            // this callback is set.
            load.onLoaded = OnMainSceneLoaded;
        }

        private void OnMainSceneLoaded()
        {
            Manager.Get<StateMachineManager>().SetState<States.LoadingState>(null);
            Destroy(gameObject);
        }




    }

}
