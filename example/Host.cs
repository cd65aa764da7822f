using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The phone's part: starts the game, then turns typed commands into touches, time and network
/// changes, and reads the screen back.
/// </summary>
public static class Host
{
    public const float FrameTime = 1f / 60;

    public static void Start()
    {
        string host = new Uri(NetworkService.MsgUrl).Host;
        if (!Engine.Servers.ContainsKey(host)) Engine.Servers[host] = new GameServer().Handle;
        Scenes.Register();
        Engine.LoadScene((int)SceneIndex.Login);
        Engine.Frame(FrameTime);
    }

    /// <summary>Runs one command line; show returns the screen's lines, the others what went wrong, if anything.</summary>
    public static List<string> Run(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        var output = new List<string>();
        if (words.Length == 0) return output;
        switch (words.Length > 1 || words[0] == "show" ? words[0] : string.Empty)
        {
            case "tap":
                if (!Tap(words[1], words.Length > 2 ? int.Parse(words[2]) : 0)) output.Add("no active button or toggle " + line.Substring(4));
                break;
            case "type":
                if (!Type(words[1], words.Length > 2 ? words[2] : string.Empty)) output.Add("no active input field " + words[1]);
                break;
            case "swipe":
                Swipe(words[1]);
                break;
            case "wait":
                Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "show":
                output.AddRange(Show());
                break;
            case "net":
                Engine.NetworkOn = words[1] == "on";
                break;
            default:
                output.Add("commands: tap NAME [N], type NAME TEXT, swipe up|down|left|right, wait SECONDS, show, net on|off");
                break;
        }
        return output;
    }

    static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

    static IEnumerable<GameObject> Active()
    {
        var list = new List<GameObject>();
        foreach (var root in Engine.Roots) Collect(root, list);
        return list;
    }

    static void Collect(GameObject g, List<GameObject> list)
    {
        if (!g.activeSelf) return;
        list.Add(g);
        foreach (Transform c in g.transform) Collect(c.gameObject, list);
    }

    static bool Named(GameObject g, string name) { return g.name == name || PathOf(g.transform).EndsWith("/" + name); }

    public static bool Tap(string name, int n = 0)
    {
        var target = Active().Where(g => Named(g, name) && (g.GetComponent<Button>() != null || g.GetComponent<Toggle>() != null)).Skip(n).FirstOrDefault();
        if (target == null) return false;
        var button = target.GetComponent<Button>();
        if (button != null)
        {
            if (button.interactable) button.onClick.Invoke();
        }
        else
        {
            var toggle = target.GetComponent<Toggle>();
            toggle.isOn = !toggle.isOn;
        }
        Engine.Frame(FrameTime);
        return true;
    }

    public static bool Type(string name, string text)
    {
        var input = Active().Where(g => Named(g, name)).Select(g => g.GetComponent<InputField>()).FirstOrDefault(i => i != null);
        if (input == null) return false;
        input.text = text;
        Engine.Frame(FrameTime);
        return true;
    }

    /// <summary>A drag of 240 pixels from the screen's centre over six frames.</summary>
    public static void Swipe(string direction)
    {
        var center = new Vector2(Engine.ScreenWidth / 2, Engine.ScreenHeight / 2);
        var step = direction == "up" ? new Vector2(0, 40) : direction == "down" ? new Vector2(0, -40)
            : direction == "left" ? new Vector2(-40, 0) : new Vector2(40, 0);
        for (int i = 0; i < 6; i++)
        {
            Engine.Mouse(true, center + step * i);
            Engine.Frame(FrameTime);
        }
        Engine.Mouse(false, center + step * 6);
        Engine.Frame(FrameTime);
    }

    public static void Wait(float seconds)
    {
        for (int i = (int)Math.Round(seconds * 60); i > 0; i--) Engine.Frame(FrameTime);
    }

    /// <summary>One line per active, enabled Text, Image with a sprite, Toggle, InputField and Animator.</summary>
    public static List<string> Show()
    {
        var lines = new List<string>();
        foreach (var g in Active())
        {
            string path = PathOf(g.transform);
            foreach (var c in g.GetComponents<Behaviour>())
            {
                if (!c.enabled) continue;
                if (c is Text) lines.Add(path + ": " + ((Text)c).text.Replace("\n", "\\n"));
                else if (c is Image && ((Image)c).sprite != null) lines.Add(path + ": " + ((Image)c).sprite.name);
                else if (c is Toggle) lines.Add(path + ": " + (((Toggle)c).isOn ? "on" : "off"));
                else if (c is InputField) lines.Add(path + ": " + ((InputField)c).text);
                else if (c is Animator && ((Animator)c).Integers.Any())
                    lines.Add(path + ": " + string.Join(" ", ((Animator)c).Integers.Select(p => p.Key + "=" + p.Value)));
            }
        }
        return lines;
    }
}
