/*
 * Tracks play time and a set of countdown timers and keeps both in PlayerPrefs across sessions.
 * Init restores the saved play-time totals and calls Load, which rebuilds one Timer per TimerType
 * from its stored end time and sets elapsedSeconds to the gap since the last saved quit timestamp.
 * Update writes the totals back every five seconds and reports play minutes to AchievementManager.
 * Pausing or quitting calls Save, and resuming calls Load again and recomputes elapsedSeconds.
 */
using System;
using Common.Utils;
using UnityEngine;

namespace Common.Managers
{
	public class TimeManager : Manager
	{
		private const float CheckingFrequencyInSecs = 5.0f;
		private const string PREF_KEY = "time.controller.";

		public enum TimerType
		{
			PRODUCTION_BOOST,
			OFFLINE_DOUBLE_COINS,
			QUIT_TIME,
			IAP_PROMO,
		}

		/// <summary>
		/// Stores its end time as text under "&lt;key&gt;.end.time". If nothing is stored, the end
		/// time defaults to now, so a new timer starts out not running.
		/// </summary>
		private class Timer
		{
			private readonly string _prefKey;
			private DateTime _endTime;

			public Timer(string timerKey)
			{
				_prefKey = "{0}.end.time".Formatted(timerKey);
				_endTime = PlayerPrefs.GetString(_prefKey, DateTime.Now.ToString()).ToDateTime(DateTime.Now);
			}

			/// <summary>
			/// A timer whose end equals the current moment counts as stopped.
			/// </summary>
			public bool running { get { return GetTimeLeft().TotalSeconds > 0; } }

			public TimeSpan GetTimeLeft()
			{
				return _endTime - DateTime.Now;
			}

			public void SetEndTime(float hours = 2f)
			{
				PlayerPrefs.SetString(_prefKey, DateTime.Now.AddHours(hours).ToString());
				// Reads the value back from the stored string, so the in-memory end time matches
				// what a later load will parse.
				_endTime = PlayerPrefs.GetString(_prefKey, DateTime.Now.ToString()).ToDateTime(DateTime.Now);
			}

			public void SetEndTime(DateTime customTime)
			{
				PlayerPrefs.SetString(_prefKey, customTime.ToString());
				_endTime = customTime;
			}
		}

		private float _gameplayTime;
		private float _timeSinceFirstStartup;
		private float _lastCheckTime;
		private int _lastTimeStamp;
		private int _currentTimeStamp;
		public int elapsedSeconds;

		private readonly System.Collections.Generic.Dictionary<TimerType, Timer> _timers = new System.Collections.Generic.Dictionary<TimerType, Timer>();

		public TimeManager()
		{
		}

		public override void Init ()
		{
			_timeSinceFirstStartup = PlayerPrefs.GetInt("timeSinceStartup", 0);
			_gameplayTime = PlayerPrefs.GetInt("scaledTimeStartup", 0);
			_lastCheckTime = 0f;
			Load ();
			elapsedSeconds = Mathf.FloorToInt (_currentTimeStamp - _lastTimeStamp);
		}

		private void Update()
		{
			// Every few seconds, store the timers in the playerprefs
			if (Time.realtimeSinceStartup > _lastCheckTime + CheckingFrequencyInSecs)
			{
				// On the first check _lastCheckTime is 0, so delta covers all real time since
				// startup, for example 5.2 at 5.2 seconds.
				var delta = Time.realtimeSinceStartup - _lastCheckTime;
				_lastCheckTime = Time.realtimeSinceStartup;
				_timeSinceFirstStartup += delta;

				// The int casts drop fractions, so 12.9 seconds is saved as 12.
				PlayerPrefs.SetInt("timeSinceStartup", (int)_timeSinceFirstStartup);
				PlayerPrefs.SetInt("scaledTimeStartup", (int)_gameplayTime);

                // Converts seconds to minutes, so 150 seconds reports 2.5.
                Manager.Get<AchievementManager>().SetEvent(AchievementType.TimeInGame, _gameplayTime / 60);
            }

			// Time.deltaTime is scaled by the time scale, so _gameplayTime follows game time
			// rather than real time.
			_gameplayTime += Time.deltaTime;
		}

        public bool IsTimerRunning(TimerType type)
        {
            // The indexer throws if Load has not yet filled _timers.
            return _timers [type].running;
        }

        public TimeSpan GetTimeLeftFor(TimerType type)
        {
            return _timers [type].GetTimeLeft();
        }

        public void SetEndTime(TimerType type, float hours = 2f)
        {
            _timers[type].SetEndTime(hours);
        }

        private void Save()
		{
            PlayerPrefs.SetInt(PREF_KEY + "quittimestamp", Misc.GetTimeStamp());

            if(_timers.ContainsKey(TimerType.QUIT_TIME))
            {
                _timers[TimerType.QUIT_TIME].SetEndTime(DateTime.Now);
            }
		}

		private void Load()
		{ 
			// computer current time stamp in seconds.
            _lastTimeStamp = PlayerPrefs.GetInt(PREF_KEY + "quittimestamp", Misc.GetTimeStamp());
            _currentTimeStamp = Misc.GetTimeStamp();

            // Clearing first keeps Add from throwing on a duplicate key when Load runs again on
            // resume.
            _timers.Clear();
            foreach(var type in Enum.GetValues(typeof(TimerType)))
            {
                _timers.Add((TimerType)type, new Timer(type.ToString()));
            }
		}

		void OnApplicationPause(bool paused)
		{
			if(paused)
			{
				Save();
			}
			else
			{
				Load ();

				// For example, a saved stamp of 1000 and a resume at 1300 give 300.
				elapsedSeconds = Mathf.FloorToInt (_currentTimeStamp - _lastTimeStamp);
			}
		}

		void OnApplicationQuit()
		{
			Save();
		}
	}
}
