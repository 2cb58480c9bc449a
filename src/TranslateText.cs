/*
 * Keeps a UI Text showing the translation of its key. Awake fills the text at once; later
 * refreshes are only marked dirty and are done in Update, at most one per frame. One of these
 * comes on the first frame after the translations finish downloading.
 */
using Common.Managers;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The UI Text twin of TranslateTextTMPro: shows the translation of translationKey, or defaultText
/// when there is none, and refreshes once translations arrive.
/// </summary>
[RequireComponent(typeof(Text))]
public class TranslateText : MonoBehaviour
{
    public string defaultText = string.Empty;
    public string translationKey = string.Empty;

    private TranslationsManager _translationsManager;
    private bool _textDirty;
    private bool _waitsForDownload;

    void Awake()
    {
        _translationsManager = Manager.Get<TranslationsManager>();
        RefreshText();
    }

    void OnEnable()
    {
        // Only marks the text dirty, so it is re-read in the next Update rather than during
        // enable.
        ForceRefresh();
    }

    void Update()
    {
        // If the translations are already in at the first Update, the waiting flag is never set
        // and no extra refresh happens.
        if (!_translationsManager.translationsDownloaded)
        {
            _waitsForDownload = true;
        }
        else if (_waitsForDownload)
        {
            _waitsForDownload = false;
            _textDirty = true;
        }
        if (_textDirty)
        {
            _textDirty = false;
            RefreshText();
        }
    }

    public void ForceRefresh()
    {
        _textDirty = true;
    }

    private void RefreshText()
    {
        string text = _translationsManager.GetText(translationKey);
        GetComponent<Text>().text = string.IsNullOrEmpty(text) ? defaultText : text;
    }
}
