/*
 * Binds the gameplay screen's Unity UI to the game. It forwards button and toggle events to public
 * delegates, builds and refreshes three scrolling lists (upgrades, achievements, elite upgrades)
 * from GameController and manager data, and switches the alert icons and the boost timer widgets.
 * The Init*List methods create the rows once, and they must run before the Update*List and
 * Show*List methods, which only refresh children already under each content transform. Show and
 * Hide drive each list's Animator through paired Show/Hide triggers, and showing a list also
 * clears its alert icon.
 */
using Common.Managers;
using Common.Managers.States.UI;
using GameUI;
using Gameplay.Upgrades;
using UnityEngine;
using UnityEngine.UI;

namespace States
{
  public class GameplayStateConnector : UIConnector
  {
    /// <summary>
    /// Each icon is turned on by its Show*AlertIcon method, and the matching Show*List method turns
    /// it off again; no method here turns boostAlertIcon off.
    /// </summary>
    [Header("Alert Icons")]
    public GameObject achievementAlertIcon;
    public GameObject upgradesAlertIcon;
    public GameObject buildingModeAlertIcon;
    public GameObject eliteUpgradesAlertIcon;
    public GameObject boostAlertIcon;

    [Header("Buttons")]
    public Button pauseButton;
    public Button achievementsButton;
    public Button addMoreCoinsButton;
    public Button hideUpgradesListButton;
    public Button hideAchievementsListButton;
    public Button hideEliteUpgradesListButton;
    public Button softResetActivationButton;
    public Button specialOfferButton;
    public Toggle upgradesToggle;
    public Toggle buildingModeToggle;
    public Toggle eliteUpgradesToggle;
    public Toggle boostToggle;

    [Header("Upgrades List")]
    public Animator upgradesList;
    public GameObject softUpgradesList;
    public Transform softUpgradesContent;
    /// <summary>
    /// Row prefab for each upgradeable generator in the soft list; it must carry UpgradeElement and
    /// ClickerColorController, because both are fetched without a check.
    /// </summary>
    public GameObject softUpgradeElement;
    public GameObject hardUpgradesList;
    public Transform hardUpgradesContent;
    public Toggle softUpgradesToggle;
    public Toggle hardUpgradesToggle;

    [Header("Achievements List")]
    public Animator achievementsList;
    public Transform achievementsContent;
    /// <summary>
    /// Row prefab for each achievement config; it must carry AchievementElement and
    /// ClickerColorController.
    /// </summary>
    public GameObject achievementElement;

    [Header("Elite Upgrades List")]
    public TranslateTextTMPro eliteUpgradesDescription;
    public Animator eliteUpgradesList;
    public Transform eliteUpgradesContent;
    /// <summary>
    /// Row prefab for each upgradeable generator in the elite list; it must carry
    /// EliteUpgradeElement and ClickerColorController.
    /// </summary>
    public GameObject eliteUpgradeElement;

    [Header("Production Boost Slider")]
    public Slider boostTimeLeftSlider;

    [Header("Special Offer")]
    public TMPro.TMP_Text specialOfferTimerText;

    [Header("Texts")]
    public TMPro.TMP_Text softMonitor;
    public TMPro.TMP_Text hardMonitor;
    public TMPro.TMP_Text eliteMonitor;
    public TMPro.TMP_Text softPerSecMonitor;
    public TMPro.TMP_Text mineShaftMonitor;
    public TMPro.TMP_Text boostTimeLeftText;
    public TMPro.TMP_Text eliteAfterResetText;

    /// <summary>
    /// These delegates are assigned from outside this class; one left null makes its button do
    /// nothing, because every handler in Awake checks for null first.
    /// </summary>
    public delegate void OnButtonClicked();

    public OnButtonClicked onPauseButtonClicked;
    public OnButtonClicked onAddMoreCoinsButton;
    public OnButtonClicked onSoftResetActivate;
    public OnButtonClicked onSpecialOfferButton;

    public OnButtonClicked onShowAchievementsButtonClicked;

    public OnButtonClicked onHideUpgradesButtonClicked;
    public OnButtonClicked onHideEliteUpgradesButtonClicked;
    public OnButtonClicked onHideAchievementsButtonClicked;

    /// <summary>
    /// Receives the toggle's new isOn value, which also arrives when code changes isOn, as
    /// InitBoostTimer can.
    /// </summary>
    public delegate void OnToggleClicked(bool active);

    public OnToggleClicked onSoftUpgradesToggleClicked;
    public OnToggleClicked onHardUpgradesToggleClicked;
    public OnToggleClicked onUpgradesToggleClicked;
    public OnToggleClicked onEliteUpgradesToggleClicked;
    public OnToggleClicked onBuildingModeToggleClicked;
    public OnToggleClicked onBoostToggleClicked;


