// The host's part: builds and loads a fresh scene, runs frames of fixed length and carries out the
// typed commands (keys, clicks, waiting, pause and resume, state, a panel's contents, quit).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    public const float FrameTime = 1f / 60f;

    public const string Help = "commands: press|hold|release <key>, click <panel> <button> [n], click guide, wait <seconds>, pause, resume, state, show <panel>, quit";

    static Dictionary<FieldInfo, object> statics;

    /// <summary>Builds and loads a fresh scene with the saves in prefsFile (null: fresh saves in memory).</summary>
    public static void Start(string prefsFile)
    {
        PlayerPrefs.UseFile(prefsFile);
        Load();
    }

    /// <summary>Builds and loads a fresh scene on the saves there are, as a new run of the program does.</summary>
    public static void Load()
    {
        Engine.Unload();
        RestoreStatics();
        Debug.Lines.Clear();
        AudioSource.Played.Clear();
        VELMENEX.GSA.Api.Recorded.Clear();
        TJ.DevKit.Vibrator.Vibrations.Clear();
        Scene.Build();
        Engine.Load();
        Engine.Step(FrameTime);
    }

    /// <summary>The game's statics as a fresh process has them, put back before each new scene.</summary>
    static void RestoreStatics()
    {
        var fields = typeof(GameController).Assembly.GetTypes()
            .Where(t => !t.IsGenericTypeDefinition && !t.Name.Contains("<"))
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => !f.IsInitOnly && !f.IsLiteral);
        if (statics == null) statics = fields.ToDictionary(f => f, f => f.GetValue(null));
        foreach (var s in statics) s.Key.SetValue(null, s.Value);
    }

    public static void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / FrameTime) && !Engine.QuitRequested; i++) Engine.Step(FrameTime);
    }

    /// <summary>Carries out one typed command and returns what it has to say.</summary>
    public static string Run(string line)
    {
        string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return "";
        switch (w[0])
        {
            case "press":
            case "hold":
            case "release":
                if (w.Length < 2 || !Enum.TryParse(w[1], true, out KeyCode key)) return "unknown key; keys: " + string.Join(" ", Enum.GetNames(typeof(KeyCode)));
                if (w[0] != "release") Input.Press(key);
                if (w[0] != "hold") Input.Release(key);
                if (w[0] == "press") Engine.Step(FrameTime);
                Engine.Step(FrameTime);
                return "";
            case "click":
                return Click(w.Length > 1 ? w[1] : "", w.Length > 2 ? w[2] : "", w.Length > 3 && int.TryParse(w[3], out int n) ? n : 1);
            case "wait":
                Wait(w.Length > 1 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float s) ? s : 1f);
                return "";
            case "pause":
            case "resume":
                Engine.Pause(w[0] == "pause");
                Engine.Step(FrameTime);
                return "";
            case "state":
                return State();
            case "show":
                return Show(w.Length > 1 ? w[1] : "");
            case "quit":
                Application.Quit();
                return "";
            default:
                return Help;
        }
    }

    static string Click(string owner, string name, int n)
    {
        Button button = FindButton(owner, name, n);
        if (button == null) return "no button " + owner + " " + name + (n > 1 ? " " + n : "");
        if (!button.gameObject.activeInHierarchy || !button.interactable || Blocked(button.transform)) return owner + " " + name + " can't be clicked now";
        try { button.onClick.Invoke(); }
        catch (Exception e) { Debug.LogException(e); }
        Engine.Step(FrameTime);
        return "";
    }

    /// <summary>
    /// A button by behaviour and field name, or by object name inside it: the n-th shown one, or the
    /// first found when none is shown; "guide" is the guide's copy.
    /// </summary>
    public static Button FindButton(string owner, string name, int n = 1)
    {
        if (owner == "guide") return GameObject.Find("GuidePanel").GetComponent<GuideManager>().img.GetComponentInChildren<Button>();
        var found = new List<Button>();
        foreach (Component c in Engine.Components.Where(x => x.GetType().Name == owner && x.gameObject.InScene).ToList())
        {
            object value = c.GetType().GetField(name)?.GetValue(c);
            if (value is Component || value is GameObject)
            {
                found.Add(((value as Component)?.gameObject ?? (GameObject)value).GetComponent<Button>());
                continue;
            }
            var places = new List<GameObject> { c.gameObject };
            places.AddRange(c.GetType().GetFields().Select(f => f.GetValue(c)).OfType<Component>().Select(x => x.gameObject));
            found.AddRange(places.SelectMany(p => Named(p.transform, name)));
        }
        found = found.Where(b => b != null).Distinct().ToList();
        var shown = found.Where(b => b.gameObject.activeInHierarchy).ToList();
        return n <= shown.Count ? shown[n - 1] : n == 1 ? found.FirstOrDefault() : null;
    }

    /// <summary>Taps don't reach a button under a CanvasGroup that blocks no raycasts, or under a disabled GraphicRaycaster.</summary>
    static bool Blocked(Transform t) =>
        t != null && (t.GetComponent<CanvasGroup>()?.blocksRaycasts == false || t.GetComponent<GraphicRaycaster>()?.enabled == false || Blocked(t.parent));

    static IEnumerable<Button> Named(Transform t, string name)
    {
        if (t.name == name && t.GetComponent<Button>() != null) yield return t.GetComponent<Button>();
        foreach (Transform child in t)
            foreach (Button b in Named(child, name)) yield return b;
    }

    public static string State()
    {
        GameData data = GameData.Instance;
        GameController gc = GameController.Instance;
        var panels = Engine.Components.OfType<BasePanel>().Where(p => p.gameObject.activeInHierarchy && !(p is SettingPanel)).Select(p => p.GetType().Name);
        string state = string.Format("panels: {0} | coins {1} | diamonds {2} | energy {3}/8 | level {4} (reached {5}) | player {6}/{7}",
            string.Join(",", panels), data.coinNum, data.diamondNum, data.gameTimes, data.currentLevel, data.currentLevelData, gc.player.Hp, gc.player.HpValue);
        if (gc.enemy != null) state += string.Format(" | enemy {0} {1}/{2}", gc.enemy.Name, gc.enemy.Hp, gc.enemy.HpValue);
        state += " | fight " + gc.player.fightState;
        if (Time.timeScale == 0f) state += " | time frozen";
        GuideManager guide = GameObject.Find("GuidePanel").GetComponent<GuideManager>();
        if (guide.img.gameObject.activeInHierarchy) state += " | guide: " + (guide.handTrans2.gameObject.activeInHierarchy ? guide.handTxt2.text : guide.handTxt.text);
        Transform tip = gc.uiCanvas.Cast<Transform>().LastOrDefault(t => t.name == "Tip(Clone)" && t.gameObject.activeInHierarchy);
        if (tip != null) state += " | tip: " + tip.GetComponentInChildren<Text>().text;
        return state;
    }

    /// <summary>What a shown panel displays: each shown object under it (not one whose image or text is off), indented by depth, with its text.</summary>
    static string Show(string panel)
    {
        Component c = Engine.Components.FirstOrDefault(x => x.GetType().Name == panel && x.gameObject.activeInHierarchy);
        if (c == null) return "no shown panel " + panel;
        var lines = new List<string>();
        void Add(Transform t, int depth)
        {
            foreach (Transform child in t)
            {
                if (!child.gameObject.activeSelf) continue;
                Text text = child.GetComponent<Text>();
                if (child.GetComponent<Graphic>()?.enabled != false)
                    lines.Add(new string(' ', 2 * depth) + child.name + (text != null ? ": " + text.text.Replace("\n", " ") : ""));
                Add(child, depth + 1);
            }
        }
        Add(c.transform, 0);
        return string.Join(Environment.NewLine, lines);
    }
}
