/*
 * Turns clicks or taps on this object into generator input and pays soft currency for each
 * completed cycle. Update raycasts from the main camera on each press and calls Tapped when the
 * hit transform is this one. Tapped fires the generator's input event and InputAction spends hp.
 * Reaching zero fires output, which pays income plus the tap boost and resets hp to 1.
 * ToggleAutoTap drives Tapped on a timer instead.
 */
using Common.Managers;
using UnityEngine;

namespace Gameplay.Upgrades.GeneratorVisualization
{
    // Use this for tap type production - when you tap to ground, then it's decreasing it's HP and
    // when HP <= 0 it's produce sands and gets back it's HP but first time it's doesn't have any HP
    // so you have to've tap once before 
    public class TapGeneratorVisualization : GeneratorVisualization
    {
        public int hp;
        
        private Generator.Generator _generator;

        private bool _autoTappingEnabled;

        private CurrencyManager _currencyManager;

        private bool IsDead => hp <= 0;

        private RaycastHit _hit;

        private Ray _ray;
        
        private Camera _mainCamera;

        private void Awake()
        {
            _mainCamera = Camera.main;
        }

        private void Update()
        {
            if (!Input.GetMouseButtonDown(0))
                return;
            
            _ray = _mainCamera.ScreenPointToRay(Input.mousePosition);

            // Only colliders within 100 units of the camera count, and the first hit must resolve
            // to this object's own transform.
            if (!Physics.Raycast(_ray, out _hit, 100))
                return;

            if (_hit.transform != transform)
                return;

            Tapped();
        }

        public override void Init(string id, string outputName)
        {
            base.Init(id, outputName);
            _generator = GameController.get.generatorReferences[id].generator;
            _generator.InitGenerator(InputAction, OutputAction);
            _currencyManager = Manager.Get<CurrencyManager>();

            // With hp at 1, every single tap of input 1 drops it to 0 and completes a cycle.
            hp = 1;
        }

        public override void InputAction(int input = 1)
        {
            hp -= input;

            if (IsDead)
                _generator.TriggerEvent(Generator.Generator.Action.OUTPUT);
        }

        public override void OutputAction(int output = 1)
        {
            var allProduction = _generator.config.GetIncomeAmount() + _currencyManager.tapIncomeProductionBoost;
            ValueIndicatorPool.get.ShowIndicator(allProduction.ToFormattedString("F2"));
            _currencyManager.AddSoft(allProduction);
            hp = 1;
        }

        public override void OnMouseDown() {}

        private void Tapped()
        {
            GameController.get.tapsGeneratorCount++;
            _generator.TriggerEvent(Generator.Generator.Action.INPUT, 1);
            Manager.Get<AchievementManager>().RegisterEvent(AchievementType.TapsAmount);
        }

        public override void Block() {}
        public override void Unblock() {}

        public void ToggleAutoTap()
        {
            _autoTappingEnabled = !_autoTappingEnabled;
            
            // The first auto tap comes after 1 second, then one every 0.1 seconds. Each goes
            // through Tapped, so tap counts and achievements still register.
            if (_autoTappingEnabled)
                InvokeRepeating("Tapped", 1, 0.1f);
            else
                CancelInvoke("Tapped");
        }
    }
}