    /// <summary>
    /// Wires each control once. The lambdas read the delegate fields at click time, so handlers can
    /// be assigned or replaced after Awake without rewiring.
    /// </summary>
    void Awake()
    {
      pauseButton.onClick.AddListener(() =>
      {
        if (onPauseButtonClicked != null)
          onPauseButtonClicked();
      });

      addMoreCoinsButton.onClick.AddListener(() =>
      {
        if (onAddMoreCoinsButton != null)
          onAddMoreCoinsButton();
      });

      softResetActivationButton.onClick.AddListener(() =>
      {
        if (onSoftResetActivate != null)
          onSoftResetActivate();
      });

      specialOfferButton.onClick.AddListener(() =>
      {
        if (onSpecialOfferButton != null)
          onSpecialOfferButton();
      });

      achievementsButton.onClick.AddListener(() =>
      {
        if (onShowAchievementsButtonClicked != null)
          onShowAchievementsButtonClicked();
      });

      hideAchievementsListButton.onClick.AddListener(() =>
      {
        if (onHideAchievementsButtonClicked != null)
          onHideAchievementsButtonClicked();
      });

      hideUpgradesListButton.onClick.AddListener(() =>
      {
        if (onHideUpgradesButtonClicked != null) onHideUpgradesButtonClicked();
      });

      hideEliteUpgradesListButton.onClick.AddListener(() =>
      {
        if (onHideEliteUpgradesButtonClicked != null)
          onHideEliteUpgradesButtonClicked();
      });

      softUpgradesToggle.onValueChanged.AddListener((bool active) =>
      {
        if (onSoftUpgradesToggleClicked != null)
          onSoftUpgradesToggleClicked(active);
      });

      hardUpgradesToggle.onValueChanged.AddListener((bool active) =>
      {
        if (onHardUpgradesToggleClicked != null)
          onHardUpgradesToggleClicked(active);
      });

      upgradesToggle.onValueChanged.AddListener((bool active) =>
      {
        if (onUpgradesToggleClicked != null)
          onUpgradesToggleClicked(active);
      });

      buildingModeToggle.onValueChanged.AddListener((bool active) =>
      {
        if (onBuildingModeToggleClicked != null)
          onBuildingModeToggleClicked(active);
      });

      eliteUpgradesToggle.onValueChanged.AddListener((bool active) =>
      {
        if (onEliteUpgradesToggleClicked != null)
          onEliteUpgradesToggleClicked(active);
      });

      boostToggle.onValueChanged.AddListener((bool active) =>
      {
        if (onBoostToggleClicked != null)
          onBoostToggleClicked(active);
      });
    }


    /// <summary>
    /// Builds the upgrade lists in three passes: soft upgrade prefabs from GameController, then one
    /// UpgradeElement row per upgradeable generator, both under softUpgradesContent, then hard
    /// upgrade prefabs under hardUpgradesContent. Nothing is cleared first, so a second call
    /// appends a second copy of every row.
    /// </summary>
    public void InitUpgradesList()
    {
      // childId is shared by all three passes and never reset, so the first hard row's shade
      // depends on the soft count. With 3 soft upgrades and 2 upgradeable generators it reaches 5,
      // which is odd, so the first hard row gets SCROLL_ELEMENT_2_BACKGROUND.
      int childId = 0;
      foreach (var upgrade in GameController.get.softUpgrades)
      {
        // worldPositionStays false keeps the prefab's local layout under the scroll content rather
        // than its world position.
        GameObject g = Instantiate(upgrade.gameObject, softUpgradesContent, worldPositionStays: false);
        if (childId % 2 == 0)
        {
          g.GetComponent<ClickerColorController>().category = ClickerColorManager.ColorCategory.SCROLL_ELEMENT_1_BACKGROUND;
        }
        else
        {
          g.GetComponent<ClickerColorController>().category = ClickerColorManager.ColorCategory.SCROLL_ELEMENT_2_BACKGROUND;
        }
        childId++;
      }

      foreach (var genRef in GameController.get.generatorReferences.Values)
      {
        // Generators with upgradeable off get no row and do not advance childId, so the shading
        // keeps alternating.
        if (!genRef.generator.config.upgradeable)
          continue;
        GameObject go = Instantiate(softUpgradeElement, softUpgradesContent, worldPositionStays: false);
        go.GetComponent<UpgradeElement>().Init(genRef.generator.config);
        if (childId % 2 == 0)
        {
          go.GetComponent<ClickerColorController>().category = ClickerColorManager.ColorCategory.SCROLL_ELEMENT_1_BACKGROUND;
        }
        else
        {
          go.GetComponent<ClickerColorController>().category = ClickerColorManager.ColorCategory.SCROLL_ELEMENT_2_BACKGROUND;
        }
        childId++;
      }

      foreach (var upgrade in GameController.get.hardUpgrades)
      {
        GameObject g = Instantiate(upgrade.gameObject, hardUpgradesContent, worldPositionStays: false);
        if (childId % 2 == 0)
        {
          g.GetComponent<ClickerColorController>().category = ClickerColorManager.ColorCategory.SCROLL_ELEMENT_1_BACKGROUND;
        }
        else
        {
          g.GetComponent<ClickerColorController>().category = ClickerColorManager.ColorCategory.SCROLL_ELEMENT_2_BACKGROUND;
        }
        childId++;
      }
    }

