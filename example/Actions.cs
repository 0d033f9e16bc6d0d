using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Typed actions standing in for the touch screen and the phone, one a line, shared by the start
/// program and the tests: tap PATH, key KEY, background, foreground, wait SECONDS, look, quit.
/// A PATH is the object names from the root joined by "/"; a name shared by several siblings
/// gets "#k" (1-based among them), e.g. "UI/Shop/Container/Scroll/Items/Item(Clone)#2/BtnBuy".
/// </summary>
public static class Actions
{
    public enum ClockMode { Test, RealTime }

    /// <summary>
    /// Test: a frame is 1/30 s and `wait` steps frames without sleeping.
    /// RealTime: a frame steps the real time elapsed (about 60 a second) and `wait` lets real time pass.
    /// </summary>
    public static ClockMode Clock = ClockMode.Test;

    public const string Help = "actions: tap PATH | key KEY | background | foreground | wait SECONDS | look | quit  (# comment)";

    static readonly Stopwatch watch = Stopwatch.StartNew();
    static double last;

    /// <summary>Runs one action line; returns what it printed (also written to the console).</summary>
    public static string Do(string line)
    {
        string output = Run((line ?? "").Trim());
        if (output.Length > 0)
            Console.WriteLine(output);
        return output;
    }

    static string Run(string line)
    {
        if (line.Length == 0 || line.StartsWith("#"))
            return "";
        int sp = line.IndexOf(' ');
        string verb = sp < 0 ? line : line.Substring(0, sp);
        string arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
        switch (verb)
        {
            case "tap":
                return Tap(arg);
            case "key":
                KeyCode key;
                if (!Enum.TryParse(arg, true, out key))
                    break;
                Input.PressKey(key);
                return "";
            case "background":
            case "foreground":
                PlayerLoop.SendApplicationPause(verb == "background");
                return "";
            case "wait":
                float s;
                if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out s))
                    break;
                Wait(s);
                return "";
            case "look":
                return string.Join("\n", Look());
            case "quit":
                PlayerLoop.SendApplicationQuit();
                return "";
        }
        return Help;
    }

    /// <summary>Lets that many seconds pass while frames run (see Clock).</summary>
    public static void Wait(float seconds)
    {
        if (Clock == ClockMode.Test)
        {
            for (int i = (int)Math.Round(seconds * 30); i > 0; i--)
                PlayerLoop.Step(1f / 30);
            return;
        }
        double end = watch.Elapsed.TotalSeconds + seconds;
        while (watch.Elapsed.TotalSeconds < end)
            Frame();
    }

    /// <summary>Runs one frame: 1/30 s in test mode; in real-time mode the time since the last frame, at most ~60 a second.</summary>
    public static void Frame()
    {
        if (Clock == ClockMode.Test)
        {
            PlayerLoop.Step(1f / 30);
            return;
        }
        double now = watch.Elapsed.TotalSeconds;
        if (now - last < 1 / 60.0)
        {
            Thread.Sleep((int)Math.Ceiling((1 / 60.0 - (now - last)) * 1000));
            now = watch.Elapsed.TotalSeconds;
        }
        float dt = (float)Math.Min(now - last, 1 / 3.0);
        last = now;
        PlayerLoop.Step(dt);
    }

    /// <summary>Pointer down, up and click on the object at PATH, each to the first object up from it that handles it.</summary>
    static string Tap(string path)
    {
        var go = Find(path);
        if (go == null || !go.activeInHierarchy)
            return "tap went nowhere: " + path + (go == null ? " not found" : " is inactive");
        var es = EventSystem.current;
        if (es == null || !es.isActiveAndEnabled)
            return "tap went nowhere: the EventSystem is off";
        Vector2 pos = go.transform.position;
        var data = new PointerEventData(es) { position = pos, pressPosition = pos };
        bool hit = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler) != null;
        hit |= ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerUpHandler) != null;
        hit |= ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerClickHandler) != null;
        return hit ? "" : "tap went nowhere: nothing at " + path + " takes taps";
    }

    /// <summary>The object at PATH (active or not), or null.</summary>
    public static GameObject Find(string path)
    {
        GameObject cur = null;
        foreach (var part in path.Split('/'))
        {
            var kids = Named(cur);
            var hit = kids.FirstOrDefault(k => k.Key == part);
            if (hit.Value == null)
                hit = kids.FirstOrDefault(k => k.Value.name == part);
            if (hit.Value == null)
                return null;
            cur = hit.Value;
        }
        return cur;
    }

    /// <summary>The PATH of an object, as look prints it.</summary>
    public static string PathOf(GameObject go)
    {
        var parent = go.transform.parent == null ? null : go.transform.parent.gameObject;
        string name = Named(parent).First(k => k.Value == go).Key;
        return parent == null ? name : PathOf(parent) + "/" + name;
    }

    /// <summary>The screen: each active object that shows a text, a colour or a value, or takes taps, one a line.</summary>
    public static List<string> Look()
    {
        var lines = new List<string>();
        foreach (var kv in Named(null))
            Walk(kv.Value, kv.Key, lines);
        return lines;
    }

    static void Walk(GameObject go, string path, List<string> lines)
    {
        if (!go.activeInHierarchy)
            return;
        string what = Describe(go);
        if (what.Length > 0)
            lines.Add(path + what);
        foreach (var kv in Named(go))
            Walk(kv.Value, path + "/" + kv.Key, lines);
    }

    static string Describe(GameObject go)
    {
        var sb = new StringBuilder();
        var inv = CultureInfo.InvariantCulture;
        var text = go.GetComponent<Text>();
        if (text != null && !string.IsNullOrEmpty(text.text))
            sb.Append("  \"").Append(text.text.Replace("\n", "\\n")).Append('"');
        var img = go.GetComponent<Image>();
        if (img != null)
        {
            var c = img.color;
            if (c.a > 0 && (c.r != 1 || c.g != 1 || c.b != 1 || c.a != 1 || img.fillAmount < 1))
            {
                sb.Append("  #").Append(Byte(c.r)).Append(Byte(c.g)).Append(Byte(c.b));
                if (c.a != 1)
                    sb.Append(" a").Append(c.a.ToString("0.##", inv));
                if (img.fillAmount < 1)
                    sb.Append(" fill ").Append(img.fillAmount.ToString("0.##", inv));
            }
        }
        var slider = go.GetComponent<Slider>();
        if (slider != null)
            sb.Append("  ").Append(slider.value.ToString("0.##", inv)).Append('/').Append(slider.maxValue.ToString("0.##", inv));
        if (go.GetComponents<Component>().Any(c => c is IPointerDownHandler || c is IPointerUpHandler
            || c is IPointerClickHandler || c is IPointerEnterHandler || c is IPointerExitHandler))
            sb.Append("  [tap]");
        return sb.ToString();
    }

    static string Byte(float v)
    {
        return Mathf.RoundToInt(Mathf.Clamp01(v) * 255).ToString("X2");
    }

    /// <summary>The children of parent (the roots for null), each with its path name.</summary>
    static List<KeyValuePair<string, GameObject>> Named(GameObject parent)
    {
        var kids = new List<GameObject>();
        if (parent == null)
            kids.AddRange(PlayerLoop.Roots);
        else
            for (int i = 0; i < parent.transform.childCount; i++)
                kids.Add(parent.transform.GetChild(i).gameObject);
        var named = new List<KeyValuePair<string, GameObject>>();
        foreach (var g in kids)
        {
            var same = kids.FindAll(k => k.name == g.name);
            named.Add(new KeyValuePair<string, GameObject>(same.Count > 1 ? g.name + "#" + (same.IndexOf(g) + 1) : g.name, g));
        }
        return named;
    }
}
