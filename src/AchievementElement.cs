/*
 * Shows one achievement series (an AchievementsList) as a UI row with title, description, reward,
 * progress bar, stars and a claim button. Init must run first: it picks the series' current
 * achievement, chooses the number format and hides the star slots the series does not use. While
 * UpdateElement(true) is in effect, Update re-reads the current achievement every frame and
 * refreshes progress, button state and translations. Claiming pays the reward, marks the
 * achievement claimed through the list, re-reads the current achievement and lights the stars.
 */
using Common;
using Common.Managers;
using Gameplay.Achievements;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AchievementElement : MonoBehaviour
{
    public TranslateTextTMPro titleTranslation;
    public TranslateTextTMPro descriptionTranslation;
    public TMP_Text rewardText;
    public TMP_Text progressText;

    public Image achievementIcon;
    public Image[] starsImages;

    public Slider progressSlider;
    public Button claimButton;

    private AchievementsList _achievementList;
    private Common.Managers.Achievement _achievement;

    private string _progressLeft;

    private bool _keepUpdating;

    /// <summary>
    /// Format for the current amount only: "F2" for the two soft-currency types, "F0" otherwise.
    /// The target is always shown with "F0".
    /// </summary>
    private string formatingString;

    private void Awake()
    {
        claimButton.onClick.AddListener(ClaimReward);
    }

    public void Init(AchievementsList achievementList)
    {
        _achievementList = achievementList;
        _achievement = _achievementList.GetCurrentAchievement();

        if (_achievementList.achievementType == AchievementType.SoftAmount || _achievementList.achievementType == AchievementType.SoftPerSecondAmount)
        {
            formatingString = "F2";
        }
        else
        {
            formatingString = "F0";
        }

        // The visitor reads _achievement when the text refreshes, so after a claim the description
        // shows the new current target.
        descriptionTranslation.AddVisitor((string s) =>
        {
            return s.Formatted(_achievement.countToUnlock.ToFormattedString("F0"));
        });

        // Star slots past the series length are hidden by disabling their parent. For example, 3
        // achievements and 5 star images hides slots 3 and 4.
        int imageStart = _achievementList.list.Count;
        for (int i = imageStart; i < starsImages.Length; i++)
        {
            starsImages[i].transform.parent.gameObject.SetActive(false);
        }
		
		UpdateStarsColors();
    }

    private void Update()
    {
        if (!_keepUpdating)
            return;
        UpdateAchievementTexts();
    }

    private void UpdateStarsColors()
    {
        // Only switches stars on for claimed entries and never off. It expects starsImages to have
        // at least list.Count entries.
        for (var i = 0; i < _achievementList.list.Count; i++)
        {
            var achievement = _achievementList.list[i];
            if (achievement.isClaimed)
            {
                starsImages[i].gameObject.SetActive(true);
            }
        }
    }

    private void UpdateAchievementTexts()
    {
        // Re-read every frame so the row moves on once the list's current achievement changes.
        _achievement = _achievementList.GetCurrentAchievement();

        var toComplete = _achievement.countToUnlock;
        var currentAmount = Manager.Get<AchievementManager>().GetAchievementProgress(_achievementList.achievementType);

        achievementIcon.sprite = _achievementList.achivementIcon;
        rewardText.text = _achievement.rewardAmount.ToString();
        progressSlider.minValue = 0;
        // The slider runs from 0 to countToUnlock.
        progressSlider.maxValue = (float)toComplete;
        progressSlider.value = (float)currentAmount;

        progressText.text = "{0}/{1}".Formatted(currentAmount.ToFormattedString(formatingString), toComplete.ToFormattedString("F0"));

        // The button is enabled only when the achievement is unlocked and not yet claimed.
        if (_achievement.isUnlocked && _achievement.isClaimed || !_achievement.isUnlocked )
        {
            claimButton.interactable = false;
        }
        else
        {
            claimButton.interactable = true;
        }

        UpdateTranslations();
    }

    void UpdateTranslations()
    {
        titleTranslation.defaultText = _achievementList.titleTranslationDefaultText;
        titleTranslation.translationKey = _achievementList.titleTranslationKey;
        titleTranslation.ForceRefresh();

        descriptionTranslation.defaultText = _achievementList.descriptionTranslationDefaultText;
        descriptionTranslation.translationKey = _achievementList.descriptionTranslationKey;
        descriptionTranslation.ForceRefresh();
    }

    public void UpdateElement(bool keepUpdating)
    {
        _keepUpdating = keepUpdating;
    }

    private void ClaimReward()
    {
        // The reward is added before the claim. The texts only refresh on the next Update while
        // _keepUpdating is set.
        Manager.Get<CurrencyManager>().AddHard(_achievement.rewardAmount);
        _achievementList.ClaimAchievement(_achievement);
        _achievement = _achievementList.GetCurrentAchievement();
        UpdateStarsColors();
    }
}
