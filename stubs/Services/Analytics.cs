// Stands in for the analytics service: events are recorded as "Name(arg, ...)" and logged instead of sent.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Common.Managers
{
    public class StatsManager : Manager
    {
        public enum AdReason
        {
            XCRAFT_PAUSE
        }

        public readonly List<string> events = new List<string>();

        public override void Init()
        {
        }

        public void ClickerSoftUpgradeBought(string id) { Record("ClickerSoftUpgradeBought", id); }
        public void ClickerEliteUpgradeBought(string id) { Record("ClickerEliteUpgradeBought", id); }
        public void ClickerHardItemBought(string id) { Record("ClickerHardItemBought", id); }
        public void IAPShopOpened() { Record("IAPShopOpened"); }
        public void SeeOtherGamesClicked() { Record("SeeOtherGamesClicked"); }
        public void AdShownWithReason(AdReason reason) { Record("AdShownWithReason", reason); }
        public void RewardedAdShown() { Record("RewardedAdShown"); }

        public void ClickerPlayerBatch(int level0, int level1, int level2, int level3, int level4, int level5, int level6,
            int level7, int level8, double soft, double hard, double elite, int softResets, int generatorTaps, int npcTaps,
            double softPerSec)
        {
            Record("ClickerPlayerBatch", level0, level1, level2, level3, level4, level5, level6, level7, level8, soft, hard,
                elite, softResets, generatorTaps, npcTaps, softPerSec);
        }

        private void Record(string name, params object[] args)
        {
            events.Add(name + "(" + string.Join(", ", args.Select(a => string.Format(CultureInfo.InvariantCulture, "{0}", a))) + ")");
            UnityEngine.Debug.Log("Stats: " + events[events.Count - 1]);
        }
    }
}