    /// <summary>
    /// On soft rows both components are checked independently, so a child carrying both
    /// UpgradeElement and GenericUpgrade gets both UpdateElement calls. On hard rows only
    /// GenericUpgrade is refreshed.
    /// </summary>
    public void UpdateUpgradesList()
    {
      foreach (Transform child in softUpgradesContent)
      {
        if (child.GetComponent<UpgradeElement>())
        {
          child.GetComponent<UpgradeElement>().UpdateElement();
        }
        if (child.GetComponent<GenericUpgrade>())
        {
          child.GetComponent<GenericUpgrade>().UpdateElement();
        }
      }
      foreach (Transform child in hardUpgradesContent)
      {
        if (child.GetComponent<GenericUpgrade>())
        {
          child.GetComponent<GenericUpgrade>().UpdateElement();
        }
      }
    }

    public void ShowUpgradesList()
    {
      if (upgradesAlertIcon.activeSelf)
        upgradesAlertIcon.SetActive(false);
      UpdateUpgradesList();
      // The opposite trigger is reset first because Animator triggers stay set until they are
      // consumed; a pending Hide left from a quick close would otherwise fire after Show.
      upgradesList.ResetTrigger("Hide");
      upgradesList.SetTrigger("Show");
    }

    public void HideUpgradesList()
    {
      // Rows are refreshed before the Hide trigger as well as on show.
      UpdateUpgradesList();
      upgradesList.ResetTrigger("Show");
      upgradesList.SetTrigger("Hide");
    }

    /// <summary>
    /// Adds one AchievementElement row per AchievementManager config, in config order, alternating
    /// backgrounds from 0. It appends without clearing.
    /// </summary>
    public void InitAchievementsList()
    {
      var achievementManager = Manager.Get<AchievementManager>();
      int childId = 0;
      foreach (var config in achievementManager.configs)
      {
        GameObject g = Instantiate(achievementElement, achievementsContent, worldPositionStays: false);
        g.GetComponent<AchievementElement>().Init(config);
        if (childId % 2 == 0)
        {
          g.GetComponent<ClickerColorController>().category = ClickerColorManager.ColorCategory.SCROLL_ELEMENT_1_BACKGROUND;
        }
        else
        {
          g.GetComponent<ClickerColorController>().category = ClickerColorManager.ColorCategory.SCROLL_ELEMENT_2_BACKGROUND;
        }
        childId++;
      }
    }


    /// <summary>
    /// Every child of achievementsContent must have AchievementElement, because the result of
    /// GetComponent is used without a check. keepUpdating is true when the list opens and false
    /// when it closes.
    /// </summary>
    public void UpdateAchievementsList(bool keepUpdating)
    {
      foreach (Transform child in achievementsContent)
      {
        child.GetComponent<AchievementElement>().UpdateElement(keepUpdating);
      }
    }

    public void ShowAchievementsList()
    {
      if (achievementAlertIcon.activeSelf)
        achievementAlertIcon.SetActive(false);
      UpdateAchievementsList(true);
      achievementsList.ResetTrigger("Hide");
      achievementsList.SetTrigger("Show");
    }

    public void HideAchievementsList()
    {
      UpdateAchievementsList(false);
      achievementsList.ResetTrigger("Show");
      achievementsList.SetTrigger("Hide");
    }

