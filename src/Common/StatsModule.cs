/*
 * Registers a single report timer default of 60 under a fixed key and reads it back as an int.
 * When the model is downloaded, it initialises the StatsReporter component on the game controller.
 */
using Common.Model;

using Gameplay.Upgrades;

using UnityEngine;

namespace Common
{
    namespace Managers
    {
        public class StatsModule : ModelModule
        {
            #region KeysGeneratingMethods

            private string keyStatsReportTimer()                                        { return "stats.report.timer"; }

            #endregion

            public override void FillModelDescription(Common.Model.ModelDescription descriptions)
            {
                descriptions.AddDescription(keyStatsReportTimer(),  60);
            }

            public override void OnModelDownloaded()
            {
                // Looks up StatsReporter on the game controller's GameObject each time this runs.
                GameController.get.GetComponent<StatsReporter>().Init();
            }

            public int GetStatsReportTimer()                                            { return settings.GetInt(keyStatsReportTimer()); }
        }
    }
}
