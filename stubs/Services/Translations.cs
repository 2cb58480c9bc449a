// Stands in for the translations download: no texts arrive; tests may add some.
using System.Collections.Generic;

namespace Common.Managers
{
    public class TranslationsManager : Manager
    {
        private readonly Dictionary<string, string> _texts = new Dictionary<string, string>();

        public bool translationsDownloaded { get; private set; }

        public override void Init()
        {
            translationsDownloaded = true;
        }

        // The text for the key, or null when there is none.
        public string GetText(string key)
        {
            string text;
            return _texts.TryGetValue(key, out text) ? text : null;
        }

        public void AddText(string key, string text)
        {
            _texts[key] = text;
        }
    }
}
