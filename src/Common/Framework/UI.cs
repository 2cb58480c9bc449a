/*
 * Small shared UI pieces: a pass-through to Time.timeScale; canvas and background managers whose
 * Init does nothing, so their fields must be set from outside; a button that tracks whether it is
 * pressed and hands each press and release to optional callbacks with the pointer id; and a
 * singleton that holds the developer flag.
 */
using System;
using Common.Managers;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Common.Utils
{
    public static class TimeScaleHelper
    {
        public static float value
        {
            get { return Time.timeScale; }
            set { Time.timeScale = value; }
        }
    }
}

namespace Common.Managers
{
    public class CanvasManager : Manager
    {
        public Canvas canvas;

        public override void Init()
        {
        }
    }

    /// <summary>
    /// The background and its overlay that the screens share.
    /// </summary>
    public class CommonUIManager : Manager
    {
        public GameObject background;
        public GameObject backgroundOverlay;

        public override void Init()
        {
        }

        /// <summary>
        /// Each object is optional, and a null one is skipped, so a screen without an overlay can
        /// still set the background. The parameter shadows the field, hence this.background.
        /// </summary>
        public void SetBackground(bool background, bool overlay)
        {
            if (this.background != null)
            {
                this.background.SetActive(background);
            }
            if (backgroundOverlay != null)
            {
                backgroundOverlay.SetActive(overlay);
            }
        }
    }
}

namespace Common.GameUI
{
    /// <summary>
    /// A button that reports when a finger goes down and up, and is pressed in between.
    /// </summary>
    public class SimpleRepeatButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public Action<int> onFingerDown;
        public Action<int> onFingerUp;

        /// <summary>
        /// One flag serves all pointers, so a second finger's release clears it while the first
        /// finger is still down.
        /// </summary>
        public bool pressed { get; private set; }

        public void OnPointerDown(PointerEventData eventData)
        {
            pressed = true;
            if (onFingerDown != null)
            {
                onFingerDown(eventData.pointerId);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            pressed = false;
            if (onFingerUp != null)
            {
                onFingerUp(eventData.pointerId);
            }
        }
    }
}

namespace Common.Behaviours
{
    public class DeveloperModeBehaviour : MonoBehaviourSingleton<DeveloperModeBehaviour>
    {
        public bool isDeveloper;
    }
}
