/*
 * View side of the offline-coins screen: it forwards return and double button clicks to delegates
 * the state assigns, and fills the translated description with the away time and the coin amount
 * text.
 */
using UnityEngine;
using UnityEngine.UI;
using Common.Managers.States.UI;
using TMPro;

namespace States
{
    public class OfflineCoinsStateConnector : UIConnector
    {
        public delegate void OnButtonClicked();

        public TranslateTextTMPro offlineCoinsTranslation;
        public TMP_Text offlineCoinsAmountText;

        public GameObject doubleCoinsTimerButton;
        public TMP_Text doubleCoinsTimerText;

        public Button returnButton;
        public Button doubleButton;

        public OnButtonClicked onReturnButtonClicked;
        public OnButtonClicked onDoubleButtonClicked;

        //LIFE CYCLE

        private void Awake()
        {
            // Listeners are added once and read the delegate at click time, so the state can
            // assign handlers after Awake; a click with no handler does nothing.
            returnButton.onClick.AddListener(delegate()
                {
                    if (onReturnButtonClicked != null)
                    {
                        onReturnButtonClicked();
                    }
                });

            doubleButton.onClick.AddListener(delegate()
                {
                    if (onDoubleButtonClicked != null)
                    {
                        onDoubleButtonClicked();
                    }
                });
        }

        public void UpdateOfflineCoinsText(int hours, int minutes, int seconds, string coins)
        {
            // The visitor formats the translated text with hours, minutes and seconds as {0}, {1}
            // and {2}, then ForceRefresh redraws it with those values.
            offlineCoinsTranslation.AddVisitor(s => {return s.Formatted(hours, minutes, seconds);});
            offlineCoinsTranslation.ForceRefresh();
            offlineCoinsAmountText.text = coins;
        }
    }
}
