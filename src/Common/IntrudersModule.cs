/*
 * Supplies default tuning values for intruders: rewards for killing one, spawn timers for the
 * online, offline and first-start cases, and group size, each under a fixed key.
 * FillModelDescription registers the defaults, and the getters read the same keys from the
 * inherited settings. OnModelDownloaded initialises the intruders controller reached through
 * GameController.get, so that controller's setup is tied to the model download rather than done in
 * this class.
 */
using Gameplay.Upgrades;

using UnityEngine;
using UnityEngine.UI;

namespace Common
{
    namespace Managers
    {
        public class IntrudersModule : ModelModule
        {
            #region KeysGeneratingMethods
            private string keyKillingIntruderGlobalProductionTime() { return "killing.intruder.global.production.time"; }
            private string keyKillingIntruderMineShaftBoost() { return "killing.intruder.mine.shaft.boost"; }
            private string keyKillingIntruderHardDropChance() { return "killing.intruder.hard.drop.chance"; }
            private string keyKillingIntruderHardDropAmount() { return "killing.intruder.hard.drop.amount"; }
            private string keyIntruderOnlineSpawnTimer() { return "intruder.online.spawn.timer"; }
            private string keyIntruderOfflineSpawnTimer() { return "intruder.offline.spawn.timer"; }
            private string keyIntruderFirstStartSpawnTimer() { return "intruder.first.start.spawn.timer"; }
            private string keyIntruderGroupSize() { return "intruder.group.size"; }
            #endregion

            public override void FillModelDescription(Common.Model.ModelDescription descriptions)
            {
                // The first three defaults are float literals read with GetFloat. The remaining
                // five are integer literals read with GetInt, so each getter's type matches the
                // literal registered here.
                descriptions.AddDescription(keyKillingIntruderGlobalProductionTime(), 60f);
                descriptions.AddDescription(keyKillingIntruderMineShaftBoost(), 5f);
                descriptions.AddDescription(keyKillingIntruderHardDropChance(), 0.01f);
                descriptions.AddDescription(keyKillingIntruderHardDropAmount(), 5);
                descriptions.AddDescription(keyIntruderOnlineSpawnTimer(), 60);
                descriptions.AddDescription(keyIntruderOfflineSpawnTimer(), 3600);
                descriptions.AddDescription(keyIntruderFirstStartSpawnTimer(), 10);
                descriptions.AddDescription(keyIntruderGroupSize(), 5);
            }

            public override void OnModelDownloaded()
            {
                // Calls Initialize on the intruders controller held by GameController.get; this
                // class keeps no reference to it.
                GameController.get.intrudersController.Initialize();
            }

            public float GetKillingIntruderGlobalProductionTime() { return settings.GetFloat(keyKillingIntruderGlobalProductionTime()); }
            public float GetKillingIntruderMineShaftBoost() { return settings.GetFloat(keyKillingIntruderMineShaftBoost()); }
            /// <summary>
            /// Drop chance is read as a float and drop amount as an int, matching their defaults of
            /// 0.01f and 5.
            /// </summary>
            public float GetKillingIntruderHardDropChance() { return settings.GetFloat(keyKillingIntruderHardDropChance()); }
            public int GetKillingIntruderHardDropAmount() { return settings.GetInt(keyKillingIntruderHardDropAmount()); }
            /// <summary>
            /// The three spawn timers use separate keys, so online, offline and first-start timing
            /// can differ. Their defaults are 60, 3600 and 10.
            /// </summary>
            public int GetIntruderOnlineSpawnTimer() { return settings.GetInt(keyIntruderOnlineSpawnTimer()); }
            public int GetIntruderOfflineSpawnTimer() { return settings.GetInt(keyIntruderOfflineSpawnTimer()); }
            public int GetIntruderFirstStartSpawnTimer() { return settings.GetInt(keyIntruderFirstStartSpawnTimer()); }
            public int GetIntruderGroupSize() { return settings.GetInt(keyIntruderGroupSize()); }
        }
    }
}
