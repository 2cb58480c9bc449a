// Stands in for Google Play Games: achievement reports are recorded instead of sent.
using System.Collections.Generic;

public class GooglePlayConstants
{
    public string GetIDFor(string name)
    {
        return "gpgs." + name;
    }
}

namespace Common.Managers
{
    public class SocialPlatformManager : Manager
    {
        public class Social
        {
            public readonly List<KeyValuePair<string, double>> reports = new List<KeyValuePair<string, double>>();

            public void ReportProgress(string id, double progress)
            {
                reports.Add(new KeyValuePair<string, double>(id, progress));
                UnityEngine.Debug.Log("Google Play Games: " + id + " " + progress + "%");
            }
        }

        public readonly Social social = new Social();

        public override void Init()
        {
        }
    }
}
