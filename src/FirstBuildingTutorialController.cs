/*
 * Watches the soft coin balance every frame and, once it reaches the generator's next-level price
 * captured in Init, builds the first-building tutorial steps and removes this component; it does
 * nothing until Init supplies a generator.
 */
using Common.Managers;
using Gameplay.Upgrades.Generator;
using UnityEngine;

public class FirstBuildingTutorialController : MonoBehaviour
{
	private Generator _generator;
	private TutorialManager _tutorialManager;
	private CurrencyManager _currencyManager;
	
	double _currentPrice;

	private bool _tutorialConstructed = false;

	public void Init(Generator generator)
	{
		_generator = generator;
		_currentPrice = _generator.config.GetGeneratorPriceForNextLevel();
		_tutorialManager = Manager.Get<TutorialManager>();
		_currencyManager = Manager.Get<CurrencyManager>();
	}

	void Update () 
	{
		if (_tutorialConstructed)
			return;

		if(_generator == null)
			return;

		if (_currencyManager.softCoins >= _currentPrice)
		{
			_tutorialManager.ConstructFirstBuildingTutorialSteps();
			Destroy(this);
		}
		
	}
}
