using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Walks the player through tutorialSteps: each step darkens the screen through the mask except
/// around its element, puts a click area there and explains it in an info panel. Everything a step
/// spawns goes under the mask and is destroyed when the step is left.
/// </summary>
public abstract class GenericTutorial : MonoBehaviour
{
    /// <summary>
    /// Side of the square highlighted around an element that has no RectTransform.
    /// </summary>
    private const float WORLD_ELEMENT_SIZE = 200f;

    public TutorialStep[] tutorialSteps;
    public int currentStep;
    public GameObject mask;
    public Color darkColor;
    public Sprite customShapeSprite;
    public GameObject infoPanelPrefab;
    public GameObject arrowPrefab;

    public void StartTutorial()
    {
        currentStep = 0;
        mask.SetActive(true);
        SetTutorialStep();
    }

    public void SetTutorialStep()
    {
        SpawnTutorialStepElements(tutorialSteps[currentStep]);
    }

    /// <summary>
    /// Leaves the current step (its ON_STEP_CHANGE callbacks run) and shows the next one, or ends
    /// the tutorial after the last.
    /// </summary>
    public abstract void NextStep(float delay = 0f);

    public void EndTutorial()
    {
        ClearMask();
        mask.SetActive(false);
    }

    /// <summary>
    /// Destroys the click area, info panel and arrow, all of which are spawned under the mask.
    /// </summary>
    public void ClearMask()
    {
        foreach (Transform child in mask.transform)
        {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// A delay of 0 runs the action at once, not a frame later.
    /// </summary>
    public IEnumerator DoAfter(float delay, Action action)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }
        action();
    }

    public void RunCallback(TutorialStep step, CallbackType type)
    {
        foreach (var callback in step.tutorialCallbacks)
        {
            if (callback.type == type && callback.action != null)
            {
                callback.action();
            }
        }
    }

    /// <summary>
    /// The element's screen rect: a UI element's own rect, or a square around the screen point of
    /// a world object.
    /// </summary>
    public Rect CalculateTargetRect(GameObject target)
    {
        RectTransform rectTransform = target.transform as RectTransform;
        if (rectTransform != null)
        {
            Vector2 size = rectTransform.sizeDelta;
            Vector2 position = rectTransform.position;
            return new Rect(position.x - size.x * rectTransform.pivot.x, position.y - size.y * rectTransform.pivot.y, size.x, size.y);
        }

        Vector2 screenPoint = Camera.main.WorldToScreenPoint(target.transform.position);
        return new Rect(screenPoint.x - WORLD_ELEMENT_SIZE / 2f, screenPoint.y - WORLD_ELEMENT_SIZE / 2f, WORLD_ELEMENT_SIZE, WORLD_ELEMENT_SIZE);
    }

    /// <summary>
    /// An invisible button over rect; clicking it completes the step.
    /// </summary>
    public void InstantiateButtonOnMask(Rect rect)
    {
        GameObject clickArea = new GameObject("TutorialClickArea", typeof(RectTransform));
        clickArea.transform.SetParent(mask.transform, false);
        RectTransform rectTransform = (RectTransform)clickArea.transform;
        rectTransform.position = rect.center;
        rectTransform.sizeDelta = rect.size;
        clickArea.AddComponent<Image>().color = Color.clear;
        clickArea.AddComponent<Button>().onClick.AddListener(OnTutorialButtonClicked);
    }

    /// <summary>
    /// Shows a step: the mask around its element, a click area there and the info panel.
    /// </summary>
    protected abstract void SpawnTutorialStepElements(TutorialStep tutorialStep);

    protected abstract GameObject SpawnInfoPanel(TutorialStep tutorialStep, Rect rect);

    public void OnTutorialButtonClicked()
    {
        RunCallback(tutorialSteps[currentStep], CallbackType.ON_ELEMENT_CLICK);
        NextStep();
    }

    /// <summary>
    /// Points down at the top edge of rect; nothing without an arrow prefab.
    /// </summary>
    public void SpawnArrow(Rect rect)
    {
        if (arrowPrefab == null)
        {
            return;
        }
        GameObject arrow = Instantiate(arrowPrefab, mask.transform, false);
        arrow.transform.position = new Vector2(rect.center.x, rect.yMax);
    }

    [Serializable]
    public class TutorialStep
    {
        public GameObject element;
        public Shape shape;
        public string infoKey;
        public string infoDefaultText;
        public List<TutorialCallback> tutorialCallbacks = new List<TutorialCallback>();
        /// <summary>
        /// Gets the step's info panel once it is spawned and set up.
        /// </summary>
        public Action<GameObject> configInfoPanelAfterSpawn;
    }

    /// <summary>
    /// The shape of the hole the mask leaves around the element.
    /// </summary>
    public enum Shape
    {
        CIRCLE,
        PATH,
        RECT,
        CUSTOM,
        WHOLE_SCREEN_DARK
    }

    public enum CallbackType
    {
        ON_ELEMENT_CLICK,
        ON_STEP_CHANGE
    }

    [Serializable]
    public class TutorialCallback
    {
        public CallbackType type;
        public Action action;
    }
}
