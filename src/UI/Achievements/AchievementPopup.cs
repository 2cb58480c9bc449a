/*
 * Announces an achievement. It shows the alert icon on the gameplay screen when that is the
 * current state and asks TutorialManager to build the achievement tutorial step. It then fills the
 * icon and title text and sets the animator's "ShowAchievements" flag to play the pop-up.
 */
using Common.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Achievements
{
    public class AchievementPopup : MonoBehaviour
    {
        public Image icon;
        public TranslateTextTMPro descriptionTranslation;
        public Animator animator;

        public void Show(Common.Managers.Achievement achievement)
        {
            var clickerUIState = Manager.Get<StateMachineManager>().currentState as States.GameplayState;
            if (clickerUIState != null)
            {
                clickerUIState.getConnector.ShowAchievementAlertIcon();
            }
            
            Manager.Get<TutorialManager>().ConstructAchievementTutorialStep();
            icon.sprite = achievement.icon;
            descriptionTranslation.defaultText = achievement.titleTranslationDefaultText;
            descriptionTranslation.translationKey = achievement.titleTranslationKey;
            // Refreshed after both the key and the default text are set, so the label shows the
            // new achievement's title.
            descriptionTranslation.ForceRefresh();
            animator.SetBool("ShowAchievements", true);
        }
    }
}
