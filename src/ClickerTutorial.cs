using System;
using UnityEngine;

/// <summary>
/// Clicker tutorial shows user all above panels, sliders and buttons in clicker game
/// </summary>
public class ClickerTutorial : GenericTutorial
{
    #region Constants

    /// <summary>
    /// Multiplier which this tutorial use to display rect with click area and info panel
    /// </summary>
    public const float RECT_MULTIPLIER = 2f;

    #endregion

    /// <summary>
    /// Display next step
    /// </summary>
    public override void NextStep(float delay = 0f)
    {
        // Cancels a delayed advance still pending from an earlier call, so two calls inside the
        // delay move forward one step, not two.
        StopAllCoroutines();
        // The mask stays hidden and empty for the whole delay.
        mask.GetComponent<UnityEngine.UI.Image>().enabled = false;
        ClearMask();
        
        StartCoroutine(DoAfter(delay, () =>
        {
            // The change callback runs for the step being left, before the index moves on.
            RunCallback(tutorialSteps[currentStep], CallbackType.ON_STEP_CHANGE);
            currentStep++;
            // Past the last step the tutorial ends instead of showing a step.
            if (currentStep < tutorialSteps.Length)
            {
                SetTutorialStep();
            }
            else
            {
                EndTutorial();
            }
        }));
    }
    
    /// <summary>
    /// Spawn objects inside mask
    /// </summary>
    /// <param name="tutorialStep"></param>
    protected override void SpawnTutorialStepElements(TutorialStep tutorialStep)
    {
        //Added this line to delete remains of circle / arrow mask and info panel
        ClearMask();
        
        // Steps must be ClickerTutorialStep; any other type casts to null and the next line
        // throws.
        ClickerTutorialStep step = tutorialStep as ClickerTutorialStep;
        Rect rect = CalculateTargetRect(step.element);
        
        //Set sprite mask image
        Sprite spriteMask = GenericTutorialMaskGenerator.CreateMask(rect, step.shape, darkColor, customShapeSprite);
        mask.GetComponent<UnityEngine.UI.Image>().enabled = true;
        mask.GetComponent<UnityEngine.UI.Image>().sprite = spriteMask;
        // button is used from info panel item now
        if (step.useButtonFromInfoPanel == false)
        {
            //Spawn click area inside mask
            InstantiateButtonOnMask(rect);
        }

        //Should we show info panel
        if (infoPanelPrefab != null)
        {
            GameObject infoPanelInstance = SpawnInfoPanel(step, rect);

            //Hook button in info panel
            UnityEngine.UI.Button generatedButton = infoPanelInstance.GetComponentInChildren<UnityEngine.UI.Button>();
            // With the panel's button in use, no click area is spawned on the mask, so this
            // listener is the step's only way forward.
            if (step.useButtonFromInfoPanel)
            {
                generatedButton.onClick.AddListener(OnTutorialButtonClicked);
            }
            else
            {
                generatedButton.gameObject.SetActive(false);
            }
        }
        
        //Spawn arrow if needed
        if (step.shape == Shape.CIRCLE || step.shape == Shape.PATH || step.shape == Shape.RECT)
        {
            SpawnArrow(rect);
        }
    }
    
    /// <summary>
    /// Spawn info panel with information for user
    /// </summary>
    /// <param name="tutorialStep"></param>
    /// <param name="rect"></param>
    protected override GameObject SpawnInfoPanel(TutorialStep tutorialStep, Rect rect) 
    {
        GameObject obj = Instantiate(infoPanelPrefab, mask.transform, false);
        
        //Rescale to 1x1x1
        obj.transform.localScale = Vector3.one;
        RectTransform infoPanelRT = obj.transform as RectTransform;
       
        ClickerTutorialStep step = tutorialStep as ClickerTutorialStep;
        
        //Place panel
        bool aboveCenter = rect.center.y > Screen.height / 2;
        float width = infoPanelRT.sizeDelta.x;
        float height = infoPanelRT.sizeDelta.y;
        Vector3 position = Vector3.zero;

        //Stretch to left to right bounds
        infoPanelRT.offsetMin = Vector2.zero;
        infoPanelRT.offsetMax = Vector2.zero;
        // Zeroing the offsets stretches the panel to its anchors; restoring sizeDelta keeps the
        // prefab's size around them.
        infoPanelRT.sizeDelta = new Vector2(width, height);

        //Place anchor
        if (step.infoPanelCentered)
        {
            infoPanelRT.anchorMin = new Vector2(infoPanelRT.anchorMin.x, 0.5f);
            infoPanelRT.anchorMax = new Vector3(infoPanelRT.anchorMax.x, 0.5f);
            //Move pivot to center
            infoPanelRT.pivot = new Vector2(0.5f, 0.5f);
        }
        else
        {
            // The anchor sits at the click area's height as a screen fraction, e.g. a center at
            // 1500 on a 2000 screen gives 0.75.
            infoPanelRT.anchorMin = new Vector2(infoPanelRT.anchorMin.x, rect.center.y / Screen.height);
            infoPanelRT.anchorMax = new Vector3(infoPanelRT.anchorMax.x, rect.center.y / Screen.height);

            //Decide if panel should be under or above click area
            if (aboveCenter)
            {
                //Move pivot to top
                infoPanelRT.pivot = new Vector2(0.5f, 1f);
            }
            else
            {
                //Move pivot to bottom
                infoPanelRT.pivot = new Vector2(0.5f, 0f);
            }

            // Direction from screen center to the click area. An area straight above center gives
            // (0, 1), so the panel moves 220 down, away from it.
            Vector2 diff = (rect.center - new Vector2(Screen.width, Screen.height) / 2f).normalized;
            position.y = -diff.y * 220f;
        }

        infoPanelRT.anchoredPosition = position;

        //Localize info text
        TranslateTextTMPro translateText = obj.GetComponentInChildren<TranslateTextTMPro>();
        if (translateText != null)
        {
            // Key and default must be set before the refresh. The text updates on the panel's next
            // Update, not here.
            translateText.defaultText = step.infoDefaultText;
            translateText.translationKey = step.infoKey;
            if (step.translationVisitor != null)
            {
                translateText.AddVisitor(step.translationVisitor);
            }
            translateText.ForceRefresh();
        }
        // Runs last, so it can override the placement and text set above.
        if (step.configInfoPanelAfterSpawn != null)
        {
            step.configInfoPanelAfterSpawn(obj);
        }
        
        return obj;
    
    }

    #region Helper classes

    /// <summary>
    /// Tutorial step with additional info field for clicker game
    /// </summary>
    [Serializable]
    public class ClickerTutorialStep : TutorialStep
    {
        #region Class constants fields and properties

        public bool infoPanelCentered;
        public TranslateTextTMPro.OnVisitText translationVisitor;
        public bool useButtonFromInfoPanel = true;
        #endregion
    }

    #endregion
}