    /// <summary>
    /// Adds one EliteUpgradeElement row per upgradeable generator, then the elite upgrade prefabs,
    /// using one counter so shading alternates across the join. It then adds a formatting visitor
    /// to the description text.
    /// </summary>
    public void InitEliteUpgradesList()
    {
      int childId = 0;
      foreach (var genRef in GameController.get.generatorReferences.Values)
      {
        if (!genRef.generator.config.upgradeable)
          continue;
        GameObject go = Instantiate(eliteUpgradeElement, eliteUpgradesContent, worldPositionStays: false);
        go.GetComponent<EliteUpgradeElement>().Init(genRef.generator.config);
        if (childId % 2 == 0)
        {
          go.GetComponent<ClickerColorController>().category = ClickerColorManager.ColorCategory.SCROLL_ELEMENT_1_BACKGROUND;
        }
        else
        {
          go.GetComponent<ClickerColorController>().category = ClickerColorManager.ColorCategory.SCROLL_ELEMENT_2_BACKGROUND;
        }
        childId++;
      }
      foreach (var upgrade in GameController.get.eliteUpgrades)
      {
        GameObject g = Instantiate(upgrade.gameObject, eliteUpgradesContent, worldPositionStays: false);
        if (childId % 2 == 0)
        {
          g.GetComponent<ClickerColorController>().category = ClickerColorManager.ColorCategory.SCROLL_ELEMENT_1_BACKGROUND;
        }
        else
        {
          g.GetComponent<ClickerColorController>().category = ClickerColorManager.ColorCategory.SCROLL_ELEMENT_2_BACKGROUND;
        }
        childId++;
      }

      // Formats the description with the mine shaft boost base as a percentage, so 0.05 becomes 5.
      // ForceRefresh makes the text show the value at once.
      eliteUpgradesDescription.AddVisitor((s) => s.Formatted(Manager.Get<CurrencyManager>().mineShaftLevelBoostBase * 100f));
      eliteUpgradesDescription.ForceRefresh();
    }

    /// <summary>
    /// Uses else if, so a row that has EliteUpgradeElement is never also refreshed as
    /// GenericUpgrade.
    /// </summary>
    public void UpdateEliteUpgradesList()
    {
      foreach (Transform child in eliteUpgradesContent)
      {
        if (child.GetComponent<EliteUpgradeElement>())
        {
          child.GetComponent<EliteUpgradeElement>().UpdateElement();
        }
        else if (child.GetComponent<GenericUpgrade>())
        {
          child.GetComponent<GenericUpgrade>().UpdateElement();
        }
      }

      // The soft-reset output is floored before formatting, so 12.7 is shown as 12.
      double afterResetOutput = Manager.Get<CurrencyManager>().GetSoftResetOutput();
      eliteAfterResetText.text = System.Math.Floor(afterResetOutput).ToFormattedString("0");
    }

    public void ShowEliteUpgradesList()
    {
      if (eliteUpgradesAlertIcon.activeSelf)
        eliteUpgradesAlertIcon.SetActive(false);
      UpdateEliteUpgradesList();
      eliteUpgradesList.ResetTrigger("Hide");
      eliteUpgradesList.SetTrigger("Show");
    }

    /// <summary>
    /// Unlike the other Hide methods it refreshes nothing; elite rows are refreshed only when the
    /// list opens.
    /// </summary>
    public void HideEliteUpgradesList()
    {
      eliteUpgradesList.ResetTrigger("Show");
      eliteUpgradesList.SetTrigger("Hide");
    }

    public void InitBoostTimer()
    {
      // A multiplier of 1 or less means no boost is running. Income saved with a boost that ended
      // while away is recomputed; show the alert and let the player start one.
      if (Manager.Get<CurrencyManager>().productionBoost <= 1)
      {
        Manager.Get<CurrencyManager>().UpdateSoftCoinsPerSec();
        ShowBoostAlertIcon();
        return;
      }

      boostTimeLeftSlider.gameObject.SetActive(true);
      boostTimeLeftText.gameObject.SetActive(true);

      // Sets the slider range to 0 through 7200 (60 * 120); this method sets no slider value.
      boostTimeLeftSlider.maxValue = 60 * 120;
      boostTimeLeftSlider.minValue = 0;
      // Setting isOn to false calls onBoostToggleClicked(false) if the toggle was on. Making it
      // non-interactable keeps it from being switched while a boost runs.
      boostToggle.isOn = false;
      boostToggle.interactable = false;
    }

    public void ShowAchievementAlertIcon()
    {
      achievementAlertIcon.SetActive(true);
    }

    public void ShowUpgradesAlertIcon()
    {
      upgradesAlertIcon.SetActive(true);
    }

    public void ShowBuildingModeAlertIcon()
    {
      buildingModeAlertIcon.SetActive(true);
    }

    public void ShowEliteUpgradesAlertIcon()
    {
      eliteUpgradesAlertIcon.SetActive(true);
    }

    /// <summary>
    /// Reverses InitBoostTimer's running-boost layout: the toggle becomes usable again, and the
    /// time-left slider and text are hidden.
    /// </summary>
    public void ShowBoostAlertIcon()
    {
      boostAlertIcon.SetActive(true);
      boostToggle.interactable = true;
      boostTimeLeftText.gameObject.SetActive(false);
      boostTimeLeftSlider.gameObject.SetActive(false);
    }
  }
}
