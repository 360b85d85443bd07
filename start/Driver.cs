// Turns typed command lines into what a player's finger does on the scene (taps, holds, typing,
// drags), runs the frames in between, and prints what the screen shows. Used by Program and by
// tests.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Driver
{
    // Caps for RunUntilIdle: real seconds and frames.
    const double MaxSeconds = 20;
    const int MaxFrames = 5000;

    public bool Quit { get; private set; }

    /// <summary>
    /// Runs one command line and returns its output ("" when it prints nothing). After a command it
    /// runs frames until no request, tween or coroutine is pending.
    /// </summary>
    public string Run(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#"))
        {
            return string.Empty;
        }
        string[] parts = line.Split(new char[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
        string cmd = parts[0].ToLowerInvariant();
        string rest = parts.Length > 1 ? parts[1].Trim() : string.Empty;
        string output = string.Empty;
        try
        {
            switch (cmd)
            {
                case "tap":
                    output = Tap(rest);
                    break;
                case "hold":
                    output = Pointer(rest, true);
                    break;
                case "release":
                    output = Pointer(rest, false);
                    break;
                case "type":
                    output = Type(rest);
                    break;
                case "pick":
                    output = Pick(rest);
                    break;
                case "drag":
                    output = Drag(rest);
                    break;
                case "pull":
                    output = Pull(rest);
                    break;
                case "pinch":
                    output = Pinch(rest);
                    break;
                case "wait":
                    Wait(double.Parse(rest, CultureInfo.InvariantCulture));
                    return string.Empty;
                case "show":
                    return Show();
                case "quit":
                    Quit = true;
                    return string.Empty;
                default:
                    return "error: unknown command: " + cmd;
            }
        }
        catch (Exception e)
        {
            output = "error: " + e.Message;
        }
        RunUntilIdle();
        return output;
    }

    /// <summary>
    /// Runs frames until nothing is pending (at least one frame), capped by MaxSeconds and MaxFrames.
    /// </summary>
    public void RunUntilIdle()
    {
        Stopwatch watch = Stopwatch.StartNew();
        int frames = 0;
        do
        {
            Host.RunFrame();
            frames++;
            if (Host.IsBusy && Host.FixedDeltaTime < 0)
            {
                Thread.Sleep(1);
            }
        }
        while (Host.IsBusy && frames < MaxFrames && watch.Elapsed.TotalSeconds < MaxSeconds);
        if (Host.IsBusy)
        {
            Console.Error.WriteLine("driver: still busy after " + frames + " frames, going on");
        }
        // One more frame, so what the last one started settles (deferred Destroy, new objects' Start).
        Host.RunFrame();
    }

    /// <summary>Lets time pass so Invoke timers fire: real time, or simulated with Host.FixedDeltaTime.</summary>
    public void Wait(double seconds)
    {
        if (Host.FixedDeltaTime > 0)
        {
            int frames = (int)Math.Ceiling(seconds / Host.FixedDeltaTime);
            for (int i = 0; i < frames; i++)
            {
                Host.RunFrame();
            }
        }
        else
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.Elapsed.TotalSeconds < seconds)
            {
                Host.RunFrame();
                Thread.Sleep(10);
            }
        }
        RunUntilIdle();
    }

    // ---- commands ----

    string Tap(string rest)
    {
        // "tap PATH" or "tap PATH 2" (a double tap: the pointer click's clickCount).
        int count;
        string path = rest;
        int space = rest.LastIndexOf(' ');
        if (space > 0 && int.TryParse(rest.Substring(space + 1), out count))
        {
            path = rest.Substring(0, space);
        }
        else
        {
            count = 1;
        }
        GameObject go = FindActive(path);
        PointerEventData data = EventAt(go);
        data.clickCount = count;
        // A Button clicks, a Toggle flips, other click handlers get the click; as the event
        // system does, it goes to the first object up the parents that handles it. On a phone the
        // tap is a touch, so the finger is on the screen while the click is handled.
        Input.Current = new Touch[] { new Touch { position = data.position, tapCount = count } };
        GameObject handled = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerClickHandler);
        Input.Current = new Touch[0];
        return handled == null ? "error: nothing to tap at " + path : string.Empty;
    }

    string Pointer(string path, bool down)
    {
        GameObject go = FindActive(path);
        PointerEventData data = EventAt(go);
        // The finger stays on the screen from hold until release.
        Input.Current = new Touch[] { new Touch { position = data.position } };
        GameObject handled = down
            ? ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler)
            : ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerUpHandler);
        if (!down)
        {
            Input.Current = new Touch[0];
        }
        return handled == null ? "error: nothing to " + (down ? "hold" : "release") + " at " + path : string.Empty;
    }

    string Type(string rest)
    {
        string[] p = rest.Split(new char[] { ' ' }, 2);
        GameObject go = FindActive(p[0]);
        InputField field = go.GetComponent<InputField>();
        if (field == null)
        {
            return "error: no input field at " + p[0];
        }
        string text = p.Length > 1 ? p[1] : string.Empty;
        Host.Guard(() =>
        {
            field.text = text;
            field.onEndEdit.Invoke(text);
        });
        return string.Empty;
    }

    string Pick(string rest)
    {
        string[] p = rest.Split(' ');
        GameObject go = FindActive(p[0]);
        Dropdown dropdown = go.GetComponent<Dropdown>();
        if (dropdown == null)
        {
            return "error: no dropdown at " + p[0];
        }
        int value = int.Parse(p[1]);
        Host.Guard(() => dropdown.value = value);
        return string.Empty;
    }

    string Drag(string rest)
    {
        string[] p = rest.Split(' ');
        GameObject from = FindActive(p[0]);
        GameObject to = FindActive(p[1]);
        // The tile is the object at FROM or the first draggable below it (a cell or slot holds it).
        GameObject tile = FindDraggable(from.transform);
        if (tile == null)
        {
            return "error: no tile at " + p[0];
        }
        ExecuteEvents.Execute(tile, EventAt(tile), ExecuteEvents.beginDragHandler);
        PointerEventData data = EventAt(to);
        ExecuteEvents.Execute(tile, data, ExecuteEvents.dragHandler);
        ExecuteEvents.ExecuteHierarchy(to, data, ExecuteEvents.dropHandler);
        ExecuteEvents.Execute(tile, data, ExecuteEvents.endDragHandler);
        return string.Empty;
    }

    string Pull(string path)
    {
        ScrollRect scroll = FindActive(path).GetComponent<ScrollRect>();
        if (scroll == null)
        {
            return "error: no scroll view at " + path;
        }
        // The finger pulls the content 150 px down over 5 frames and lets go; it springs back over 5.
        Vector2 start = scroll.content.anchoredPosition;
        for (int i = 1; i <= 10; i++)
        {
            scroll.content.anchoredPosition = start - new Vector2(0, 30 * (i <= 5 ? i : 10 - i));
            Host.RunFrame();
        }
        return string.Empty;
    }

    string Pinch(string rest)
    {
        // "pinch PATH FACTOR": the pointer enters the object, two fingers 200 px apart across its
        // centre end FACTOR times as far apart over 10 frames, are lifted, and the pointer leaves.
        string[] p = rest.Split(' ');
        GameObject go = FindActive(p[0]);
        float factor = float.Parse(p[1], CultureInfo.InvariantCulture);
        Vector2 centre = go.transform.position;
        float step = 100 * (factor - 1) / 10;
        ExecuteEvents.ExecuteHierarchy(go, EventAt(go), ExecuteEvents.pointerEnterHandler);
        for (int i = 1; i <= 10; i++)
        {
            float half = 100 + step * i;
            Input.Current = new Touch[]
            {
                new Touch { position = centre - new Vector2(half, 0), deltaPosition = new Vector2(-step, 0) },
                new Touch { position = centre + new Vector2(half, 0), deltaPosition = new Vector2(step, 0) },
            };
            Host.RunFrame();
        }
        Input.Current = new Touch[0];
        Host.RunFrame();
        ExecuteEvents.ExecuteHierarchy(go, EventAt(go), ExecuteEvents.pointerExitHandler);
        return string.Empty;
    }

    static GameObject FindDraggable(Transform t)
    {
        if (!t.gameObject.activeInHierarchy)
        {
            return null;
        }
        if (t.GetComponent<IBeginDragHandler>() != null)
        {
            return t.gameObject;
        }
        foreach (Transform child in t)
        {
            GameObject found = FindDraggable(child);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>Every active screen, panel and popup, then the path and text of every active Text and InputField.</summary>
    public string Show()
    {
        StringBuilder sb = new StringBuilder();
        List<string> popups = new List<string>();
        List<string> texts = new List<string>();
        foreach (GameObject root in Host.Roots)
        {
            if (root.activeInHierarchy)
            {
                Collect(root.transform, root.name, popups, texts);
            }
        }
        List<string> screens = new List<string>();
        foreach (GameObject root in Host.Roots)
        {
            if (root.activeSelf)
            {
                screens.Add(root.name);
            }
        }
        sb.Append("screens: ").Append(string.Join(", ", screens)).Append('\n');
        foreach (string s in popups)
        {
            sb.Append("popup: ").Append(s).Append('\n');
        }
        foreach (string s in texts)
        {
            sb.Append(s).Append('\n');
        }
        return sb.ToString();
    }

    void Collect(Transform t, string path, List<string> popups, List<string> texts)
    {
        foreach (MonoBehaviour m in t.GetComponents<MonoBehaviour>())
        {
            string type = m.GetType().Name;
            if (type.EndsWith("Popup") || type == "Toast")
            {
                popups.Add(path + " (" + type + ")");
            }
        }
        Text text = t.GetComponent<Text>();
        if (text != null && !string.IsNullOrEmpty(text.text))
        {
            texts.Add(path + ": " + OneLine(text.text));
        }
        InputField field = t.GetComponent<InputField>();
        if (field != null)
        {
            texts.Add(path + " [input]: " + OneLine(field.text));
        }
        foreach (Transform child in t)
        {
            if (child.gameObject.activeSelf)
            {
                Collect(child, path + "/" + child.name, popups, texts);
            }
        }
    }

    static string OneLine(string s)
    {
        return s.Replace("\r", "").TrimEnd('\n').Replace("\n", " | ");
    }

    // ---- finding objects ----

    /// <summary>
    /// The object at a slash-separated path of names from a scene root; "Name[2]" picks the third
    /// child of that name (rows made from one prefab share a name); "*" stands for any one name
    /// (the first path that matches wins, e.g. GameScreen/Tray/*/E is the first E in the tray).
    /// </summary>
    public static GameObject Find(string path)
    {
        Transform found = FindFrom(RootTransforms(), path.Split('/'), 0);
        return found == null ? null : found.gameObject;
    }

    static Transform FindFrom(IEnumerable<Transform> candidates, string[] names, int at)
    {
        string name = names[at];
        int index = 0;
        int open = name.LastIndexOf('[');
        if (open > 0 && name.EndsWith("]") && int.TryParse(name.Substring(open + 1, name.Length - open - 2), out index))
        {
            name = name.Substring(0, open);
        }
        int seen = 0;
        foreach (Transform t in candidates)
        {
            if (name != "*" && t.name != name)
            {
                continue;
            }
            if (name != "*" && seen++ != index)
            {
                continue;
            }
            if (at == names.Length - 1)
            {
                return t;
            }
            Transform found = FindFrom(Children(t), names, at + 1);
            if (found != null || name != "*")
            {
                return found;
            }
        }
        return null;
    }

    static IEnumerable<Transform> RootTransforms()
    {
        foreach (GameObject go in Host.Roots)
        {
            yield return go.transform;
        }
    }

    static IEnumerable<Transform> Children(Transform t)
    {
        List<Transform> list = new List<Transform>();
        foreach (Transform c in t)
        {
            list.Add(c);
        }
        return list;
    }

    static GameObject FindActive(string path)
    {
        GameObject go = Find(path);
        if (go == null)
        {
            throw new ArgumentException("no object at " + path);
        }
        if (!go.activeInHierarchy)
        {
            throw new ArgumentException("not active: " + path);
        }
        return go;
    }

    static PointerEventData EventAt(GameObject go)
    {
        PointerEventData data = new PointerEventData(null);
        data.position = go.transform.position;
        return data;
    }
}
