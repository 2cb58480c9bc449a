/*
 * Drives an in-game tutorial split into named groups. Each public Construct method starts a
 * coroutine that first returns the game to GameplayState. The coroutine then has the step builders
 * append their ClickerTutorialStep objects to a shared list and hands that list to the
 * GenericTutorial component. Progress is kept in PlayerPrefs at three levels: a global finished
 * flag, one key per group and one key per step, so a later session skips whatever was already
 * clicked through. _currentCoroutine lets only one group be built or shown at a time. Clicking the
 * golem group's last step sets the global flag, and from then on every Construct call returns at
 * once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common.Managers;
using Gameplay.Upgrades;
using States;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TutorialManager : Manager
{
    /// <summary>
    /// PlayerPrefs key for the global finished flag; like every key in this class it holds the
    /// string "true" or "false", which is parsed with ToBool.
    /// </summary>
    private const string TUTORIAL_FINISHED = "tutorial.manager.tutorial.finished";

    /// <summary>
    /// Init checks this flag on every platform. When it is false, Init marks the tutorial finished
    /// and stores that, so no group ever starts.
    /// </summary>
    public bool enableTutorialInEditor = false;

    /// <summary>
    /// GenericTutorial on the same GameObject; it receives each built group as an array, and Init
    /// destroys it once the tutorial counts as finished.
    /// </summary>
    private GenericTutorial _tutorial;
    private int            _currentTutorialConfigIndex;
    private bool           _tutorialFinished;

    private StateMachineManager _stateMachineManager;
    private CurrencyManager     _currencyManager;

    /// <summary>
    /// Non-null while a group is being built or shown; every Construct method returns early while
    /// it is set, so two groups are never built at once.
    /// </summary>
    private Coroutine _currentCoroutine;

    /// <summary>
    /// Scratch list reused for every group: cleared, filled by the step builders through
    /// AddTutorialStep, then copied to an array for GenericTutorial.
    /// </summary>
    private readonly List<GenericTutorial.TutorialStep> _tutorialSteps = new List<GenericTutorial.TutorialStep>(12);
    
    /// <summary>
    /// Assigning this also writes "true" under TUTORIAL_FINISHED, so the tutorial stays off in
    /// later sessions.
    /// </summary>
    public bool tutorialFinished
    {
        get => _tutorialFinished;
        
        private set
        {
            _tutorialFinished = value;
            PlayerPrefs.SetString(TUTORIAL_FINISHED, "true");
        }
    }
    
    public override void Init()
    {
        _tutorial = GetComponent<GenericTutorial>();

        // StateMachineManager is used by SetGameplayState and by every connector lookup in the
        // step builders; CurrencyManager feeds the soft-reset break condition.
        _stateMachineManager = Get<StateMachineManager>();
        _currencyManager     = Get<CurrencyManager>();
        
        // Writes the backing field directly, because the property setter would also write to
        // PlayerPrefs while the value is only being loaded.
        _tutorialFinished = PlayerPrefs.GetString(TUTORIAL_FINISHED, "false").ToBool();

        if (!enableTutorialInEditor)
            tutorialFinished = true;
        
        // The component is removed here, and every Construct method checks tutorialFinished before
        // it could reach _tutorial.
        if (tutorialFinished)
            Destroy(_tutorial);
    }
    
    /// <summary>
    /// Coroutine that ends only when the state machine shows GameplayState: first it waits out any
    /// offline-coins popup, then it pops the states above GameplayState, then it polls once per
    /// frame until the switch is reported.
    /// </summary>
    private IEnumerator SetGameplayState()
    {
        // The offline-coins popup is not popped: the group waits until the player closes it, so
        // steps that cast currentState to GameplayState find its connector.
        while (_stateMachineManager.IsCurrentStateA<OfflineCoinsState>())
            yield return null;
        
        // The loop below keeps the coroutine waiting until IsCurrentStateA<GameplayState> reports
        // true, whether the pop takes effect now or on a later frame.
        _stateMachineManager.PopStatesUntil<GameplayState>();

        while (!_stateMachineManager.IsCurrentStateA<GameplayState>())
            yield return null;
        
        yield return true;
    }

    /// <summary>
    /// Group-level key; for example, stepId "first.building" reads
    /// "tutorial.first.building.steps.completed". These keys are separate from the per-step
    /// "tutorial.step.N.completed" keys that GenerateTutorialCallback writes.
    /// </summary>
    private bool IsTutorialStepCompleted(string stepId)
    {
        return PlayerPrefs.GetString($"tutorial.{stepId}.steps.completed", "false").ToBool();
    }

    private void TutorialStepCompleted(string stepId)
    {
        PlayerPrefs.SetString($"tutorial.{stepId}.steps.completed", "true");
    }

    /// <summary>
    /// Builds one group and starts it. The group key is written when the player leaves its last
    /// step, by the same ON_STEP_CHANGE callback that clears _currentCoroutine.
    /// </summary>
    private IEnumerator ConstructTutorialSteps(string stepId, UnityAction steps, params bool[] additionalBreakCondition)
    {
        // A group whose key is set is never rebuilt, even if some of its per-step keys are still
        // false.
        if (IsTutorialStepCompleted(stepId))
        {
            _currentCoroutine = null;
            yield break;
        }

        // Any true condition ends this attempt without writing the group key, so the same group
        // can be tried again on a later Construct call.
        foreach (var condition in additionalBreakCondition)
        {
            if (!condition)
                continue;

            _currentCoroutine = null;
            yield break;
        }
        
        // The step builders cast currentState to GameplayState to find their UI references, so the
        // delegate must not run before this wait has finished.
        yield return StartCoroutine(SetGameplayState());
        
        _tutorialSteps.Clear();
        // Each builder called by the delegate adds at most one step, skipping itself when its
        // per-step key is true or its element cannot be found; the order of the calls is the order
        // the steps are shown.
        steps();

        // Every step was already done or could not find its element. The group is marked done so
        // it never runs again.
        if (_tutorialSteps.Count <= 0)
        {
            TutorialStepCompleted(stepId);
            _currentCoroutine = null;
            yield break;
        }
        
        // The list is non-empty at this point, which AddFinishTutorialStep needs in order to reach
        // its last element.
        AddFinishTutorialStep(stepId);

        // ToArray copies the list, so clearing it for the next group does not change the steps
        // that GenericTutorial already holds.
        _tutorial.tutorialSteps = _tutorialSteps.ToArray();
        _tutorial.StartTutorial();
    }

    /// <summary>
    /// Marks the group done and frees the one-group-at-a-time slot when the player leaves the
    /// group's last step.
    /// </summary>
    private void AddFinishTutorialStep(string stepId)
    {
        var finishTutorialStepCallback = new GenericTutorial.TutorialCallback{type = GenericTutorial.CallbackType.ON_STEP_CHANGE, action = () =>
        {
            TutorialStepCompleted(stepId);
            _currentCoroutine = null;
        }};
        // Attached only to the last step. In a one-step group such as "gameplay", that single step
        // carries both its click callback and this step-change callback.
        _tutorialSteps[_tutorialSteps.Count - 1].tutorialCallbacks.Add(finishTutorialStepCallback);
    }   
    
    /// <summary>
    /// Group made only of the tap-the-mountain step (per-step key 0).
    /// </summary>
    public void ConstructGameplayTutorialSteps()
    {
        if (tutorialFinished) return;
        if (_currentCoroutine != null) return;
        
        _currentCoroutine = StartCoroutine(ConstructTutorialSteps("gameplay", () =>
        {
            TutorialStep1();
        }));
    }
    
    /// <summary>
    /// Building group: open the building panel, buy the first building, then the two explanation
    /// steps (per-step keys 1 to 4).
    /// </summary>
    public void ConstructFirstBuildingTutorialSteps()
    {
        if (tutorialFinished) return;
        if (_currentCoroutine != null) return;
        
        _currentCoroutine = StartCoroutine(ConstructTutorialSteps("first.building", () =>
        {
            TutorialStep2();
            TutorialStep3();
            TutorialStep4();
            TutorialStep5();
        }));
    }
    
    /// <summary>
    /// Upgrades group: open the upgrade center, buy the tap upgrade, open the rubies panel, then
    /// point at the boost toggle (per-step keys 5 to 8).
    /// </summary>
    public void ConstructUpgradesTutorialSteps()
    {
        if (tutorialFinished) return;
        if (_currentCoroutine != null) return;
        
        _currentCoroutine = StartCoroutine(ConstructTutorialSteps("upgrades", () =>
        {
            TutorialStep6();
            TutorialStep7();
            TutorialStep8();
            TutorialStep9();
        }));
    }
    
    /// <summary>
    /// Soft-reset group: open the elite panel and explain the elite currency, the reset button and
    /// what happens after a reset (per-step keys 9 to 12).
    /// </summary>
    public void ConstructSoftResetTutorialSteps()
    {
        if (tutorialFinished) return;
        if (_currentCoroutine != null) return;
        
        _currentCoroutine = StartCoroutine(ConstructTutorialSteps("soft.reset", () =>
            {
                TutorialStep10();
                TutorialStep11();
                TutorialStep12();
                TutorialStep13();
            },
            !(_currencyManager.GetSoftResetOutput() >= 1)));
    }
    
    /// <summary>
    /// Achievement group: one step pointing at the achievements button (per-step key 13).
    /// </summary>
    public void ConstructAchievementTutorialStep()
    {
        if (tutorialFinished) return;
        if (_currentCoroutine != null) return;
        
        _currentCoroutine = StartCoroutine(ConstructTutorialSteps("achievement", () =>
        {
            TutorialStep14();
        }));
    }
    
    /// <summary>
    /// Golem group (per-step keys 14 and 15); clicking its last step ends the whole tutorial.
    /// </summary>
    public void ConstructGolemsTutorialSteps()
    {
        if (tutorialFinished) return;
        if (_currentCoroutine != null) return;

        _currentCoroutine = StartCoroutine(ConstructTutorialSteps("golem", () =>
        {
            TutorialStep15();
            TutorialStep16();
        }));
    }
    
    /// <summary>
    /// The only way steps enter _tutorialSteps; the builders call it while ConstructTutorialSteps
    /// runs the steps delegate.
    /// </summary>
    private void AddTutorialStep(GenericTutorial.TutorialStep step)
    {
        _tutorialSteps.Add(step);
    }
    
    //---------------------------------------------------- IMPLEMENTATION ------------------------------------------------
    
    //tap the mountain
    private void TutorialStep1()
    {
        // Each builder follows this shape: return without adding anything when its per-step key is
        // true, otherwise build a ClickerTutorialStep whose click callback writes that same key.
        // Here both the key read and GenerateTutorialCallback(0) use index 0.
        var stepCompleted = PlayerPrefs.GetString("tutorial.step.0.completed", "false").ToBool();

        if (stepCompleted) return;

        // Looked up through GameController instead of the gameplay connector, so unlike the other
        // builders this one does not check the current state.
        var generatorHolder = GameController.get.generatorReferences["TapGenerator"].visualizationConfig.generatorPositionHolder;
        var tapGenerator = generatorHolder.GetComponentInChildren<Gameplay.Upgrades.GeneratorVisualization.GeneratorVisualization>();
        
        var tutorialTapElement = tapGenerator.GetComponent<CustomTutorialTapElement>();
        
        var tutorialStep = new ClickerTutorial.ClickerTutorialStep
        {
            useButtonFromInfoPanel = false,
            element = tutorialTapElement.customElementReference,
            shape = GenericTutorial.Shape.CUSTOM,
            infoKey = "tutorial.step.1",
            infoDefaultText = "<uppercase><font=\"OpenSans-ExtraBold SDF\">welcome to your gold mine!<br>tap</font> the mountain to start digging <font=\"OpenSans-ExtraBold SDF\"><color=#FFB44CFF>GOLD</color></font></uppercase>"
        };
        
        // Besides writing key step.0, clicking the highlight calls InputAction(1) on the tap
        // generator.
        tutorialStep.tutorialCallbacks.Add(GenerateTutorialCallback(0, () =>
        {
            tapGenerator.InputAction(1);
        }));
        
        AddTutorialStep(tutorialStep);
    }
    
    
    //open building panel
    private void TutorialStep2()
    {
        var stepCompleted = PlayerPrefs.GetString("tutorial.step.1.completed", "false").ToBool();
        if(stepCompleted) return;

        // A null connector means the current state is not GameplayState. The step is then left out
        // without writing its key; if every step in a group is left out, ConstructTutorialSteps
        // still marks the group done.
        var connector = (_stateMachineManager.currentState as GameplayState)?.getConnector;

        if (connector == null) return;
        
        var buildingModeToggle = connector.buildingModeToggle;
        var tutorialStep       = new ClickerTutorial.ClickerTutorialStep
        {
            element = buildingModeToggle.gameObject,
            useButtonFromInfoPanel = false,
            shape = GenericTutorial.Shape.CUSTOM,
            infoKey = "tutorial.step.2",
            infoDefaultText = "<uppercase>it's time to hire some help. <br> tap on the <font=\"OpenSans-ExtraBold SDF\">building button</font></uppercase>"
        };
        
        tutorialStep.tutorialCallbacks.Add(GenerateTutorialCallback(1, () =>
        {
            // Clicking the highlight turns building mode on through the toggle's isOn.
            buildingModeToggle.isOn = true;
        }));
        
        AddTutorialStep(tutorialStep);
    }

    //buy a building
    private void TutorialStep3()
    {
        var stepCompleted = PlayerPrefs.GetString("tutorial.step.2.completed", "false").ToBool();
        if(stepCompleted) return;
        
        // The element is the first GeneratorUIController found under the "Generator1" position
        // holder.
        var generatorHolder = GameController.get.generatorReferences["Generator1"].visualizationConfig.generatorPositionHolder;
        var generatorUIController = generatorHolder.GetComponentInChildren<GeneratorUIController>();
        
        var tutorialStep = new ClickerTutorial.ClickerTutorialStep
        {
            useButtonFromInfoPanel = false,
            element = generatorUIController.gameObject,
            shape = GenericTutorial.Shape.CUSTOM,
            infoKey = "tutorial.step.3",
            infoDefaultText = "<uppercase>Tap on the construction site to build first<font=\"OpenSans-ExtraBold SDF\">miners' hut!</font></uppercase>"
        };

        tutorialStep.tutorialCallbacks.Add(GenerateTutorialCallback(2, () =>
        {
            // Presses the buy button with a new PointerEventData for the current EventSystem, so
            // clicking the highlight buys the building.
            generatorUIController.buyButton.OnPointerDown(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
        }));
        
        AddTutorialStep(tutorialStep);
    }

    //explain soft currency
    private void TutorialStep4()
    {
        var stepCompleted = PlayerPrefs.GetString("tutorial.step.3.completed", "false").ToBool();
        if(stepCompleted) return;

        var connector = (_stateMachineManager.currentState as GameplayState)?.getConnector;
        
        if (connector == null) return;
        
        var tutorialStep = new ClickerTutorial.ClickerTutorialStep
        {
            useButtonFromInfoPanel = true,
            element = connector.softMonitor.gameObject,
            shape = GenericTutorial.Shape.WHOLE_SCREEN_DARK,
            infoPanelCentered = true,
            infoKey = "tutorial.step.4",
            infoDefaultText = "<uppercase><font=\"OpenSans-ExtraBold SDF\">GREAT!</font><br>Now your miners will start digging.<br><font=\"OpenSans-ExtraBold SDF\">level up</font> buildings to make them dig more!</font></uppercase>"
        };
        // No action is passed, so clicking only writes key step.3.
        tutorialStep.tutorialCallbacks.Add(GenerateTutorialCallback(3));
        AddTutorialStep(tutorialStep);
    }
    
    //explain mine shaft
    private void TutorialStep5()
    {
        var stepCompleted = PlayerPrefs.GetString("tutorial.step.4.completed", "false").ToBool();
        if(stepCompleted) return;
        
        var connector = (_stateMachineManager.currentState as GameplayState)?.getConnector;
        
        if (connector == null) return;
        
        // The localized text is passed through Formatted with mineShaftLevelBoostBase times 100;
        // for example, a base of 0.01 gives 1.
        var tutorialStep = new ClickerTutorial.ClickerTutorialStep
        {
            useButtonFromInfoPanel = true,
            element = connector.mineShaftMonitor.gameObject,
            shape = GenericTutorial.Shape.CUSTOM,
            infoKey = "tutorial.step.5",
            infoDefaultText = "<uppercase><font=\"OpenSans-ExtraBold SDF\">This is your mine level</font><br><br>every<font=\"OpenSans-ExtraBold SDF\"> 10 building upgrades</font> you level up.<br><br>every level up increases your production by <font=\"OpenSans-ExtraBold SDF\">1%</font></uppercase>",
            translationVisitor = text => text.Formatted(Manager.Get<CurrencyManager>().mineShaftLevelBoostBase * 100f)
        };
        tutorialStep.tutorialCallbacks.Add(GenerateTutorialCallback(4));
        AddTutorialStep(tutorialStep);
    }
    
    //open upgrades panel
    private void TutorialStep6()
    {
        var stepCompleted = PlayerPrefs.GetString("tutorial.step.5.completed", "false").ToBool();
        if(stepCompleted) return;
        
        var connector = (_stateMachineManager.currentState as GameplayState)?.getConnector;
        
        if (connector == null) return;
        
        var upgradesToggle = connector.upgradesToggle;
        
        var tutorialStep = new ClickerTutorial.ClickerTutorialStep
        {
            useButtonFromInfoPanel = false,
            element = upgradesToggle.gameObject,
            shape = GenericTutorial.Shape.CUSTOM,
            infoKey = "tutorial.step.6",
            infoDefaultText = "<uppercase>tap this button to enter<br><font=\"OpenSans-ExtraBold SDF\">upgrade center</font></uppercase>"
        };
        
        tutorialStep.tutorialCallbacks.Add(GenerateTutorialCallback(5, () =>
        {
            // Turns the toggle on only when it is still off.
            if(!upgradesToggle.isOn) upgradesToggle.isOn = true;
        }));
        
        AddTutorialStep(tutorialStep);
    }
    
    //buy tap upgrade
    private void TutorialStep7()
    {
        var stepCompleted = PlayerPrefs.GetString("tutorial.step.6.completed", "false").ToBool();
        if(stepCompleted) return;
        
        var connector = (_stateMachineManager.currentState as GameplayState)?.getConnector;
        
        if (connector == null) return;
        
        // The tap upgrade is taken to be the first child of softUpgradesContent; its buy button is
        // both the highlighted element and the button the callback invokes.
        var tapUpgradeButton = connector.softUpgradesContent.GetChild(0).GetComponent<TapUpgrade>().buyButton;
        
        var tutorialStep = new ClickerTutorial.ClickerTutorialStep
        {
            useButtonFromInfoPanel = true,
            element = tapUpgradeButton.gameObject,
            shape = GenericTutorial.Shape.WHOLE_SCREEN_DARK,
            infoPanelCentered = true,
            infoKey = "tutorial.step.7",
            infoDefaultText = "<uppercase>here you can <font=\"OpenSans-ExtraBold SDF\">buy upgrades</font> that will <font=\"OpenSans-ExtraBold SDF\">increase your income!</font></uppercase>"
        };
        
        tutorialStep.tutorialCallbacks.Add(GenerateTutorialCallback(6, () =>
        {
            // Invoking onClick makes clicking the highlight buy the upgrade.
            tapUpgradeButton.onClick.Invoke();
        }));
        
        AddTutorialStep(tutorialStep);
    }

    //open rubies panel
    private void TutorialStep8()
    {
        var stepCompleted = PlayerPrefs.GetString("tutorial.step.7.completed", "false").ToBool();
        if(stepCompleted) return;
        
        var connector = (_stateMachineManager.currentState as GameplayState)?.getConnector;
        
        if (connector == null) return;
        
        var hardUpgradesToggle = connector.hardUpgradesToggle;
        
        var tutorialStep = new ClickerTutorial.ClickerTutorialStep
        {
            useButtonFromInfoPanel = false,
            element = hardUpgradesToggle.gameObject,
            shape = GenericTutorial.Shape.CUSTOM,
            infoKey = "tutorial.step.8",
            infoDefaultText = "<uppercase>tap here to buy powerful things with <font=\"OpenSans-ExtraBold SDF\">rubbies!</font></uppercase>"
        };
        
        tutorialStep.tutorialCallbacks.Add(GenerateTutorialCallback(7, () =>
        {
            // Clicking the highlight opens the rubies panel through the toggle.
            hardUpgradesToggle.isOn = true;
        }));
        
        AddTutorialStep(tutorialStep);
    }
    
    //explain boost 
    private void TutorialStep9()
    {
        var stepCompleted = PlayerPrefs.GetString("tutorial.step.8.completed", "false").ToBool();
        if(stepCompleted) return;
        
        var connector = (_stateMachineManager.currentState as GameplayState)?.getConnector;
        
        if (connector == null) return;
        
        var boostToggle = connector.boostToggle;
        
        var tutorialStep = new ClickerTutorial.ClickerTutorialStep
        {
            useButtonFromInfoPanel = false,
            element = boostToggle.gameObject,
            shape = GenericTutorial.Shape.CUSTOM,
            infoKey = "tutorial.step.9",
            infoDefaultText = "<uppercase><font=\"OpenSans-ExtraBold SDF\">hey boss!</font><br><br>would you like to boost up production?<br><br><font=\"OpenSans-ExtraBold SDF\">just tap this button!</font></uppercase>"
        };
        
        tutorialStep.tutorialCallbacks.Add(GenerateTutorialCallback(8, () =>
        {
            // Clicking the highlight switches the boost toggle on.
            boostToggle.isOn = true;
        }));
        
        AddTutorialStep(tutorialStep);
    }
    
    //open elite currency panel
    private void TutorialStep10()
    {
        var stepCompleted = PlayerPrefs.GetString("tutorial.step.9.completed", "false").ToBool();
        if(stepCompleted) return;
        
        var connector = (_stateMachineManager.currentState as GameplayState)?.getConnector;
        
        if (connector == null) return;
        
        var eliteUpgradesToggle = connector.eliteUpgradesToggle;
        
        var tutorialStep = new ClickerTutorial.ClickerTutorialStep
        {
            useButtonFromInfoPanel = false,
            element = eliteUpgradesToggle.gameObject,
            shape = GenericTutorial.Shape.CUSTOM,
            infoKey = "tutorial.step.10",
            infoDefaultText = "<uppercase>your workers have found a <font=\"OpenSans-ExtraBold SDF\">mana stone!</font><br><br>tap this button to see more about it</uppercase>"
        };
        
        tutorialStep.tutorialCallbacks.Add(GenerateTutorialCallback(9, () =>
        {
            // Clicking the highlight opens the elite upgrades panel.
            eliteUpgradesToggle.isOn = true;

        }));
        
        AddTutorialStep(tutorialStep);
    }
    
    //explain elite currency
    private void TutorialStep11()
    {
        var stepCompleted = PlayerPrefs.GetString("tutorial.step.10.completed", "false").ToBool();
        if(stepCompleted) return;
        
        var connector = (_stateMachineManager.currentState as GameplayState)?.getConnector;
        
        if (connector == null) return;
        
        var eliteMonitor = connector.eliteMonitor;
        
        var tutorialStep = new ClickerTutorial.ClickerTutorialStep
        {
            useButtonFromInfoPanel = true,
            element = eliteMonitor.gameObject,
            shape = GenericTutorial.Shape.WHOLE_SCREEN_DARK,
            infoPanelCentered = true,
            infoKey = "tutorial.step.11",
            infoDefaultText = "<uppercase><font=\"OpenSans-ExtraBold SDF\">Mana stones</font>, once activated, will <font=\"OpenSans-ExtraBold SDF\">increase your production</font> significantly!</uppercase>"
        };
        
        // Explanation-only step: clicking it writes key step.10 and runs no action.
        tutorialStep.tutorialCallbacks.Add(GenerateTutorialCallback(10));
        
        AddTutorialStep(tutorialStep);
    }
    
    //explain soft reset button
    private void TutorialStep12()
    {
        var stepCompleted = PlayerPrefs.GetString("tutorial.step.11.completed", "false").ToBool();
        if(stepCompleted) return;
        
        var connector = (_stateMachineManager.currentState as GameplayState)?.getConnector;
        
        if (connector == null) return;
        
        var activationButton = connector.softResetActivationButton;
        
        var tutorialStep = new ClickerTutorial.ClickerTutorialStep
        {
            useButtonFromInfoPanel = true,
            element = activationButton.gameObject,
            shape = GenericTutorial.Shape.WHOLE_SCREEN_DARK,
            infoPanelCentered = true,
            infoKey = "tutorial.step.12",
            infoDefaultText = "<uppercase>the activation ritual will require all your wealth - you will start over, excluding rubies, mana stones and their upgrades.</uppercase>"
        };
        
        // Explanation-only step: clicking it writes key step.11 and runs no action.
        tutorialStep.tutorialCallbacks.Add(GenerateTutorialCallback(11));
        
        AddTutorialStep(tutorialStep);
    }
    
    //explain elite currency after reset
    private void TutorialStep13()
    {
        var stepCompleted = PlayerPrefs.GetString("tutorial.step.12.completed", "false").ToBool();
        if(stepCompleted) return;
        
        var connector = (_stateMachineManager.currentState as GameplayState)?.getConnector;
        
        if (connector == null) return;
        
        var eliteAfterResetText = connector.eliteAfterResetText;
        
        var tutorialStep = new ClickerTutorial.ClickerTutorialStep
        {
            useButtonFromInfoPanel = true,
            element = eliteAfterResetText.gameObject,
            shape = GenericTutorial.Shape.WHOLE_SCREEN_DARK,
            infoPanelCentered = true,
            infoKey = "tutorial.step.13",
            infoDefaultText = "<uppercase>don't worry - you will be back to the top in no time!<br><br>Get at least <font=\"OpenSans-ExtraBold SDF\">50-100 mana stones</font> before first ritual!</uppercase>"
        };
        
        // Explanation-only step: clicking it writes key step.12 and runs no action.
        tutorialStep.tutorialCallbacks.Add(GenerateTutorialCallback(12));
        
        AddTutorialStep(tutorialStep);
    }
    
    //explain achievement
    private void TutorialStep14()
    {
        var stepCompleted = PlayerPrefs.GetString("tutorial.step.13.completed", "false").ToBool();
        if(stepCompleted) return;
        
        var connector = (_stateMachineManager.currentState as GameplayState)?.getConnector;
        
        if (connector == null) return;
        
        var achievementsButton = connector.achievementsButton;
        
        var tutorialStep = new ClickerTutorial.ClickerTutorialStep
        {
            useButtonFromInfoPanel = false,
            element = achievementsButton.gameObject,
            shape = GenericTutorial.Shape.CUSTOM,
            infoKey = "tutorial.step.14",
            infoDefaultText = "<uppercase><font=\"OpenSans-ExtraBold SDF\">you completed an achievement!</font><br><br>tap this button, to see all your <font=\"OpenSans-ExtraBold SDF\">achievements</font></uppercase>"
        };
        
        tutorialStep.tutorialCallbacks.Add(GenerateTutorialCallback(13, () =>
        {
            // Invoking onClick makes clicking the highlight open the achievements view.
            achievementsButton.onClick.Invoke();
        }));
        
        AddTutorialStep(tutorialStep);
    }
    
    //explain golem
    private void TutorialStep15()
    {
        var stepCompleted = PlayerPrefs.GetString("tutorial.step.14.completed", "false").ToBool();
        if(stepCompleted) return;
        
        // With no active intruders this step is left out. The group can then show only its last
        // step, which ends the tutorial, so key step.14 stays false and this step never appears.
        var intruders = GameController.get.intrudersController.activeIntruders;
        if (intruders.Count == 0) return;

        // Only the first active intruder is highlighted.
        var intruder = intruders[0].gameObject;
        
        var tutorialStep = new ClickerTutorial.ClickerTutorialStep
        {
            useButtonFromInfoPanel = true,
            element = intruder,
            shape = GenericTutorial.Shape.CUSTOM,
            infoKey = "tutorial.step.15",
            infoDefaultText = "<uppercase>look! <font=\"OpenSans-ExtraBold SDF\"><color=#FFB44CFF>golden golems</color></font> live in this mountain!<br><br>they will protect the gold and <font=\"OpenSans-ExtraBold SDF\">disturb</font> your miners!<br><br><font=\"OpenSans-ExtraBold SDF\">tap all of them!</font></uppercase>"
        };
        
        tutorialStep.tutorialCallbacks.Add(GenerateTutorialCallback(14));
        
        AddTutorialStep(tutorialStep);
    }
    
    //explain what happens with uncollected intruders
    private void TutorialStep16()
    {
        var stepCompleted = PlayerPrefs.GetString("tutorial.step.15.completed", "false").ToBool();
        if(stepCompleted) return;
        
        var connector = (_stateMachineManager.currentState as GameplayState)?.getConnector;
        
        if (connector == null) return;
        
        var tutorialStep = new ClickerTutorial.ClickerTutorialStep
        {
            useButtonFromInfoPanel = true,
            element = connector.softMonitor.gameObject,
            shape = GenericTutorial.Shape.WHOLE_SCREEN_DARK,
            infoPanelCentered = true,
            infoKey = "tutorial.step.16",
            infoDefaultText = "<uppercase><font=\"OpenSans-ExtraBold SDF\"><color=#FFB44CFF>golden golems</color></font> will also spawn offline to slow your income<br>make sure to come back from time to time to clear them out!</uppercase>"
        };
        
        tutorialStep.tutorialCallbacks.Add(GenerateTutorialCallback(15, () =>
        {
            // Sets and stores the global flag, so no Construct method starts another group
            // afterwards, even one that never ran.
            tutorialFinished = true;
        }));
        
        AddTutorialStep(tutorialStep);
    }
    
    //---------------------------------------
    
    private GenericTutorial.TutorialCallback GenerateTutorialCallback(int index, Action action = null)
    {
        // Builds the ON_ELEMENT_CLICK callback that every step uses. The per-step key is written
        // before the optional action runs; for example, index 3 writes "tutorial.step.3.completed"
        // and, with no action, does nothing more.
        return new GenericTutorial.TutorialCallback
        {
            type   = GenericTutorial.CallbackType.ON_ELEMENT_CLICK, 
            action = () =>
            {
                PlayerPrefs.SetString($"tutorial.step.{index}.completed", "true");

                action?.Invoke();
            }
        };
    }
}
