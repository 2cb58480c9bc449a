/*
 * Pause screen view: Awake hooks the return and more-games buttons to delegates that PauseState
 * assigns in StartState, and a click with no delegate assigned is ignored.
 */
using UnityEngine.UI;
using Common.Managers.States.UI;

namespace States
{
    public class PauseStateConnector : UIConnector
    {
        public delegate void OnButtonClicked();

        public Button returnButton;
        public Button moreGamesButton;

        public OnButtonClicked onReturnButtonClicked;
        public OnButtonClicked onMoreGamesButtonClicked;

        //LIFE CYCLE

        private void Awake()
        {
            returnButton.onClick.AddListener(delegate()
                {
                    if (onReturnButtonClicked != null)
                    {
                        onReturnButtonClicked();
                    }
                });

            moreGamesButton.onClick.AddListener(delegate() 
            {
                if (onMoreGamesButtonClicked != null) 
                {
                    onMoreGamesButtonClicked();
                }
            });
        }
    }
}
