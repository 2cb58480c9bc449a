// Stands in for the remote settings download: there is no server, so no values come back.
using System;
using System.Collections.Generic;

namespace Common.Managers
{
    public static class ModelDownloader
    {
        // Answers at once with no remote values, so the registered defaults stand.
        public static void Download(int modelVersion, Action<IDictionary<string, string>> onDownloaded)
        {
            onDownloaded(new Dictionary<string, string>());
        }
    }
}
