// The console player: does Unity's part for the headless game (boot, frame loop, touches, clicks, screen).
//
// Usage: dotnet run --project stubs/Player < script
// It boots the engine stand-in with the game's assembly (Game.dll beside it), runs one frame,
// then reads commands from standard input, one a line ('#' starts a comment), until `quit` or
// the end of input (which quits too). Standard output holds only what `screen` prints; errors
// and log lines go to standard error.
//
//   wait S       runs S simulated seconds (60 frames a second); none run while paused
//   tap X Y      touches the screen point of world point (X, Y) through Camera.main, then runs
//                the two frames of the touch (Began, Ended)
//   click PATH   presses the Button or Toggle whose hierarchy path ends with PATH (whole names,
//                "(Clone)" left out): a Button invokes onClick, a Toggle flips isOn. Only an
//                active, interactable one is pressed, and only when the topmost raycast target
//                at its centre is it or lies inside it (else it is covered); none or several
//                matching is an error.
//   screen       prints what a person would see (below)
//   pause        the app goes to the background; resume: it comes back
//   quit         the app quits (it saves) and the player exits
//
// `screen` format: a header line `screen T` (T: simulated seconds since boot), then one line an
// element. First the UI: every active object under each Canvas, depth first, by its path from the
// canvas (names joined with '/', "(Clone)" left out); a subtree under a CanvasGroup of alpha 0 is
// not seen, nor a graphic of alpha 0:
//   text PATH "value"          an enabled Text with non-empty text
//   fill PATH 0.50             an enabled Image filled below 1
//   button PATH                an enabled Button, plus " (disabled)" when not interactable
//   toggle PATH on|off         an enabled Toggle
//   slider PATH 0.25           an enabled Slider and its value
// Then the field: every active object outside the canvases that has an enabled SpriteRenderer
// with a sprite and a colour alpha above 0, or an enabled TextMeshPro:
//   object NAME (x, y)         world position, plus ` "text"` when its TextMeshPro has text
// Numbers have two decimals; in quoted values \ " and line breaks are written \\ \" \n.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Headless;
using UnityEngine.UI;

/// <summary>The headless player.</summary>
public static class Program
{
    private static bool s_Paused;

