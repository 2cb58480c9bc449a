using Common.Managers;
using Gameplay.Upgrades;
using States;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A generator's row in an upgrades list. UpgradeElement (its soft upgrade) and
/// EliteUpgradeElement (its elite upgrade) differ only in the upgrade they sell.
/// </summary>
public abstract class GeneratorUpgradeElement : MonoBehaviour
{
    public TranslateTextTMPro nameText;
    public TranslateTextTMPro descriptionText;
    public TMP_Text levelText;
    public TMP_Text priceText;
    public Button buyButton;

    protected GeneratorConfig config;

    private void Awake()
    {
        buyButton.onClick.AddListener(OnBuyUpgrade);
    }

    public void Init(GeneratorConfig generatorConfig)
    {
        config = generatorConfig;

        nameText.defaultText = config.generatorNameTranslationDefaultText;
        nameText.translationKey = config.generatorNameTranslationKey;
        nameText.ForceRefresh();
        SetDescription();
        descriptionText.ForceRefresh();

        UpdateElement();
    }

    protected abstract void SetDescription();

    public abstract void UpdateElement();

    protected abstract void OnBuyUpgrade();

    /// <summary>
    /// After a purchase: refreshes the row's list through the gameplay screen, then the row.
    /// </summary>
    protected void RefreshList(System.Action<GameplayStateConnector> updateList)
    {
        GameplayState gameplayState = Manager.Get<StateMachineManager>().currentState as GameplayState;
        if (gameplayState != null)
        {
            updateList(gameplayState.getConnector);
        }
        UpdateElement();
    }
}
