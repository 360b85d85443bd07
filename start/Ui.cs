// Small helpers that make the scene's objects in code: what the Unity editor keeps in the scene
// and prefab files (objects, UI components, persistent event listeners, blank art).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Ui
{
    static Sprite blankSprite;

    /// <summary>
    /// A new GameObject under parent. With parent null it is a scene root and starts inactive, so
    /// that no Awake runs before the builder has set the fields (SceneBuilder activates the roots
    /// meant to be active once everything is wired).
    /// </summary>
    public static GameObject Obj(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        else
        {
            go.SetActive(false);
            ((RectTransform)go.transform).sizeDelta = new Vector2(Host.ScreenWidth, Host.ScreenHeight);
        }
        return go;
    }

    /// <summary>A new GameObject under parent with a component T on it.</summary>
    public static T Add<T>(string name, Transform parent) where T : Component
    {
        return Obj(name, parent).AddComponent<T>();
    }

    public static Text Text(string name, Transform parent, string text = "")
    {
        Text t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    public static Image Image(string name, Transform parent)
    {
        Image image = Add<Image>(name, parent);
        image.sprite = BlankSprite();
        return image;
    }

    /// <summary>A Button (with an Image) and a label Text child named "Text".</summary>
    public static Button Button(string name, Transform parent, string label, UnityAction onClick = null)
    {
        GameObject go = Obj(name, parent);
        go.AddComponent<Image>();
        Button b = go.AddComponent<Button>();
        if (label != null)
        {
            Text("Text", go.transform, label);
        }
        if (onClick != null)
        {
            On(b.onClick, onClick);
        }
        return b;
    }

    /// <summary>A Toggle with a label Text child named "Label".</summary>
    public static Toggle Toggle(string name, Transform parent, string label, bool isOn, UnityAction<bool> onChange = null, ToggleGroup group = null)
    {
        GameObject go = Obj(name, parent);
        Toggle t = go.AddComponent<Toggle>();
        t.isOn = isOn;
        if (group != null)
        {
            t.group = group;
        }
        if (label != null)
        {
            Text("Label", go.transform, label);
        }
        if (onChange != null)
        {
            On(t.onValueChanged, onChange);
        }
        return t;
    }

    public static InputField Input(string name, Transform parent)
    {
        GameObject go = Obj(name, parent);
        go.AddComponent<Image>();
        return go.AddComponent<InputField>();
    }

    public static Dropdown Dropdown(string name, Transform parent)
    {
        GameObject go = Obj(name, parent);
        go.AddComponent<Image>();
        return go.AddComponent<Dropdown>();
    }

    /// <summary>A ScrollRect with a child "Content" that rows go into.</summary>
    public static ScrollRect Scroll(string name, Transform parent, out RectTransform content)
    {
        GameObject go = Obj(name, parent);
        ScrollRect s = go.AddComponent<ScrollRect>();
        content = (RectTransform)Obj("Content", go.transform).transform;
        s.content = content;
        return s;
    }

    /// <summary>A prefab root: kept outside the scene; Instantiate copies are scene objects.</summary>
    public static GameObject Prefab(string name)
    {
        GameObject go = new GameObject(name);
        Host.MarkPrefab(go);
        Prefabs.Add(go);
        return go;
    }

    /// <summary>The prefabs made since the last Reset.</summary>
    public static readonly List<GameObject> Prefabs = new List<GameObject>();

    /// <summary>A prefab root with a component T.</summary>
    public static T Prefab<T>(string name) where T : Component
    {
        return Prefab(name).AddComponent<T>();
    }

    /// <summary>A panel with the given size (RectTransform sizeDelta).</summary>
    public static RectTransform Panel(string name, Transform parent, float width, float height)
    {
        RectTransform rt = (RectTransform)Obj(name, parent).transform;
        rt.sizeDelta = new Vector2(width, height);
        return rt;
    }

    public static Sprite BlankSprite()
    {
        if (blankSprite == null)
        {
            Texture2D tex = new Texture2D(1, 1);
            blankSprite = Sprite.Create(tex, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        }
        return blankSprite;
    }

    /// <summary>A blank placeholder sound, named after the sound it stands for.</summary>
    public static AudioClip BlankClip(string name)
    {
        AudioClip clip = new AudioClip();
        clip.name = name;
        return clip;
    }

    /// <summary>Forget the cached art (Host.Reset drops every object).</summary>
    public static void Reset()
    {
        blankSprite = null;
        Prefabs.Clear();
    }

    // Persistent listeners, as the scene's serialized ones: Instantiate copies keep them (and
    // re-target them when the target is a component inside the copied tree; use method groups of
    // components for that, not lambdas).

    /// <summary>A handler without arguments, on any event.</summary>
    public static void On(UnityEventBase e, UnityAction a)
    {
        e.AddPersistentListener(a);
    }

    /// <summary>A handler that gets the event's value (Toggle's bool).</summary>
    public static void On<T0>(UnityEvent<T0> e, UnityAction<T0> a)
    {
        e.AddPersistentListener(a);
    }

    /// <summary>A handler with a fixed argument (the scene's static argument).</summary>
    public static void On<T>(UnityEventBase e, UnityAction<T> a, T argument)
    {
        e.AddPersistentListener(a, argument);
    }

    /// <summary>Pointer down/up events on an object, as an EventTrigger in the scene.</summary>
    public static PointerEvents Pointer(GameObject go)
    {
        PointerEvents p = go.GetComponent<PointerEvents>();
        if (p == null)
        {
            p = go.AddComponent<PointerEvents>();
        }
        return p;
    }
}

/// <summary>
/// Stands in for the scene's EventTrigger components: raises its events on pointer down and up,
/// so that handlers like GameScreen.OnPointerDown(int) can be wired.
/// </summary>
public class PointerEvents : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public UnityEvent onDown = new UnityEvent();
    public UnityEvent onUp = new UnityEvent();

    public void OnPointerDown(PointerEventData eventData)
    {
        onDown.Invoke();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        onUp.Invoke();
    }
}