    public static int Main()
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Engine.Boot(Assembly.Load(new AssemblyName("Game")));
        Engine.Step();
        string line;
        while ((line = Console.In.ReadLine()) != null)
        {
            int hash = line.IndexOf('#');
            string[] words = (hash >= 0 ? line.Substring(0, hash) : line).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            if (words[0] == "quit")
            {
                break;
            }
            try
            {
                Run(words);
            }
            catch (FormatException)
            {
                Error("bad command: " + line.Trim());
            }
            catch (IndexOutOfRangeException)
            {
                Error("bad command: " + line.Trim());
            }
            Console.Out.Flush();
        }
        Engine.Quit();
        return 0;
    }

    private static void Run(string[] words)
    {
        switch (words[0])
        {
            case "wait":
                if (!s_Paused)
                {
                    Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                }
                break;
            case "tap":
                Tap(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                break;
            case "click":
                Click(string.Join(" ", words, 1, words.Length - 1));
                break;
            case "screen":
                PrintScreen();
                break;
            case "pause":
                s_Paused = true;
                Engine.Pause(true);
                break;
            case "resume":
                s_Paused = false;
                Engine.Pause(false);
                break;
            default:
                Error("unknown command: " + words[0]);
                break;
        }
    }

    private static void Error(string message)
    {
        Console.Error.WriteLine("error: " + message);
    }

    #region Touches and clicks

    private static void Tap(float x, float y)
    {
        Camera cam = Camera.main;
        if (s_Paused || cam == null)
        {
            Error(s_Paused ? "tap: the app is paused" : "tap: no main camera");
            return;
        }
        Engine.Touch(cam.WorldToScreenPoint(new Vector3(x, y, 0)));
        Engine.Step();
        Engine.Step();
    }

    private static void Click(string path)
    {
        List<Selectable> matches = new List<Selectable>();
        List<Selectable> active = new List<Selectable>();
        foreach (Selectable s in UnityEngine.Object.FindObjectsOfType<Selectable>(true))
        {
            string full = PathOf(s.transform, null);
            if ((s is Button || s is Toggle) && (full == path || full.EndsWith("/" + path)))
            {
                matches.Add(s);
                if (s.isActiveAndEnabled)
                {
                    active.Add(s);
                }
            }
        }
        if (matches.Count == 0 || active.Count > 1 || (active.Count == 0 && matches.Count > 1))
        {
            Error("click " + path + ": " + (matches.Count == 0 ? "no button or toggle matches" : "several buttons or toggles match"));
            return;
        }
        Selectable target = active.Count == 1 ? active[0] : matches[0];
        if (!target.isActiveAndEnabled || !target.interactable)
        {
            Error("click " + path + ": " + (target.isActiveAndEnabled ? "not interactable" : "not active"));
            return;
        }
        string cover = TopmostAt(target.transform);
        if (cover != null)
        {
            Error("click " + path + ": " + cover);
            return;
        }
        try
        {
            if (target is Button button)
            {
                button.onClick.Invoke();
            }
            else
            {
                ((Toggle)target).isOn = !((Toggle)target).isOn;
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// Null when the topmost raycast target at the centre of t is t or lies inside it, as a touch
    /// there reaches t; else what covers it.
    /// </summary>
    private static string TopmostAt(Transform t)
    {
        EventSystem eventSystem = EventSystem.current;
        PointerEventData data = new PointerEventData(eventSystem);
        data.position = (Vector2)t.position + new Vector2(Screen.width / 2f, Screen.height / 2f);
        List<RaycastResult> hits = new List<RaycastResult>();
        eventSystem.RaycastAll(data, hits);
        if (hits.Count == 0)
        {
            return "no raycast target there";
        }
        for (Transform p = hits[0].gameObject.transform; p != null; p = p.parent)
        {
            if (p == t)
            {
                return null;
            }
        }
        Transform top = hits[0].gameObject.transform;
        return "covered by " + PathOf(top, top.GetComponentInParent<Canvas>().transform);
    }

    #endregion

    #region Screen

    private static void PrintScreen()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("screen " + Num(Time.unscaledTime));
        foreach (Canvas canvas in UnityEngine.Object.FindObjectsOfType<Canvas>(false))
        {
            Transform parent = canvas.transform.parent;
            if (canvas.enabled && (parent == null || parent.GetComponentInParent<Canvas>() == null))
            {
                foreach (Transform child in canvas.transform)
                {
                    WriteUI(sb, child, canvas.transform);
                }
            }
        }
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>(false))
        {
            if (t.parent == null)
            {
                WriteField(sb, t);
            }
        }
        Console.Out.Write(sb.ToString());
    }

    private static void WriteUI(StringBuilder sb, Transform t, Transform canvas)
    {
        CanvasGroup group = t.GetComponent<CanvasGroup>();
        if (!t.gameObject.activeSelf || (group != null && group.enabled && group.alpha <= 0))
        {
            return;
        }
        string path = PathOf(t, canvas);
        Text text = t.GetComponent<Text>();
        if (text != null && text.enabled && text.text.Length > 0 && text.color.a > 0)
        {
            sb.AppendLine("text " + path + " " + Quote(text.text));
        }
        Image image = t.GetComponent<Image>();
        if (image != null && image.enabled && image.fillAmount < 1 && image.color.a > 0)
        {
            sb.AppendLine("fill " + path + " " + Num(image.fillAmount));
        }
        Button button = t.GetComponent<Button>();
        if (button != null && button.enabled)
        {
            sb.AppendLine("button " + path + (button.interactable ? "" : " (disabled)"));
        }
        Toggle toggle = t.GetComponent<Toggle>();
        if (toggle != null && toggle.enabled)
        {
            sb.AppendLine("toggle " + path + (toggle.isOn ? " on" : " off"));
        }
        Slider slider = t.GetComponent<Slider>();
        if (slider != null && slider.enabled)
        {
            sb.AppendLine("slider " + path + " " + Num(slider.value));
        }
        foreach (Transform child in t)
        {
            WriteUI(sb, child, canvas);
        }
    }

    private static void WriteField(StringBuilder sb, Transform t)
    {
        if (!t.gameObject.activeSelf || t.GetComponent<Canvas>() != null)
        {
            return;
        }
        SpriteRenderer sprite = t.GetComponent<SpriteRenderer>();
        TextMeshPro tmp = t.GetComponent<TextMeshPro>();
        bool seen = sprite != null && sprite.enabled && sprite.sprite != null && sprite.color.a > 0;
        if (seen || (tmp != null && tmp.enabled))
        {
            Vector3 p = t.position;
            sb.Append("object " + Name(t) + " (" + Num(p.x) + ", " + Num(p.y) + ")");
            if (tmp != null && tmp.enabled && tmp.text.Length > 0)
            {
                sb.Append(" " + Quote(tmp.text));
            }
            sb.AppendLine();
        }
        foreach (Transform child in t)
        {
            WriteField(sb, child);
        }
    }

    #endregion

    #region Formatting

    /// <summary>Names from below `top` (the scene root when null) down to t, joined with '/'.</summary>
    private static string PathOf(Transform t, Transform top)
    {
        string path = Name(t);
        for (Transform p = t.parent; p != null && p != top; p = p.parent)
        {
            path = Name(p) + "/" + path;
        }
        return path;
    }

    private static string Name(Transform t)
    {
        string name = t.name;
        return name.EndsWith("(Clone)") ? name.Substring(0, name.Length - 7) : name;
    }

    private static string Num(float f)
    {
        return (Math.Abs(f) < 0.005f ? 0f : f).ToString("0.00", CultureInfo.InvariantCulture);
    }

    private static string Quote(string s)
    {
        return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "").Replace("\n", "\\n") + "\"";
    }

    #endregion
}
