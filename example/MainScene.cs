// Plays Unity's part for MainScene: builds the scene the game's scripts expect (managers, states
// and their connectors, generator slots, prefabs and content). Art is left out; UI references that
// only need to exist are blank objects named after their field.
using System;
using System.Collections.Generic;
using System.Reflection;
using Assets.Scripts.Gameplay.Workers;
using Common.Behaviours;
using Common.Crosspromo;
using Common.GameUI;
using Common.Managers;
using Common.Managers.Audio;
using Gameplay;
using Gameplay.Achievements;
using Gameplay.Intruders;
using Gameplay.Upgrades;
using Gameplay.Upgrades.GeneratorVisualization;
using GameUI;
using States;
using TMPro;
using UI.Achievements;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Options that Build reads: developer goes to DeveloperModeBehaviour.isDeveloper and tutorial
    /// goes to TutorialManager.enableTutorialInEditor. Both flags default to false, so a plain new
    /// Options() builds a scene with developer mode off and the tutorial disabled in the editor.
    /// </summary>
    public class Options
    {
        public string prefsPath = "player.prefs";
        public bool developer;
        public bool tutorial;
    }

    /// <summary>
    /// Builds the whole scene in code. Managers come first, then the pooled value indicator, then
    /// the world (controller, slots, upgrades), then one state component per screen, and last the
    /// developer panel. Every object is created at the root or under the single canvas made in
    /// Build.
    /// </summary>
    public static class MainScene
    {
        /// <summary>
        /// Holds every slide-in list made by Panel, so that IsHiddenPanel can tell a panel apart
        /// from any other object. It is static and shared by every Build call in the process.
        /// </summary>
        static readonly HashSet<GameObject> Panels = new HashSet<GameObject>();

        public static void Build(Options options)
        {
            // Emptied first so that panels from an earlier Build in the same process no longer
            // count as panels. Without this, IsHiddenPanel would still answer for objects from a
            // previous scene.
            Panels.Clear();
            // Managers first: they register in Awake and Init in Start, in this order.
            Manager<TranslationsManager>("TranslationsManager");
            Manager<StatsManager>("StatsManager");
            Manager<SocialPlatformManager>("SocialPlatformManager");
            Manager<HeyzapManagerV2>("HeyzapManagerV2");
            Manager<CrosspromoManager>("CrosspromoManager");
            Manager<ClipsManager>("ClipsManager");
            Manager<MixersManager>("MixersManager");
            Manager<ClickerColorManager>("ClickerColorManager");
            // The canvas must exist before CanvasManager so the manager's field can point at it.
            // The two background nodes, the tutorial mask and every screen below are parented to
            // it.
            var canvas = Node("Canvas", null).AddComponent<Canvas>();
            Manager<CanvasManager>("CanvasManager").canvas = canvas;
            var commonUI = Manager<CommonUIManager>("CommonUIManager");
            commonUI.background = Node("background", canvas.transform);
            commonUI.backgroundOverlay = Node("backgroundOverlay", canvas.transform);
            Manager<StateMachineManager>("StateMachineManager");
            Manager<TimeManager>("TimeManager");
            var generatorManager = Manager<GeneratorManager>("GeneratorManager");
            // generatorConfigs is not a public field, so it is assigned by reflection. The array
            // holds nine buildings plus the tap generator, ten configs in all.
            SetField(generatorManager, "generatorConfigs", Generators());
            Manager<CurrencyManager>("CurrencyManager");
            var achievementManager = Manager<AchievementManager>("AchievementManager");
            // The achievement manager is filled in right after it is added, before ModelManager
            // and the later managers exist.
            Achievements(achievementManager);
            Manager<ModelManager>("ModelManager");
            // The store's product list is set directly on the new component.
            Manager<IAPStoreManager>("IAPStoreManager").productConfigs = Products();
            var tutorialManager = Manager<TutorialManager>("TutorialManager");
            tutorialManager.enableTutorialInEditor = options.tutorial;
            // ClickerTutorial is added to the TutorialManager's own object rather than a new node.
            // Tutorial then hangs its mask under the canvas, so the mask is created before any
            // screen connector.
            Tutorial(tutorialManager.gameObject.AddComponent<ClickerTutorial>(), canvas.transform);

            // The developer flag is set on a root object of its own. The DevMode buttons built at
            // the end of Build are separate and are always created.
            Node("DeveloperMode", null).AddComponent<DeveloperModeBehaviour>().isDeveloper = options.developer;
            var camera = Node("Main Camera", null);
            camera.tag = "MainCamera";
            // The tag is set before the Camera component is added, so the object is already tagged
            // "MainCamera" when the camera exists.
            camera.AddComponent<Camera>();

            // The pool keeps one indicator prefab. The prefab gets its icon image and value label
            // before the ValueIndicator component is added and handed to the pool.
            var pool = Node("ValueIndicatorPool", null).AddComponent<ValueIndicatorPool>();
            var indicator = Prefab("ValueIndicator");
            Node("icon", indicator.transform).AddComponent<Image>();
            Label("value", indicator.transform);
            pool.valueIndicatorPrefab = indicator.AddComponent<ValueIndicator>();

            // These three run after all the managers and take only the canvas. World builds
            // nothing under the canvas, while States and DevMode add their screens beneath it in
            // that order.
            World(canvas.transform);
            States(canvas.transform);
            DevMode(canvas.transform);
        }

        #region World
        /// <summary>
        /// These names are both the slot object names and the generator ids passed to Slot. They
        /// must match the ids "Generator1" to "Generator9" made in Generators, or a slot names a
        /// generator that has no config.
        /// </summary>
        static readonly string[] BuildingNames = { "Generator1", "Generator2", "Generator3", "Generator4", "Generator5", "Generator6", "Generator7", "Generator8", "Generator9" };

        /// <summary>
        /// Makes one config per building k = 1..9, then the tap generator last. Base price grows
        /// eightfold per building: k = 1 gives 10, k = 2 gives 80, k = 3 gives 640. variable_A is k
        /// squared: 1, 4, 9 … 81.
        /// </summary>
        static GeneratorConfig[] Generators()
        {
            var configs = new List<GeneratorConfig>();
            // The bounds 1..9 must stay in step with BuildingNames, which World uses to place one
            // slot per name.
            for (int k = 1; k <= 9; k++)
            {
                configs.Add(new GeneratorConfig
                {
                    id = "Generator" + k,
                    incomeFormula = new GeneralFormula { variable_A = k * k },
                    softGeneratorPriceFormula = new GeneralFormula { variable_Base = 10f * (float)Math.Pow(8, k - 1), variable_Multiplier = 1.15f },
                    softUpgradePriceFormula = new SoftUpgradeFormula { variable_B = 5f },
                    eliteUpgradePriceFormula = new GeneralFormula { variable_Base = 1f, variable_Multiplier = 2f },
                    generatorNameTranslationDefaultText = "Building " + k,
                    upgradeDescriptionTranslationDefaultText = "Raises the output of building " + k,
                    eliteUpgradeDescriptionTranslationDefaultText = "Mana stones boost building " + k
                });
            }
            // The mountain: always there, not bought, its level raised by the tap upgrade.
            configs.Add(new GeneratorConfig
            {
                id = "TapGenerator",
                upgradeable = false,
                incomeFormula = new GeneralFormula { variable_A = 1f, variable_B = 1f },
                generatorNameTranslationDefaultText = "Mountain"
            });
            // Returns ten configs in a fixed order: Generator1..Generator9, then TapGenerator.
            return configs.ToArray();
        }

        /// <summary>
        /// Wires the GameController object. It carries the intruder controller, the game controller
        /// and the stats reporter, and receives the fixed map points, the ten generator slots and
        /// three upgrade lists. Every upgrade is a prefab row built through Upgrade.
        /// </summary>
        static void World(Transform canvas)
        {
            var controllerObject = Node("GameController", null);
            var intruders = controllerObject.AddComponent<IntrudersController>();
            var controller = controllerObject.AddComponent<GameController>();
            controllerObject.AddComponent<StatsReporter>();
            // The golem prefab is built here and handed to IntrudersController as the one intruder
            // type.
            intruders.intruderPrefab = Golem();

            // Two mine shafts at (-6, 8) and (6, 8). The two caves at (-12, 0) and (12, 0) share
            // their x with the outermost building slots.
            controller.mineShaftsTransforms = new[] { Node("MineShaft1", null, -6, 8).transform, Node("MineShaft2", null, 6, 8).transform };
            controller.caveTransforms = new[] { Node("Cave1", null, -12, 0).transform, Node("Cave2", null, 12, 0).transform };

            // One UI prefab and one building visualization are built once and shared by all nine
            // building slots.
            var uiPrefab = GeneratorUI();
            var building = Building();
            var slots = new List<GeneratorVisualizationConfig>();
            for (int i = 0; i < BuildingNames.Length; i++)
            {
                // Slots are spread three units apart around the centre: i = 0 gives x = -12, i = 4
                // gives x = 0 and i = 8 gives x = 12, all at y = 0.
                slots.Add(Slot(BuildingNames[i], BuildingNames[i], (i - 4) * 3, uiPrefab, building));
            }
            var mountain = Prefab("TapGenerator");
            mountain.AddComponent<TapGeneratorVisualization>();
            // The mountain marks itself as the element the tutorial points at for taps.
            mountain.AddComponent<CustomTutorialTapElement>().customElementReference = mountain;
            // The mountain slot sits above the row at (0, 10) and gets no generator UI prefab
            // (null). Its generator id "TapGenerator" matches the last config made in Generators.
            slots.Add(Slot("Mountain", "TapGenerator", 0, null, mountain.GetComponent<TapGeneratorVisualization>(), 10));
            // _generatorVisualizationList is set by reflection. It holds ten entries in the same
            // order as the configs: nine buildings, then the mountain.
            SetField(controller, "_generatorVisualizationList", slots.ToArray());

            // The one soft upgrade targets "TapGenerator", the id of the mountain's config.
            // Renaming either id breaks the link.
            controller.softUpgrades = new GenericUpgrade[] { Upgrade<TapUpgrade>("TapUpgrade", u => u.generatorId = "TapGenerator") };
            var hard = new List<GenericUpgrade>
            {
                Upgrade<GlobalIncomeUpgrade>("GlobalIncomeUpgrade", u => { u.increaseByPrecentage = 5; u.descriptionText = Translated("description", u.transform, "Raises all income by {0}%"); }),
                Upgrade<KillingMonstersIncomeUpgrade>("KillingMonstersIncomeUpgrade", u => { u.secondsUpgrade = 5; u.descriptionText = Translated("description", u.transform, "Golems give {0} more seconds of income"); })
            };
            // Adds five time-wrap rows, named TimeWrap6, TimeWrap12, TimeWrap24, TimeWrap72 and
            // TimeWrap168. Each row stores its own hour count.
            foreach (int hours in new[] { 6, 12, 24, 72, 168 })
            {
                // Upgrade calls the setup at once, before it returns, so each lambda sees the
                // hours value of its own pass through the loop.
                hard.Add(Upgrade<TimeWrapUpgrade>("TimeWrap" + hours, u =>
                {
                    u.hoursOfTimeWrap = hours;
                    // Title and description are added as children of the upgrade row, next to the
                    // price label and buy button that Upgrade already made.
                    u.titleText = Translated("title", u.transform, "Time wrap {0} h");
                    u.descriptionText = Translated("description", u.transform, "Get {0} hours of income now");
                }));
            }
            // The empty setup leaves this row with only the price label and buy button made by
            // Upgrade.
            hard.Add(Upgrade<SoftResetRewardUpgrade>("SoftResetRewardUpgrade", u => { }));
            // Hard upgrades end up in this order: global income, golem income, the five time wraps
            // and the soft reset reward, eight rows in all.
            controller.hardUpgrades = hard.ToArray();
            controller.eliteUpgrades = new GenericUpgrade[]
            {
                Upgrade<GlobalEliteUpgrade>("GlobalEliteUpgrade", u => u.descriptionText = Translated("description", u.transform, "Raises all income by {0}%"))
            };
        }

        /// <summary>
        /// Creates a root node named name at (x, y) with a GeneratorHolder. Its building space sits
        /// at the slot origin and its intruder destination sits one unit below. It returns a config
        /// that links the generator id to that holder and to the visualization.
        /// </summary>
        static GeneratorVisualizationConfig Slot(string name, string generator, float x, GameObject uiPrefab, GeneratorVisualization visualization, float y = 0)
        {
            var slot = Node(name, null, x, y);
            var holder = slot.AddComponent<GeneratorHolder>();
            holder.buildingSpaceTransform = Node("buildingSpace", slot.transform);
            holder.intruderDestinationTransform = Node("intruderDestination", slot.transform, 0, -1).transform;
            holder.generatorUIControllerPrefab = uiPrefab;
            // generator is the config id, while name is only the scene object's name. For the
            // mountain the two differ ("Mountain" versus "TapGenerator").
            return new GeneratorVisualizationConfig { generatorName = generator, generatorPositionHolder = holder, visualizationObject = visualization };
        }

        /// <summary>
        /// Builds the building prefab that all nine slots share. It carries a workers controller
        /// that spawns two workers per building from a worker prefab with a NavMeshAgent and
        /// WorkerLogic.
        /// </summary>
        static GeneratorVisualization Building()
        {
            var building = Prefab("Building");
            var worker = Prefab("Worker");
            worker.AddComponent<NavMeshAgent>();
            var workers = building.AddComponent<GeneratorWorkersController>();
            workers.workerPrefab = worker.AddComponent<WorkerLogic>();
            workers.workersSpawnCount = 2;
            // The visualization component is added last, after the workers controller already sits
            // on the same prefab.
            return building.AddComponent<BuildingGeneratorVisualization>();
        }

        /// <summary>
        /// Builds the generator UI prefab. It has three sibling panels: production (level, progress
        /// slider with fill colour, income), available to purchase (level, price, repeat-press buy
        /// button) and not available (level, price).
        /// </summary>
        static GameObject GeneratorUI()
        {
            var ui = Prefab("GeneratorUI");
            var controller = ui.AddComponent<GeneratorUIController>();
            var production = Node("production", ui.transform);
            controller.productionModeContent = production;
            controller.productionModeLevelText = Label("level", production.transform);
            controller.productionModeSlider = Node("progress", production.transform).AddComponent<Slider>();
            var fill = controller.productionModeSlider.gameObject.AddComponent<SliderFillColor>();
            fill.fillImage = Node("fill", controller.productionModeSlider.transform).AddComponent<Image>();
            controller.productionModeIncomeText = Label("income", production.transform);
            var available = Node("available", ui.transform);
            controller.availableToPurchaseModeContent = available;
            controller.availableToPurchaseModeLevelText = Label("level", available.transform);
            controller.availableToPurchaseModePriceText = Label("price", available.transform);
            controller.buyButton = Node("buyButton", available.transform).AddComponent<SimpleRepeatButton>();
            var unavailable = Node("unavailable", ui.transform);
            controller.notAvailableToPurchaseModeContent = unavailable;
            controller.notAvailableToPurchaseModeLevelText = Label("level", unavailable.transform);
            controller.notAvailableToPurchaseModePriceText = Label("price", unavailable.transform);
            // The buy-out curve falls linearly from 0.5 at time 0 to 0.1 at time 1. Halfway, at
            // 0.5, it gives 0.3.
            controller.smoothBuyOut = AnimationCurve.Linear(0, 0.5f, 1, 0.1f);
            // The purchase panels start hidden: a bought building's first Update only shows its
            // production panel and hides the others when that panel was hidden.
            available.SetActive(false);
            unavailable.SetActive(false);
            // Only the production panel is still active when the prefab is returned.
            return ui;
        }

        /// <summary>
        /// Builds the golem prefab. Its agent stops half a unit short of its target, and its body
        /// Animator has a one-second "Die" state carrying the golem die behaviour.
        /// </summary>
        static IntruderLogic Golem()
        {
            var golem = Prefab("Golem");
            golem.AddComponent<NavMeshAgent>().stoppingDistance = 0.5f;
            var body = Node("body", golem.transform).AddComponent<Animator>();
            body.AddState("Die", 1f, new GolemDieStateMachineBehaviour());
            return golem.AddComponent<IntruderLogic>();
        }

        /// <summary>
        /// Every upgrade is a list row (see Row) with a price label and a plain buy button. Setup
        /// runs after both exist, so it can add more children under the row's transform.
        /// </summary>
        static T Upgrade<T>(string name, Action<T> setup) where T : GenericUpgrade
        {
            var upgrade = Row<T>(name);
            var row = upgrade.gameObject;
            upgrade.priceText = Label("price", row.transform);
            upgrade.buyButton = Node("buyButton", row.transform).AddComponent<Button>();
            setup(upgrade);
            return upgrade;
        }
        #endregion

        #region Achievements, shop and tutorial content
        /// <summary>
        /// Builds the achievement popup prefab and the achievement tiers. For every tier it also
        /// adds a matching GPGS setting, so the two lists grow together and keep the same order.
        /// </summary>
        static void Achievements(AchievementManager manager)
        {
            var popup = Prefab("AchievementPopup");
            var popupView = popup.AddComponent<AchievementPopup>();
            popupView.icon = Node("icon", popup.transform).AddComponent<Image>();
            // The popup's title starts with an empty default text.
            popupView.descriptionTranslation = Translated("title", popup.transform, "");
            popupView.animator = popup.AddComponent<Animator>();
            manager.achievementPopupPrefab = popupView;

            var settings = new List<AchievementManager.GPGSAchievementSetting>();
            // Adds one AchievementsList per type, with one tier per threshold. Rewards rise by
            // five per tier: 5, 10, 15.
            void Add(AchievementType type, string key, string title, string description, params double[] thresholds)
            {
                var tiers = new List<Achievement>();
                for (int i = 0; i < thresholds.Length; i++)
                {
                    tiers.Add(new Achievement { countToUnlock = thresholds[i], rewardAmount = 5 * (i + 1) });
                    // For key "achievement.taps" and tier 0, the common id is "achievement.taps.0"
                    // and the achievement id is "achievement_taps_0". Dots in the key become
                    // underscores.
                    settings.Add(new AchievementManager.GPGSAchievementSetting { commonId = key + "." + i, achievementId = key.Replace('.', '_') + "_" + i });
                }
                manager.configs.Add(new AchievementsList
                {
                    achievementType = type, list = tiers, modelSettingsKey = key,
                    titleTranslationDefaultText = title, descriptionTranslationDefaultText = description
                });
            }
            // Every type here gets three thresholds, so each adds three tiers and three GPGS
            // settings. The nine calls give 27 settings.
            Add(AchievementType.TapsAmount, "achievement.taps", "Tapper", "Tap the mountain {0} times", 10, 100, 1000);
            Add(AchievementType.SoftAmount, "achievement.soft", "Gold digger", "Gather {0} gold", 100, 10000, 1000000);
            Add(AchievementType.SoftPerSecondAmount, "achievement.persec", "Industry", "Earn {0} gold per second", 10, 100, 1000);
            Add(AchievementType.TimeInGame, "achievement.time", "Regular", "Play for {0} minutes", 5, 30, 120);
            // The top tier, 9, equals the number of buildings made in Generators.
            Add(AchievementType.BoughtAllGenerators, "achievement.buildings", "Builder", "Build {0} buildings", 1, 5, 9);
            Add(AchievementType.LevelGathered, "achievement.mine", "Deep mine", "Reach mine level {0}", 1, 5, 10);
            Add(AchievementType.BoughtXGenerators, "achievement.levels", "Contractor", "Buy {0} building levels", 10, 50, 100);
            Add(AchievementType.UpgradesAmount, "achievement.upgrades", "Engineer", "Buy {0} upgrades", 1, 10, 50);
            Add(AchievementType.KilledMobs, "achievement.golems", "Golem hunter", "Defeat {0} golems", 10, 50, 100);
            // The settings array is assigned only after all nine Add calls have run.
            manager.gpgsAchievementsSettings = settings.ToArray();
        }

        /// <summary>
        /// Three normal packs and two promo packs. The promo ones are told apart only by
        /// isPromoProduct.
        /// </summary>
        static IAPStoreManager.IAPProductConfig[] Products()
        {
            return new[]
            {
                new IAPStoreManager.IAPProductConfig { productId = "normal.pack1", value = 100 },
                new IAPStoreManager.IAPProductConfig { productId = "normal.pack2", value = 550 },
                new IAPStoreManager.IAPProductConfig { productId = "normal.pack3", value = 1200 },
                new IAPStoreManager.IAPProductConfig { productId = "promo.pack1", value = 200, isPromoProduct = true },
                new IAPStoreManager.IAPProductConfig { productId = "promo.pack2", value = 1100, isPromoProduct = true }
            };
        }

        /// <summary>
        /// Gives the tutorial its dark mask under the canvas, with its Image disabled, a 70% black
        /// dim colour, an 800 × 300 info panel prefab with a button and empty text, and an arrow
        /// prefab.
        /// </summary>
        static void Tutorial(ClickerTutorial tutorial, Transform canvas)
        {
            var mask = Node("TutorialMask", canvas);
            mask.AddComponent<Image>().enabled = false;
            tutorial.mask = mask;
            tutorial.darkColor = new Color(0, 0, 0, 0.7f);
            var panel = Prefab("InfoPanel");
            // The panel's size is set on the RectTransform added here.
            panel.AddComponent<RectTransform>().sizeDelta = new Vector2(800, 300);
            Node("button", panel.transform).AddComponent<Button>();
            Translated("text", panel.transform, "");
            tutorial.infoPanelPrefab = panel;
            tutorial.arrowPrefab = Prefab("Arrow");
        }
        #endregion

        #region States and connectors
        /// <summary>
        /// Every state component sits on one root "States" object. Each one gets its own connector:
        /// an inactive screen under the canvas, made by Connector and filled with the fields that
        /// connector type exposes.
        /// </summary>
        static void States(Transform canvas)
        {
            var states = Node("States", null);

            var loading = Connector<LoadingStateConnector>("LoadingScreen", canvas);
            loading.logoImage = Node("logo", loading.transform).AddComponent<Image>();
            loading.loadingFillImage = Node("loadingFill", loading.transform).AddComponent<Image>();
            loading.loadingText = Label("loadingText", loading.transform);
            // The loading screen's logo, fill image and text are children of its connector.
            states.AddComponent<LoadingState>().connector = loading;

            // The gameplay connector is built in Gameplay because it has many more fields than the
            // other screens.
            states.AddComponent<GameplayState>().connector = Gameplay(canvas);

            var pause = Connector<PauseStateConnector>("PauseScreen", canvas);
            pause.returnButton = Button("returnButton", pause.transform, "Return");
            pause.moreGamesButton = Button("moreGamesButton", pause.transform, "More games");
            states.AddComponent<PauseState>().connector = pause;

            var shop = Connector<IAPShopStateConnector>("ShopScreen", canvas);
            shop.returnButton = Button("returnButton", shop.transform, "Return");
            shop.iapElementsContent = Node("products", shop.transform).transform;
            // The product row prefab is not placed in the scene. The shop gets the prefab and the
            // content transform "products" separately.
            var row = Prefab("Product");
            var element = row.AddComponent<IAPElement>();
            element.productIcon = Node("icon", row.transform).AddComponent<Image>();
            element.valueText = Label("rubies", row.transform);
            var buy = Node("buyButton", row.transform);
            buy.AddComponent<Button>();
            // The buy node carries both a Button and the CustomIAPButton. Its price and message
            // labels are children of that same node.
            element.purchaseButton = buy.AddComponent<CustomIAPButton>();
            element.purchaseButton.priceText = Label("price", buy.transform);
            element.purchaseButton.messageText = Label("message", buy.transform);
            shop.iapElement = row;
            states.AddComponent<IAPShopState>().connector = shop;

            var offline = Connector<OfflineCoinsStateConnector>("OfflineCoinsScreen", canvas);
            offline.offlineCoinsTranslation = Translated("awayText", offline.transform, "You were away for {0} h {1} m {2} s");
            offline.offlineCoinsAmountText = Label("coins", offline.transform);
            offline.returnButton = Button("returnButton", offline.transform, "Collect");
            offline.doubleButton = Button("doubleButton", offline.transform, "Double");
            offline.doubleCoinsTimerButton = Node("doubleCoinsTimer", offline.transform);
            // The timer label is a child of the double-coins timer node, not of the screen.
            offline.doubleCoinsTimerText = Label("doubleTimer", offline.doubleCoinsTimerButton.transform);
            states.AddComponent<OfflineCoinsState>().connector = offline;

            var reset = Connector<SoftResetConfirmationStateConnector>("SoftResetScreen", canvas);
            // The reset animation is a separate prefab. Only its Animator is kept on the
            // connector.
            var animation = Prefab("SoftResetAnimation");
            reset.softResetAnimation = animation.AddComponent<Animator>();
            reset.okButton = Button("okButton", reset.transform, "OK");
            reset.notYetButton = Button("notYetButton", reset.transform, "Not yet");
            reset.activateButton = Button("activateButton", reset.transform, "Activate");
            reset.eliteAmountText = Label("eliteAmount", reset.transform);
            // Each description is a holder node with a fixed English label inside. The connector
            // keeps the holder, not the label.
            reset.foundDescription = Described("foundDescription", reset.transform, "Your miners found mana stones:");
            reset.notFoundDescription = Described("notFoundDescription", reset.transform, "No mana stones found yet.");
            reset.activateDescription = Described("activateDescription", reset.transform, "Activate them: you start over with their power.");
            reset.foundLittleDescription = Described("foundLittleDescription", reset.transform, "That is too few to double what you hold.");
            reset.foundLessThan100Description = Described("foundLessThan100Description", reset.transform, "Gather at least 100 before the first ritual.");
            reset.requirementDescription = Described("requirementDescription", reset.transform, "Dig more gold to find mana stones.");
            states.AddComponent<SoftResetConfirmationState>().connector = reset;

            var boost = Connector<WatchAdForBoostPopUpStateConnector>("BoostPopup", canvas);
            boost.returnButton = Button("returnButton", boost.transform, "Return");
            boost.boostButton = Button("boostButton", boost.transform, "Boost");
            boost.waitingOverlayGameObject = Node("waitingOverlay", boost.transform);
            // The waiting overlay starts hidden.
            boost.waitingOverlayGameObject.SetActive(false);
            states.AddComponent<WatchAdForBoostPopUpState>().connector = boost;

            // The rate-us state uses the generic popup connector. Its title, message and both
            // button captions are TranslateText components, not the TMPro labels used elsewhere.
            var popup = Connector<GenericPopupStateConnector>("RateUsPopup", canvas);
            popup.title = Node("title", popup.transform).AddComponent<TranslateText>();
            popup.message = Node("message", popup.transform).AddComponent<TranslateText>();
            popup.rightButton = Node("rightButton", popup.transform).AddComponent<Button>();
            popup.rightButtonText = Node("text", popup.rightButton.transform).AddComponent<TranslateText>();
            popup.leftButton = Node("leftButton", popup.transform).AddComponent<Button>();
            popup.leftButtonText = Node("text", popup.leftButton.transform).AddComponent<TranslateText>();
            states.AddComponent<RateUsState>().connector = popup;

            var level = Connector<LoadLevelStateConnector>("LoadLevelScreen", canvas);
            level.progressBar = Node("progress", level.transform).AddComponent<Image>();
            // This screen's subtitle is a legacy UI Text, unlike the TMPro labels used by the
            // other screens.
            level.subtitle = Node("subtitle", level.transform).AddComponent<Text>();
            states.AddComponent<LoadLevelState>().connector = level;
        }

        /// <summary>
        /// Builds the gameplay HUD: currency labels, buttons, four toggles with alert icons, and
        /// three slide-in panels (upgrades, achievements, elite upgrades). It also sets the row
        /// prefabs the lists are filled from.
        /// </summary>
        static GameplayStateConnector Gameplay(Transform canvas)
        {
            var c = Connector<GameplayStateConnector>("GameplayScreen", canvas);
            var t = c.transform;
            c.softMonitor = Label("softCoins", t);
            c.hardMonitor = Label("rubies", t);
            c.eliteMonitor = Label("manaStones", t);
            c.softPerSecMonitor = Label("perSecond", t);
            c.mineShaftMonitor = Label("mineLevel", t);
            c.pauseButton = Button("pauseButton", t, "Pause");
            c.achievementsButton = Button("achievementsButton", t, "Achievements");
            c.addMoreCoinsButton = Button("addMoreCoinsButton", t, "+");
            c.softResetActivationButton = Button("softResetActivationButton", t, "Ritual");
            c.specialOfferButton = Button("specialOfferButton", t, "Special offer");
            // The special offer timer label is a child of its button.
            c.specialOfferTimerText = Label("specialOfferTimer", c.specialOfferButton.transform);
            c.upgradesToggle = Toggle("upgradesToggle", t);
            c.buildingModeToggle = Toggle("buildingModeToggle", t);
            c.eliteUpgradesToggle = Toggle("eliteUpgradesToggle", t);
            c.boostToggle = Toggle("boostToggle", t);
            c.boostTimeLeftSlider = Node("boostTimeLeft", t).AddComponent<Slider>();
            c.boostTimeLeftText = Label("boostTimeLeftText", t);
            // Each alert icon is a hidden child of the button or toggle it marks (see Alert).
            c.achievementAlertIcon = Alert("achievementAlertIcon", c.achievementsButton.transform);
            c.upgradesAlertIcon = Alert("upgradesAlertIcon", c.upgradesToggle.transform);
            c.buildingModeAlertIcon = Alert("buildingModeAlertIcon", c.buildingModeToggle.transform);
            c.eliteUpgradesAlertIcon = Alert("eliteUpgradesAlertIcon", c.eliteUpgradesToggle.transform);
            c.boostAlertIcon = Alert("boostAlertIcon", c.boostToggle.transform);

            // Panel gives the list an Animator with Show and Hide states and records it in Panels,
            // so IsHiddenPanel can answer for it.
            var upgrades = Panel("upgradesList", t);
            c.upgradesList = upgrades.GetComponent<Animator>();
            c.hideUpgradesListButton = Button("hideUpgradesListButton", upgrades.transform, "Close");
            c.softUpgradesToggle = Toggle("softUpgradesToggle", upgrades.transform);
            c.hardUpgradesToggle = Toggle("hardUpgradesToggle", upgrades.transform);
            // The soft and hard tabs: one group, the soft one on, as the lists start.
            var tabs = upgrades.AddComponent<ToggleGroup>();
            c.softUpgradesToggle.group = tabs;
            c.hardUpgradesToggle.group = tabs;
            c.softUpgradesToggle.isOn = true;
            c.softUpgradesList = Node("softUpgradesList", upgrades.transform);
            c.softUpgradesContent = Node("content", c.softUpgradesList.transform).transform;
            c.hardUpgradesList = Node("hardUpgradesList", upgrades.transform);
            c.hardUpgradesContent = Node("content", c.hardUpgradesList.transform).transform;
            // The hard list starts inactive, which matches the soft tab being the one switched on.
            c.hardUpgradesList.SetActive(false);
            // The soft upgrade row prefab is created here as well. The same prefab fills both the
            // soft and the hard lists' content.
            c.softUpgradeElement = UpgradeRow<UpgradeElement>("SoftUpgrade");

            var achievements = Panel("achievementsList", t);
            c.achievementsList = achievements.GetComponent<Animator>();
            c.hideAchievementsListButton = Button("hideAchievementsListButton", achievements.transform, "Close");
            c.achievementsContent = Node("content", achievements.transform).transform;
            c.achievementElement = AchievementRow();

            var elite = Panel("eliteUpgradesList", t);
            c.eliteUpgradesList = elite.GetComponent<Animator>();
            c.hideEliteUpgradesListButton = Button("hideEliteUpgradesListButton", elite.transform, "Close");
            // The elite panel carries its own translated description, plus a label for the stones
            // that a reset would give.
            c.eliteUpgradesDescription = Translated("eliteDescription", elite.transform, "Each mine level adds {0}% income");
            c.eliteAfterResetText = Label("eliteAfterReset", elite.transform);
            c.eliteUpgradesContent = Node("content", elite.transform).transform;
            // Elite rows use EliteUpgradeElement, while soft rows use UpgradeElement. Both are
            // built by UpgradeRow.
            c.eliteUpgradeElement = UpgradeRow<EliteUpgradeElement>("EliteUpgrade");
            return c;
        }

        /// <summary>
        /// Builds a list row for any generator upgrade element: translated name and description
        /// with empty defaults, level and price labels, and a buy button. It returns the row
        /// object, not the element.
        /// </summary>
        static GameObject UpgradeRow<T>(string name) where T : GeneratorUpgradeElement
        {
            var element = Row<T>(name);
            var row = element.gameObject;
            element.nameText = Translated("name", row.transform, "");
            element.descriptionText = Translated("description", row.transform, "");
            element.levelText = Label("level", row.transform);
            element.priceText = Label("price", row.transform);
            element.buyButton = Node("buyButton", row.transform).AddComponent<Button>();
            return row;
        }

        /// <summary>
        /// Builds the achievement row prefab: translated title and description, reward and progress
        /// labels, icon, progress slider, claim button and five stars.
        /// </summary>
        static GameObject AchievementRow()
        {
            var element = Row<AchievementElement>("Achievement");
            var row = element.gameObject;
            element.titleTranslation = Translated("title", row.transform, "");
            element.descriptionTranslation = Translated("description", row.transform, "");
            element.rewardText = Label("reward", row.transform);
            element.progressText = Label("progress", row.transform);
            element.achievementIcon = Node("icon", row.transform).AddComponent<Image>();
            element.progressSlider = Node("progressSlider", row.transform).AddComponent<Slider>();
            element.claimButton = Button("claimButton", row.transform, "Claim");
            var stars = new List<Image>();
            for (int i = 0; i < 5; i++)
            {
                // Each star sits inside its own holder: starHolder1/star1 through
                // starHolder5/star5. Each starts hidden with a "*" label.
                var star = Node("star" + (i + 1), Node("starHolder" + (i + 1), row.transform).transform);
                Label("mark", star.transform).text = "*";
                star.SetActive(false);
                stars.Add(star.AddComponent<Image>());
            }
            // starsImages is filled in order, star1 first, so index i belongs to star i + 1.
            element.starsImages = stars.ToArray();
            return row;
        }

        /// <summary>
        /// Developer buttons live under one layout node below the canvas. The first four buttons
        /// add a resource or a mine level and repeat while held. The rest are single-press buttons
        /// with captions.
        /// </summary>
        static void DevMode(Transform canvas)
        {
            var dev = Node("DevMode", canvas).AddComponent<DevModeController>();
            var layout = Node("developerButtons", dev.transform);
            dev.buttonsLayout = layout;
            dev.addSoftButton = Node("addSoftButton", layout.transform).AddComponent<SimpleRepeatButton>();
            dev.addHardButton = Node("addRubiesButton", layout.transform).AddComponent<SimpleRepeatButton>();
            dev.addEliteButton = Node("addManaStonesButton", layout.transform).AddComponent<SimpleRepeatButton>();
            dev.addMineShaftLevelButton = Node("addMineLevelButton", layout.transform).AddComponent<SimpleRepeatButton>();
            dev.timeWraph6hButton = Button("timeWrap6hButton", layout.transform, "Time wrap 6 h");
            dev.resetAllProgressButton = Button("resetAllProgressButton", layout.transform, "Reset all progress");
            dev.autoTapButton = Button("autoTapButton", layout.transform, "Auto Tap OFF");
        }
        #endregion

        #region Building blocks
        static T Manager<T>(string name) where T : Component
        {
            // Managers always go to the scene root, never under the canvas.
            return Node(name, null).AddComponent<T>();
        }

        /// <summary>
        /// Creates an empty object. With a parent, it is attached keeping its local values, and the
        /// position (x, y, 0) is then set relative to that parent. Without a parent, it stays at
        /// the root and x, y become its world position.
        /// </summary>
        public static GameObject Node(string name, Transform parent, float x = 0, float y = 0)
        {
            var go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        static GameObject Prefab(string name)
        {
            return EngineHost.CreatePrefab(name);
        }

        // A list row: the lists shade each one through its colour controller.
        static T Row<T>(string name) where T : Component
        {
            var row = Prefab(name);
            row.AddComponent<Image>();
            row.AddComponent<ClickerColorController>();
            // Image and the colour controller are added before T, so both are already on the row
            // when T is attached.
            return row.AddComponent<T>();
        }

        static T Connector<T>(string name, Transform canvas) where T : Component
        {
            var go = Node(name, canvas);
            // The object is deactivated before the connector component is added, so every screen
            // starts hidden.
            go.SetActive(false);
            return go.AddComponent<T>();
        }

        static TMP_Text Label(string name, Transform parent)
        {
            // Every plain label is a TextMeshProUGUI on its own child node, returned as TMP_Text.
            return Node(name, parent).AddComponent<TextMeshProUGUI>();
        }

        static TranslateTextTMPro Translated(string name, Transform parent, string defaultText)
        {
            var translated = Node(name, parent).AddComponent<TranslateTextTMPro>();
            // The default text is what the translated label holds until a translation replaces it.
            // An empty string is passed where the element sets its own text.
            translated.defaultText = defaultText;
            return translated;
        }

        static GameObject Described(string name, Transform parent, string text)
        {
            var go = Node(name, parent);
            // Returns the holder, not the label inside it, so that the holder can be shown and
            // hidden as a whole.
            Label("text", go.transform).text = text;
            return go;
        }

        static Button Button(string name, Transform parent, string caption)
        {
            var button = Node(name, parent).AddComponent<Button>();
            // Each button's caption is a label child named "caption".
            Label("caption", button.transform).text = caption;
            return button;
        }

        static Toggle Toggle(string name, Transform parent)
        {
            return Node(name, parent).AddComponent<Toggle>();
        }

        static GameObject Alert(string name, Transform parent)
        {
            var alert = Node(name, parent);
            alert.AddComponent<Image>();
            // Alerts start hidden.
            Label("mark", alert.transform).text = "!";
            alert.SetActive(false);
            return alert;
        }

        // A list that slides in and out: its Animator's Show/Hide state tells the host whether it is on screen.
        static GameObject Panel(string name, Transform parent)
        {
            var panel = Node(name, parent);
            var animator = panel.AddComponent<Animator>();
            // Both states last forever, so a panel stays in Show or Hide until switched.
            animator.AddState("Show", float.PositiveInfinity);
            animator.AddState("Hide", float.PositiveInfinity);
            Panels.Add(panel);
            return panel;
        }

        public static bool IsHiddenPanel(GameObject go)
        {
            // Returns false for any object not made by Panel since the last Build. For a panel, it
            // is true whenever the current layer-0 state is anything other than "Show".
            return Panels.Contains(go) && !go.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Show");
        }

        // Private [SerializeField] fields are set as the inspector would.
        static void SetField(object target, string field, object value)
        {
            // GetField returns null when no matching field exists, and the call then throws.
            // Private fields declared on a base class are not found on the runtime type.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }
        #endregion
    }
}
