using System;
using Common.Managers;
using Common.Managers.States;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace States
{
    /// <summary>
    /// Shows the loading screen while something loads. Its LoadLevelStateStartParameter sets the
    /// three callbacks: startLoading runs when the state starts, and onLoaded runs once, on the
    /// first update where isLoaded returns true.
    /// </summary>
    public class LoadLevelState : ClickerUIState<LoadLevelStateConnector>
    {
        public Func<bool> isLoaded;
        public Action onLoaded;
        public Action startLoading;

        private bool _loadedHandled;

        public override void StartState(StartParameter startParameter)
        {
            base.StartState(startParameter);

            _loadedHandled = false;
            ((LoadLevelStateStartParameter)startParameter).SetupLoadLevelState(this);
            startLoading?.Invoke();
        }

        public override void UpdateState()
        {
            base.UpdateState();

            // A custom start parameter may leave isLoaded unset: then the state never completes.
            if (_loadedHandled || isLoaded == null || !isLoaded())
            {
                return;
            }
            _loadedHandled = true;
            onLoaded?.Invoke();
        }

        public void LoadScene(string sceneName)
        {
            startLoading = () =>
            {
                AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
                isLoaded = () => operation.isDone;
            };
        }

        /// <summary>
        /// Once loaded, sets stateType as the only state (StateMachineManager.SetState with no start
        /// parameter).
        /// </summary>
        public void LoadStateAfter(Type stateType)
        {
            onLoaded = () =>
            {
                typeof(StateMachineManager).GetMethod("SetState").MakeGenericMethod(stateType)
                    .Invoke(Manager.Get<StateMachineManager>(), new object[] { null });
            };
        }
    }
}
