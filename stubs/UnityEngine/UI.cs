// Stand-in for UnityEngine.UI (Button, Toggle, ToggleGroup, Slider, Image, Text); no layout or rendering.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        [SerializeField] private float _fillAmount = 1f;

        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp01(value); }
        }
    }

    public class Text : MaskableGraphic
    {
        public string text = string.Empty;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        // A click acts only on an active, enabled, interactable control.
        public void OnPointerClick(PointerEventData eventData)
        {
            // eventData is ignored, so any pointer button clicks and parent CanvasGroups are not
            // checked; Unity clicks only on the left button and honours them.
            if (isActiveAndEnabled && interactable)
            {
                onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] private bool _isOn;
        [SerializeField] private ToggleGroup _group;

        public ToggleGroup group
        {
            get { return _group; }
            set
            {
                // Only list membership moves; Unity registers only an active toggle, and switches
                // off the others when a toggle that is on joins.
                _group?.toggles.Remove(this);
                _group = value;
                _group?.toggles.Add(this);
            }
        }

        // Raises onValueChanged only when the value changes. In a group, turning one on turns the
        // others off, and the last one on stays on unless the group allows switching off.
        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn != value)
                {
                    _isOn = value;
                    // Unity applies this rule only while toggle and group are active and enabled;
                    // here it always does.
                    if (_group != null && (value || !_group.allowSwitchOff && !_group.toggles.Exists(t => t._isOn)))
                    {
                        _isOn = true;
                        _group.toggles.ForEach(t => t.isOn = t == this);
                    }
                    onValueChanged.Invoke(_isOn);
                }
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable)
            {
                isOn = !isOn;
            }
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        public bool allowSwitchOff;
        [NonSerialized] internal readonly System.Collections.Generic.List<Toggle> toggles = new System.Collections.Generic.List<Toggle>();
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        public SliderEvent onValueChanged = new SliderEvent();
        [SerializeField] private float _minValue;
        [SerializeField] private float _maxValue = 1f;
        [SerializeField] private float _value;

        public float minValue
        {
            get { return _minValue; }
            set { _minValue = value; Set(_value); }
        }

        public float maxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; Set(_value); }
        }

        // Kept within minValue..maxValue; onValueChanged only on a change.
        public float value
        {
            get { return _value; }
            set { Set(value); }
        }

        private void Set(float input)
        {
            float clamped = Mathf.Clamp(input, _minValue, _maxValue);
            if (_value != clamped)
            {
                _value = clamped;
                onValueChanged.Invoke(clamped);
            }
        }
    }
}
