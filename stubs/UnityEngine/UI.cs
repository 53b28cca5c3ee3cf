// Stand-in for the Unity engine's UI, events and event system (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems): plain state and click handling, no drawing.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => _listeners.Add(call);
        public void RemoveListener(UnityAction call) => _listeners.Remove(call);

        /// <summary>A listener that throws is logged and the others still run, as in the engine.</summary>
        public void Invoke()
        {
            foreach (var listener in _listeners.ToArray())
                Call(() => listener());
        }

        internal static void Call(Action call)
        {
            try
            {
                call();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => _listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => _listeners.Remove(call);

        public void Invoke(T0 arg0)
        {
            foreach (var listener in _listeners.ToArray())
                UnityEvent.Call(() => listener(arg0));
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class PointerEventData
    {
        /// <summary>The objects under the pointer.</summary>
        public List<GameObject> hovered = new List<GameObject>();
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public bool IsActive() => isActiveAndEnabled;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color _color = Color.white;

        public virtual Color color { get => _color; set => _color = value; }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        private float _fillAmount = 1f;

        public Sprite sprite;
        public bool fillCenter = true;

        public float fillAmount { get => _fillAmount; set => _fillAmount = Mathf.Clamp01(value); }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string _text = "";

        public virtual string text { get => _text; set => _text = value; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    /// <summary>A click (OnPointerClick) invokes onClick when the button is active and interactable.</summary>
    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && interactable)
                onClick.Invoke();
        }
    }

    /// <summary>Setting isOn to a new value invokes onValueChanged; a click flips it.</summary>
    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] private bool _isOn;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get => _isOn;
            set
            {
                if (_isOn == value)
                    return;
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && interactable)
                isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        private float _value;

        public float maxValue = 1f;

        /// <summary>
        /// The lower bound is fixed at 0 and no change event fires, unlike Unity's Slider, which
        /// has minValue and invokes onValueChanged when the value changes.
        /// </summary>
        public virtual float value { get => _value; set => _value = Mathf.Clamp(value, 0, maxValue); }
    }

    public class ScrollRect : UIBehaviour { }

    public class CanvasScaler : UIBehaviour { }
}
