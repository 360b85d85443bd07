// Plain stand-in for the Unity engine: UnityEngine.UI components. They keep their state and raise their
// events; nothing is drawn. (UnityEngine.UI.Hitbox is defined by the game in src/.)
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Imitates Unity's UGUI components so that game code can run without a renderer: graphics only
    /// keep a color, and buttons, toggles, input fields and dropdowns keep their values and raise
    /// their events when pointer and deselect calls come in.
    /// </summary>
    public struct UIVertex
    {
    }

    public class VertexHelper
    {
        public void Clear()
        {
        }
    }

    public class Graphic : MonoBehaviour
    {
        Color graphicColor = Color.white;

        public virtual Color color
        {
            get { return graphicColor; }
            set { graphicColor = value; }
        }

        /// <summary>Nothing is drawn: the fade has no effect.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
        }

        protected virtual void OnFillVBO(List<UIVertex> vbo)
        {
        }

        protected virtual void OnPopulateMesh(Mesh m)
        {
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }

        public void SetNativeSize()
        {
        }
    }

    public class Text : Graphic
    {
        string value = "";

        public virtual string text
        {
            get { return value; }
            set { this.value = value ?? ""; }
        }

        public TextAnchor alignment { get; set; }
    }

    /// <summary>
    /// Any pointer button triggers a click here, while Unity's Button reacts to the left button
    /// only.
    /// </summary>
    public class Button : MonoBehaviour, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled)
                onClick.Invoke();
        }
    }

    public class Toggle : MonoBehaviour, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();
        bool on;
        ToggleGroup toggleGroup;

        /// <summary>Raises onValueChanged when the value changes; in a group, turning on turns the others off.</summary>
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value)
                    return;
                on = value;
                if (toggleGroup != null && isActiveAndEnabled)
                {
                    if (on || (!toggleGroup.AnyTogglesOn() && !toggleGroup.allowSwitchOff))
                    {
                        on = true;
                        toggleGroup.NotifyToggleOn(this);
                    }
                }
                onValueChanged.Invoke(on);
            }
        }

        public ToggleGroup group
        {
            get { return toggleGroup; }
            set
            {
                if (toggleGroup != null)
                    toggleGroup.members.Remove(this);
                toggleGroup = value;
                Register();
            }
        }

        void Register()
        {
            if (toggleGroup == null || !isActiveAndEnabled)
                return;
            if (!toggleGroup.members.Contains(this))
                toggleGroup.members.Add(this);
            if (on)
                toggleGroup.NotifyToggleOn(this);
        }

        void OnEnable()
        {
            Register();
        }

        void OnDisable()
        {
            if (toggleGroup != null)
                toggleGroup.members.Remove(this);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled)
                isOn = !isOn;
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        public bool allowSwitchOff;
        [NoCopy] internal readonly List<Toggle> members = new List<Toggle>();

        internal bool AnyTogglesOn()
        {
            foreach (Toggle t in members)
                if (t.isOn)
                    return true;
            return false;
        }

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle t in members.ToArray())
                if (t != toggle)
                    t.isOn = false;
        }
    }

    public class InputField : MonoBehaviour
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        public SubmitEvent onEndEdit = new SubmitEvent();
        string value = "";

        public string text
        {
            get { return value; }
            set { this.value = value ?? ""; }
        }

        public bool shouldHideMobileInput { get; set; }

        /// <summary>Ends editing: raises onEndEdit with the text.</summary>
        public virtual void OnDeselect(BaseEventData eventData)
        {
            onEndEdit.Invoke(value);
        }
    }

    public class Dropdown : MonoBehaviour
    {
        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        /// <summary>
        /// Any int is kept and reported here, while Unity's Dropdown clamps the value to the range
        /// of its options.
        /// </summary>
        public DropdownEvent onValueChanged = new DropdownEvent();
        int selected;

        /// <summary>Raises onValueChanged when the value changes.</summary>
        public int value
        {
            get { return selected; }
            set
            {
                if (selected == value)
                    return;
                selected = value;
                onValueChanged.Invoke(selected);
            }
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        public RectTransform content;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        public Vector2 velocity { get; set; }
        Vector2 seen;

        /// <summary>Raises onValueChanged with the content's position in a frame where the content has moved.</summary>
        void Update()
        {
            Vector2 now = content.anchoredPosition;
            if (now.x != seen.x || now.y != seen.y)
            {
                seen = now;
                onValueChanged.Invoke(now);
            }
        }
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        public Vector2 cellSize = new Vector2(100, 100);
        public int constraintCount = 2;
    }

    public class CanvasScaler : MonoBehaviour
    {
        /// <summary>
        /// Unity's CanvasScaler defaults to a reference resolution of 800 by 600, not this one.
        /// </summary>
        public Vector2 referenceResolution = new Vector2(1080, 1920);
    }
}
