
/// <summary>
/// Soft-coin upgrade tied to one generator: each purchase raises that generator's level by one, at
/// a price given by TapSoftUpgradeFormula for the next level. Awake finds the generator through
/// GameController, so generatorId must match a name registered by Initialize. UpdateElement
/// refreshes the price label and whether the buy button can be pressed, and Update starts the
/// upgrades tutorial while the generator is unbought and the player can afford it.
/// </summary>
public class TapUpgrade : GenericUpgrade
{
	private const string ITEM_ID = "generator.tap.upgrade";
	public string generatorId;

	private Gameplay.Upgrades.TapSoftUpgradeFormula _pFormula;
	private Gameplay.Upgrades.Generator.Generator _generator;
	public override void Awake ()
	{
		base.Awake ();
		_pFormula = new Gameplay.Upgrades.TapSoftUpgradeFormula (priceFormula);
		_generator = Gameplay.Upgrades.GameController.get.generatorReferences [generatorId].generator;

		UpdateElement ();
	}
	protected override void InitFormulaVariables ()
	{
		priceFormula.variable_Base = modelManager.upgradesModule.GetSoftTappingUpgradePriceFormulaBase ();
		priceFormula.variable_Multiplier = modelManager.upgradesModule.GetSoftTappingUpgradePriceFormulaBaseMultiplier ();

		priceFormula.variable_A = modelManager.upgradesModule.GetSoftTappingUpgradePriceFormulaVariable_A ();
		priceFormula.variable_B = modelManager.upgradesModule.GetSoftTappingUpgradePriceFormulaVariable_B ();
	}
	protected override void OnBuyUpgrade ()
	{
		// Uses the price worked out by the last UpdateElement, which is the price for level + 1.
		if (currencyManager.softCoins < priceFormulaOutput) {
			return;
		}

		Gameplay.Upgrades.GameController.get.generatorReferences [generatorId].generator.config.level++;
		currencyManager.AddSoft (-priceFormulaOutput);

		States.GameplayState gameplayState = Common.Managers.Manager.Get<Common.Managers.StateMachineManager> ().currentState as States.GameplayState;
		if (gameplayState != null) {
			gameplayState.getConnector.UpdateUpgradesList ();
		}
	
		Common.Managers.Manager.Get<Common.Managers.StatsManager> ().ClickerSoftUpgradeBought (ITEM_ID);

		UpdateElement ();
	}
	public override void UpdateElement ()
	{
		if (currencyManager == null) {
			return;
		}
		// Example: at level 3 the price is GetOutput(4); the label shows it with two decimals.
		priceFormulaOutput = _pFormula.GetOutput (_generator.config.level + 1);
		priceText.text = priceFormulaOutput.ToFormattedString ("0.00");

		if (priceFormulaOutput <= currencyManager.softCoins) {
			buyButton.interactable = true;
		} else {
			buyButton.interactable = false;
		}
	}

	void Update ()
	{
		// Runs every frame while the generator is still at level 0 and affordable.
		if (_generator.config.level != 0) {
			return;
		}
		if (currencyManager.softCoins < priceFormulaOutput) {
			return;
		}

		Common.Managers.Manager.Get<TutorialManager> ().ConstructUpgradesTutorialSteps ();
	}
}
