// Plain stand-in for the Unity engine's UI (not Unity's code): events, Text, Image, Button,
// Toggle, InputField, the event system and RectTransformUtility. Nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase Copy();
    }

    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> calls_ = new List<UnityAction>();

        public void AddListener(UnityAction call) { calls_.Add(call); }
        public void RemoveListener(UnityAction call) { calls_.Remove(call); }
        public void Invoke() { foreach (var c in calls_.ToList()) c(); }

        internal override UnityEventBase Copy()
        {
            var e = (UnityEvent)MemberwiseClone();
            e.calls_ = calls_.ToList();
            return e;
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        List<UnityAction<T0>> calls_ = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { calls_.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { calls_.Remove(call); }
        public void Invoke(T0 arg0) { foreach (var c in calls_.ToList()) c(arg0); }

        internal override UnityEventBase Copy()
        {
            var e = (UnityEvent<T0>)MemberwiseClone();
            e.calls_ = calls_.ToList();
            return e;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
        public int fontSize = 28;

        /// <summary>Estimated: a CJK character is a font size wide, any other half of it.</summary>
        public float preferredWidth
        {
            get { return text.Split('\n').Max(l => l.Sum(c => c >= 0x2e80 ? fontSize : fontSize * 0.5f)); }
        }

        public float preferredHeight { get { return text.Split('\n').Length * fontSize * 1.2f; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;

        public void SetNativeSize()
        {
            if (sprite != null) rectTransform.sizeDelta = sprite.rect.size;
        }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        bool isOn_ = true;

        public bool isOn
        {
            get { return isOn_; }
            set
            {
                if (isOn_ == value) return;
                isOn_ = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }

        public OnChangeEvent onValueChanged = new OnChangeEvent();
        /// <summary>The child Text that shows what was typed.</summary>
        public Text textComponent;
        string text_ = string.Empty;

        public string text
        {
            get { return text_; }
            set
            {
                value = value ?? string.Empty;
                if (text_ == value) return;
                text_ = value;
                if (textComponent != null) textComponent.text = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;

        public GameObject currentSelectedGameObject;

        void Awake() { current = this; }

        /// <summary>The host's swipes start on the open screen; its taps reach buttons directly.</summary>
        public bool IsPointerOverGameObject() { return false; }
    }
}

namespace UnityEngine
{
    /// <summary>The canvas covers the whole screen with its pivot at the centre.</summary>
    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) { return true; }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = screenPoint - new Vector2(Engine.ScreenWidth / 2, Engine.ScreenHeight / 2);
            return true;
        }
    }
}
