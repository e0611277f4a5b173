// Stand-in for the Unity engine, for running the game here: the UI package's events, controls and
// pointer handlers, and TextMeshPro's text.
using System;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        UnityAction calls;

        public void AddListener(UnityAction call)
        {
            calls += call;
        }

        public void Invoke()
        {
            calls?.Invoke();
        }
    }

    public class UnityEvent<T0>
    {
        UnityAction<T0> calls;

        public void AddListener(UnityAction<T0> call)
        {
            calls += call;
        }

        public void Invoke(T0 arg0)
        {
            calls?.Invoke(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Button : Behaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : Behaviour
    {
        float current;

        public float minValue;
        public float maxValue = 1;

        public float value
        {
            get { return current; }
            // Setting the value clamps it to minValue and maxValue as Unity's Slider does, but
            // this stub has no change event to fire. Unlike Unity's Mathf.Clamp, Math.Clamp throws
            // if minValue is above maxValue.
            set { current = Math.Clamp(value, minValue, maxValue); }
        }
    }

    public class Toggle : Behaviour
    {
        bool on = true;

        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        /// <summary>
        /// onValueChanged fires when the value changes.
        /// </summary>
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on != value)
                {
                    on = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    public class Image : Behaviour
    {
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}

namespace TMPro
{
    using UnityEngine;

    public class TMP_Text : Behaviour
    {
        public string text = "";
    }
}
