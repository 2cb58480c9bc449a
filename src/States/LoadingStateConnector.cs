/*
 * Scene references the loading screen drives: a logo image, a fill bar and its percentage text.
 */
using UnityEngine;
using UnityEngine.UI;
using Common.Managers.States.UI;
using TMPro;

namespace States
{
    public class LoadingStateConnector : UIConnector
    {
        public Image logoImage;
        public Image loadingFillImage;
        public TMP_Text loadingText;
    }
}
