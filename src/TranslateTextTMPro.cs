/*
 * Shows a localized string on the attached TextMeshPro text, falling back to defaultText when the
 * TranslationsManager lookup for translationKey is empty. Changes such as new visitors, enabling,
 * or translations finishing their download only set a dirty flag, and Update rebuilds the text
 * once on the next frame. Each rebuild passes the string through the visitors in the order they
 * were added.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

[RequireComponent(typeof(TMP_Text))]
public class TranslateTextTMPro : MonoBehaviour
{
    public delegate string OnVisitText(string text);
    #region Class members
    public string defaultText = string.Empty;
    public string translationKey = string.Empty;
    #endregion

    #region Private fields
    private Common.Managers.TranslationsManager translationsManager;
    private TMP_Text foundTextComponent;
    /// <summary>
    /// The same delegate added twice runs twice, and Remove drops only its first match.
    /// </summary>
    List<OnVisitText> onVisitTexts = new List<OnVisitText>();
    private bool textDirty;
    /// <summary>
    /// Set while translations are not yet downloaded, so their arrival is noticed once and causes
    /// one refresh.
    /// </summary>
    private bool waitsToBeConnected; 
   
    #endregion

    #region Properties
    TMP_Text textComponent
    {
        get
        {
            if (foundTextComponent == null)
            {
                foundTextComponent = GetComponent<TMP_Text>();
            }
            return foundTextComponent;
        }
    } 
    #endregion
    #region Unity lifecycle
    void Awake()
    {
        translationsManager = Common.Managers.Manager.Get<Common.Managers.TranslationsManager>();
        RefreshText(translationsManager.GetText(translationKey));
    }
    // Update is called once per frame
    void Update()
    {
        // The done check sets the dirty flag before RefreshIfDirty, so a new translation shows in
        // the frame it is detected: not downloaded on frame 1 sets waiting, downloaded on frame 5
        // refreshes on frame 5.
        CheckIfDownloadIsInProgress();
        CheckIfDownloadIsDone();
        RefreshIfDirty();
    }
    #endregion

    #region Private methods
    void CheckIfDownloadIsInProgress()
    {
        if (!waitsToBeConnected && !translationsManager.translationsDownloaded)
        {
            waitsToBeConnected = true;
        }
    }
    void CheckIfDownloadIsDone()
    {
        if (waitsToBeConnected && translationsManager.translationsDownloaded)
        {
            waitsToBeConnected = false;
            textDirty = true;
        }
    }
    void RefreshIfDirty()
    {
        if (textDirty)
        {
            textDirty = false;
            RefreshText(translationsManager.GetText(translationKey));
        }
    }
    void RefreshText(string newText = "")
    {
        // A missing or empty translation, and the parameterless call, fall back to defaultText.
        if (string.IsNullOrEmpty(newText))
        {
            newText = defaultText;
        }
        // With visitors A then B, text t becomes B(A(t)); the fallback text is visited too.
        foreach (var visitor in onVisitTexts)
        {
            newText = visitor(newText);
        }
        textComponent.text = newText;
    }

    public void AddVisitor(OnVisitText visitor)
    {
        this.onVisitTexts.Add(visitor);
        textDirty = true;
    }
    public void RemoveVisitor(OnVisitText visitor)
    {
        this.onVisitTexts.Remove(visitor);
        textDirty = true;
    }

    public void ClearVisitors()
    {
        this.onVisitTexts.Clear();
        textDirty = true;
    }
    public void ForceRefresh()
    {
        textDirty = true;
    }
    /// <summary>
    /// Capitalizes the first character and lowercases the rest, e.g. "hELLO wORLD" becomes "Hello
    /// world"; null or empty comes back as is.
    /// </summary>
    private string FirstLetterUpper(string input)
    {
        if (!string.IsNullOrEmpty(input))
        {
            char firstChar = input.First();
            return firstChar.ToString().ToUpper() + input.Substring(1).ToLower();
        }
        return input;
    }
    #endregion
    
    IEnumerator ReEnableObject()
    {
        foundTextComponent.enabled = false;
        yield return new WaitForSeconds(0.1f);
        foundTextComponent.enabled = true;
    }

    void OnEnable()
    {
        ForceRefresh();
    }

    /// <summary>
    /// Editor preview: no key shows a prompt, no default text shows the key, otherwise defaultText
    /// runs through the visitors without asking the manager.
    /// </summary>
    void OnValidate()
    {
        if (string.IsNullOrEmpty(translationKey))
        {
            textComponent.text = "Define key!";
            return;
        }
        if (string.IsNullOrEmpty(defaultText))
        {
            textComponent.text = translationKey;
            return;
        }
        RefreshText();
    }
}
