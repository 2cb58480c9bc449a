using System;
using System.Collections.Generic;
using System.Globalization;
using Common.Model;
using UnityEngine;

namespace Common.Model
{
    /// <summary>
    /// The settings keys the modules register, with their default values.
    /// </summary>
    public class ModelDescription
    {
        internal readonly Dictionary<string, object> defaults = new Dictionary<string, object>();

        // A key registered twice keeps the last value.
        public void AddDescription(string key, int value)
        {
            defaults[key] = value;
        }

        public void AddDescription(string key, float value)
        {
            defaults[key] = value;
        }

        public void AddDescription(string key, string value)
        {
            defaults[key] = value;
        }
    }

    /// <summary>
    /// Setting values: the downloaded one where there is one, else the registered default.
    /// </summary>
    public class ModelSettings
    {
        private readonly Dictionary<string, object> _values;

        public ModelSettings(ModelDescription description)
        {
            _values = new Dictionary<string, object>(description.defaults);
        }

        public void ApplyDownloaded(IDictionary<string, string> downloaded)
        {
            foreach (KeyValuePair<string, string> pair in downloaded)
            {
                _values[pair.Key] = pair.Value;
            }
        }

        public float GetFloat(string key)
        {
            return Convert.ToSingle(_values[key], CultureInfo.InvariantCulture);
        }

        // A float value is truncated.
        public int GetInt(string key)
        {
            object value = _values[key];
            return value is int ? (int)value : (int)GetFloat(key);
        }

        public string GetString(string key)
        {
            return Convert.ToString(_values[key], CultureInfo.InvariantCulture);
        }
    }
}

namespace Common.Managers
{
    /// <summary>
    /// A group of settings: registers its defaults and reads the values through settings.
    /// </summary>
    public abstract class ModelModule
    {
        protected internal ModelSettings settings;

        public abstract void FillModelDescription(ModelDescription descriptions);

        public abstract void OnModelDownloaded();
    }

    /// <summary>
    /// Builds the modules, registers their defaults, then asks for the downloaded values of
    /// modelVersion and tells every module, in list order, when they are in.
    /// </summary>
    public abstract class AbstractModelManager : Manager
    {
        private List<ModelModule> _modules;

        protected abstract int modelVersion { get; }

        protected abstract List<ModelModule> ConstructModelModules();

        public override void Init()
        {
            _modules = ConstructModelModules();
            ModelDescription description = new ModelDescription();
            foreach (ModelModule module in _modules)
            {
                module.FillModelDescription(description);
            }
            ModelSettings settings = new ModelSettings(description);
            foreach (ModelModule module in _modules)
            {
                module.settings = settings;
            }
            ModelDownloader.Download(modelVersion, downloaded =>
            {
                settings.ApplyDownloaded(downloaded);
                foreach (ModelModule module in _modules)
                {
                    module.OnModelDownloaded();
                }
            });
        }
    }

    /// <summary>
    /// Shows the rate prompt once enough seconds were played, until the player has rated.
    /// </summary>
    public class TimeBasedRateUsReminderModule : ModelModule
    {
        private const string KeyReminderSeconds = "rate.us.reminder.seconds";

        public override void FillModelDescription(ModelDescription descriptions)
        {
            descriptions.AddDescription(KeyReminderSeconds, 600);
        }

        public override void OnModelDownloaded()
        {
        }

        public bool HasToShowRateReminder(int secondsPlayed)
        {
            return secondsPlayed >= settings.GetInt(KeyReminderSeconds)
                && PlayerPrefs.GetString("rate.us.rated", "false") != "true";
        }
    }

    public class SeeOtherGamesModule : ModelModule
    {
        private const string KeyUrl = "see.other.games.url";

        public override void FillModelDescription(ModelDescription descriptions)
        {
            descriptions.AddDescription(KeyUrl, "https://example.com/more-games");
        }

        public override void OnModelDownloaded()
        {
        }

        public string GetSOGURL()
        {
            return settings.GetString(KeyUrl);
        }
    }
}
