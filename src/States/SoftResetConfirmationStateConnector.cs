/*
 * View for the soft-reset dialog. Awake caches the three button objects and forwards clicks to
 * delegates set by the state. Each of the four layout methods sets every description object and
 * every button, so calling any one fully replaces the previous layout whatever was shown before.
 */
using Common.Managers;
using Common.Managers.States.UI;
using UnityEngine;
using UnityEngine.UI;
using TMPro;


namespace States
{
    public class SoftResetConfirmationStateConnector : UIConnector
    {
        public delegate void OnButtonClicked();

        public Animator softResetAnimation;

        [Header("Buttons")]
        public Button okButton;
        public Button notYetButton;
        public Button activateButton;

        [Header("Texts")]
        public TMP_Text eliteAmountText;

        [Header("GameObjects")]
        public GameObject foundDescription;
        public GameObject notFoundDescription;
        public GameObject activateDescription;
        public GameObject foundLittleDescription;
        public GameObject foundLessThan100Description;
        public GameObject requirementDescription;

        /// <summary>
        /// Cached in Awake for the layout methods; they stay null until Awake has run, so a layout
        /// call before then fails.
        /// </summary>
        private GameObject _okButtonGameObject;
        private GameObject _notYetButtonGameObject;
        private GameObject _activateButtonGameObject;

        public OnButtonClicked onOkButtonClicked;
        public OnButtonClicked onNotYetButtonClicked;
        public OnButtonClicked onActivateButtonClicked;

        //LIFE CYCLE
        private void Awake()
        {
            _okButtonGameObject = okButton.gameObject;
            _notYetButtonGameObject = notYetButton.gameObject;
            _activateButtonGameObject = activateButton.gameObject;

            // Each listener reads its delegate at click time; a click with no delegate assigned
            // does nothing.
            okButton.onClick.AddListener(delegate()
                {
                    if (onOkButtonClicked != null)
                    {
                        onOkButtonClicked();
                    }
                });

            notYetButton.onClick.AddListener(delegate()
                {
                    if (onNotYetButtonClicked != null)
                    {
                        onNotYetButtonClicked();
                    }
                });

            activateButton.onClick.AddListener(delegate()
                {
                    if (onActivateButtonClicked != null)
                    {
                        onActivateButtonClicked();
                    }
                });
        }

        /// <summary>
        /// Full-reward layout.
        /// </summary>
        public void EnoughEliteFound()
        {
            // Shows the found and activate texts with the not-yet and activate buttons; ok is
            // hidden.
            foundDescription.SetActive(true);
            activateDescription.SetActive(true);

            foundLessThan100Description.SetActive(false);
            foundLittleDescription.SetActive(false);

            notFoundDescription.SetActive(false);
            requirementDescription.SetActive(false);

            _okButtonGameObject.SetActive(false);
            _notYetButtonGameObject.SetActive(true);
            _activateButtonGameObject.SetActive(true);
        }

        /// <summary>
        /// Same buttons as the full layout, but the activate text is replaced by the under-100
        /// note; used on a first reset yielding 1 to below 100.
        /// </summary>
        public void FoundLessThan100Elites()
        {
            foundDescription.SetActive(true);
            activateDescription.SetActive(false);

            foundLessThan100Description.SetActive(true);
            foundLittleDescription.SetActive(false);

            notFoundDescription.SetActive(false);
            requirementDescription.SetActive(false);

            _okButtonGameObject.SetActive(false);
            _notYetButtonGameObject.SetActive(true);
            _activateButtonGameObject.SetActive(true);
        }

        /// <summary>
        /// Like the under-100 layout but with the too-little note; used when elites were earned
        /// before and the yield is at least 1 but not above twice the held amount.
        /// </summary>
        public void FoundTooLittleElites()
        {
            foundDescription.SetActive(true);
            activateDescription.SetActive(false);

            foundLessThan100Description.SetActive(false);
            foundLittleDescription.SetActive(true);

            notFoundDescription.SetActive(false);
            requirementDescription.SetActive(false);

            _okButtonGameObject.SetActive(false);
            _notYetButtonGameObject.SetActive(true);
            _activateButtonGameObject.SetActive(true);
        }

        /// <summary>
        /// The only layout that offers ok alone: it hides every found text and the activate and
        /// not-yet buttons and shows the requirement, chosen when the yield is below 1 and the
        /// full-reward check does not pass.
        /// </summary>
        public void NotEnoughEliteFoundYet()
        {
            foundDescription.SetActive(false);
            activateDescription.SetActive(false);

            foundLessThan100Description.SetActive(false);
            foundLittleDescription.SetActive(false);

            notFoundDescription.SetActive(true);
            requirementDescription.SetActive(true);

            _okButtonGameObject.SetActive(true);
            _notYetButtonGameObject.SetActive(false);
            _activateButtonGameObject.SetActive(false);
        }
    }
}
