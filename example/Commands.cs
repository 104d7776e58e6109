using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The typed commands of the start, one a line: wait, click, drop, key, mouse and show.
/// </summary>
public static class Commands
{
    static Type FindType(string name)
    {
        // The name is tried in GameManager's assembly, then in UILabel's, then with "UnityEngine."
        // in front, so "Camera" still finds a camera; an unknown name throws ArgumentException,
        // which Program prints.
        return typeof(GameManager).Assembly.GetType(name) ?? typeof(UILabel).Assembly.GetType(name)
            ?? typeof(UILabel).Assembly.GetType("UnityEngine." + name) ?? throw new ArgumentException("No component " + name);
    }

    /// <summary>
    /// The n-th (from 0) active object carrying the component, in the order they were made.
    /// </summary>
    public static GameObject Find(string component, int n)
    {
        Type type = FindType(component);
        List<GameObject> found = new List<GameObject>();
        foreach (Component c in UnityEngine.Object.FindObjectsOfType<Component>())
        {
            // Contains stops an object that carries two matching components from being counted
            // twice.
            if (type.IsInstanceOfType(c) && !found.Contains(c.gameObject))
                found.Add(c.gameObject);
        }
        if (n >= found.Count)
            throw new ArgumentException("There are " + found.Count + " active " + component);
        return found[n];
    }

    public static void Run(string line, TextWriter output)
    {
        // A null separator splits on any whitespace, and RemoveEmptyEntries drops the empty
        // pieces, so a blank line gives no words and does nothing.
        string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
            return;
        switch (w[0])
        {
            case "wait":
                // "wait 1.5" runs Math.Round(1.5 * 60) = 90 frames; the invariant culture makes
                // the dot the decimal point on every system.
                Engine.Run(float.Parse(w[1], CultureInfo.InvariantCulture));
                break;
            case "click":
                // The optional fourth word chooses which object gets the message, and the first
                // one gets it when the word is left out; a missing second or third word throws
                // IndexOutOfRangeException, which Program catches.
                Find(w[1], w.Length > 3 ? int.Parse(w[3]) : 0).SendMessage(w[2]);
                Engine.Step();
                break;
            case "drop":
                GameObject item = Find(w[1], int.Parse(w[2]));
                // The target has to be hovered before the two drag messages, because OnDragEnd
                // passes UICamera.hoveredObject as the surface the item is dropped on.
                UICamera.hoveredObject = Find(w[3], int.Parse(w[4]));
                item.SendMessage("OnDragStart");
                item.SendMessage("OnDragEnd");
                UICamera.hoveredObject = null;
                Engine.Step();
                break;
            case "key":
                KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1]);
                // The key is held for exactly one Step, so the game sees it pressed during that
                // frame.
                Input.PressKey(key);
                Engine.Step();
                Input.ReleaseKey(key);
                break;
            case "mouse":
                // The mouse stays held at x y until "mouse up", and no frame is run.
                if (w[1] == "up")
                    Input.ReleaseMouse();
                else
                    Input.HoldMouse(new Vector2(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture)));
                break;
            case "show":
                Show(output);
                break;
            default:
                throw new ArgumentException("Unknown command " + w[0]);
        }
    }

    /// <summary>
    /// Each active UILabel, UIProgressBar and named UISprite under UI Root as "path: value", then
    /// how many active objects carry each tag.
    /// </summary>
    static void Show(TextWriter output)
    {
        foreach (UIRoot root in UIRoot.list)
        {
            foreach (Transform child in root.transform)
                ShowWidgets(child, child.name, output);
        }
        SortedDictionary<string, int> tags = new SortedDictionary<string, int>();
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            if (t.tag != "Untagged")
                tags[t.tag] = tags.TryGetValue(t.tag, out int n) ? n + 1 : 1;
        }
        List<string> counts = new List<string>();
        foreach (KeyValuePair<string, int> pair in tags)
            counts.Add(pair.Key + " " + pair.Value);
        output.WriteLine("tags: " + string.Join(", ", counts));
    }

    static void ShowWidgets(Transform t, string path, TextWriter output)
    {
        if (!t.gameObject.activeSelf)
            return;
        UILabel label = t.GetComponent<UILabel>();
        UIProgressBar bar = t.GetComponent<UIProgressBar>();
        UISprite sprite = t.GetComponent<UISprite>();
        if (label != null)
            output.WriteLine(path + ": " + label.text);
        if (bar != null)
            output.WriteLine(path + ": " + bar.value.ToString("0.##", CultureInfo.InvariantCulture));
        if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName))
            output.WriteLine(path + ": " + sprite.spriteName);
        foreach (Transform child in t)
            ShowWidgets(child, path + "/" + child.name, output);
    }
}
