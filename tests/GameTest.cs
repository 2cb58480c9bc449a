using System;
using System.IO;
using Common.Managers;
using Example;
using TMPro;
using UnityEngine;
using Xunit;

// The engine stand-in and the game keep static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the game as the example does (boot scene, MainScene builder, frame loop) with its
    /// own PlayerPrefs file.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string prefsPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid() + ".prefs");
        protected Options options;

        protected void Start(bool tutorial = false, bool developer = false)
        {
            options = new Options { prefsPath = prefsPath, tutorial = tutorial, developer = developer };
            Game.Start(options);
            Game.Run(0.5f);
        }

        /// <summary>Quits (saving as the game does) and starts again on the same PlayerPrefs.</summary>
        protected void Restart()
        {
            EngineHost.Quit();
            Game.Start(options);
            Game.Run(0.5f);
        }

        // Quits, then moves the quit moment back as if the player had been away that long.
        protected void ComeBackAfter(int seconds)
        {
            EngineHost.Quit();
            PlayerPrefs.SetInt("time.controller.quittimestamp", PlayerPrefs.GetInt("time.controller.quittimestamp") - seconds);
            PlayerPrefs.SetString("QUIT_TIME.end.time", DateTime.Now.AddSeconds(-seconds).ToString());
            PlayerPrefs.Save();
            Game.Start(options);
            Game.Run(2.5f);
        }

        protected static GameObject Find(string path)
        {
            var found = Game.Find(path);
            Assert.True(found != null, "no active object " + path);
            return found;
        }

        protected static string Text(string path)
        {
            return Find(path).GetComponent<TMP_Text>().text;
        }

        protected static void Click(string path)
        {
            Game.Click(Find(path));
        }

        protected static CurrencyManager Currency => Manager.Get<CurrencyManager>();

        public void Dispose()
        {
            EngineHost.Reset();
            File.Delete(prefsPath);
        }
    }
}
