/*
 * UI connector for a level-loading screen with an optional progress bar and an optional subtitle:
 * Awake hides the subtitle and empties the bar, and Init shows the subtitle with the given text
 * and empties the bar again.
 */
using UnityEngine;
using UnityEngine.UI;
using Common.Managers.States.UI;

namespace States
{
    public class LoadLevelStateConnector : UIConnector
    {
        public Image progressBar;
        public Text subtitle;

        //LIFE CYCLE

        private void Awake()
        {
            if( subtitle != null )
            {
                subtitle.gameObject.SetActive(false);
            }

            UpdateLoadProgress(0.0f);
        }

        //OTHERS

        public void Init(string subtitleText)
        {
            if( subtitle != null )
            {
                subtitle.gameObject.SetActive(true);
                subtitle.text = subtitleText;
            }

            UpdateLoadProgress(0.0f);
        }

        /// <summary>
        /// Within this class it is only ever called with 0; the null check lets screens without a
        /// progress bar use the same connector.
        /// </summary>
        private void UpdateLoadProgress(float value)
        {
            if( progressBar != null )
            {
                progressBar.fillAmount = value;
            }
        }
    }
}
