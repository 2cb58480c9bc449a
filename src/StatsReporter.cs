/*
 * Reports batch stats through GameController once in Init, then again whenever the interval from
 * the stats module passes; Update stays idle until Init runs.
 */
using Common.Managers;
using Gameplay;
using Gameplay.Upgrades;
using UnityEngine;


public class StatsReporter : MonoBehaviour
{
    public void Init()
    {
        _checkingFrequencyInSecs = Manager.Get<ModelManager>().statsModule.GetStatsReportTimer();
        GameController.get.ReportBatchStats();
        _lastCheckTime = Time.realtimeSinceStartup;
        _initialized = true;
    }

    private void Update()
    {
        if (!_initialized)
        {
            return;
        }

        // Real time ignores timeScale; with a 60 s interval and the last check at 10 s, the next
        // report comes after 70 s.
        if (Time.realtimeSinceStartup > _lastCheckTime + _checkingFrequencyInSecs)
        {
            _lastCheckTime = Time.realtimeSinceStartup;
            GameController.get.ReportBatchStats();
        }

    }


    #region Private fields

    private float _lastCheckTime;
    private bool _initialized;
    private float _checkingFrequencyInSecs = 60;
    #endregion
}
