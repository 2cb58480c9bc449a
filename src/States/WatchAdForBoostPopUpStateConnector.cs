/*
 * Exposes the return and boost buttons as assignable callbacks. The listeners added in Awake call
 * whichever delegate is set at click time, so the state can assign them later.
 */
using Common.Managers.States.UI;
using UnityEngine;
using UnityEngine.UI;

namespace States
{
    public class WatchAdForBoostPopUpStateConnector : UIConnector
    {
        public Button returnButton;
        public Button boostButton;

        public GameObject waitingOverlayGameObject;

        public delegate void OnClick();

        public OnClick onReturnButtonClicked;
        public OnClick onBoostButtonClicked;

        private void Awake()
        {
            boostButton.onClick.AddListener(delegate
            {
                // Clicks before a callback is assigned do nothing.
                if (onBoostButtonClicked != null)
                {
                    onBoostButtonClicked();
                }
            });

            returnButton.onClick.AddListener(delegate
            {
                if (onReturnButtonClicked != null)
                {
                    onReturnButtonClicked();
                }
            });
        }
    }
}
