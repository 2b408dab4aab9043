// The start: a console program doing Unity's part and no more. It builds each scene from the game's
// own classes (Scenes), runs frames and passes typed commands on, one a line:
//   set FIELD VALUE      a GameInfo field, as the mode menu would set it
//   load SCENE           Application.LoadLevel
//   click OBJECT METHOD [ARGS]   a tap on the named object: that method of its component
//   wait SECONDS         runs frames for that much game time
//   join NAME [SIZE BET] / leave NAME   another client's player joins (outside a room, in a room
//                        of its own for SIZE players and that bet) or leaves (Photon stand-in)
//   prop NAME KEY VALUE  another client sets an integer custom property on a player of the room
// Every command but set and wait is followed by a second of play; then the screen is printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    public const float FrameLength = 0.05f;
    public static readonly List<string> Problems = new List<string>();

    static void Main(string[] args)
    {
        Start(args.Length > 0 ? int.Parse(args[0]) : Environment.TickCount);
        Console.WriteLine("commands: set FIELD VALUE | load SCENE | click OBJECT METHOD [ARGS] | wait SECONDS | join NAME [SIZE BET] | leave NAME | prop NAME KEY VALUE");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "" || line.StartsWith("#")) continue;
            if (Console.IsInputRedirected) Console.WriteLine("> " + line);
            string message;
            try { message = Run(line); }
            catch (Exception e) { message = e.GetBaseException().Message; }
            if (message != null) Console.WriteLine(message);
            Console.Write(Screen());
        }
    }

    public static void Start(int seed)
    {
        Engine.Reset();
        Problems.Clear();
        UnityEngine.Random.InitState(seed);
        Engine.SceneBuilder = Scenes.Build;
        Application.logMessageReceived -= Record;
        Application.logMessageReceived += Record;
    }

    static void Record(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Error || type == LogType.Exception)
            Problems.Add(type + ": " + condition + " " + stackTrace.Split('\n')[0].Trim());
    }

    public static void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / FrameLength); i++) Engine.Frame(FrameLength);
    }

    /// <summary>Runs one command; returns what went wrong with it, or null.</summary>
    public static string Run(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (w[0])
        {
            case "set":
                FieldInfo f = typeof(GameInfo).GetField(w[1]);
                if (f == null) return "GameInfo has no " + w[1];
                f.SetValue(null, f.FieldType == typeof(string[]) ? w[2].Split(',')
                    : f.FieldType.IsEnum ? Enum.Parse(f.FieldType, w[2]) : Convert.ChangeType(w[2], f.FieldType, CultureInfo.InvariantCulture));
                return null;
            case "wait":
                Wait(float.Parse(w[1], CultureInfo.InvariantCulture));
                return null;
            case "load":
                Application.LoadLevel(w[1]);
                break;
            case "click":
                string failed = Click(w[1], w[2], w.Skip(3).ToArray());
                if (failed != null) return failed;
                break;
            case "join":
                if (PhotonServer.Join(w[1], w.Length > 2 ? int.Parse(w[2]) : 2, w.Length > 3 ? int.Parse(w[3]) : 0) == null) return w[1] + " can't join: the room is closed or full";
                break;
            case "leave":
                PhotonServer.Leave(w[1]);
                break;
            case "prop":
                if (PhotonServer.SetProperty(w[1], w[2], int.Parse(w[3])) == null) return "no " + w[1] + " in the room";
                break;
            default:
                return "unknown command " + w[0];
        }
        Wait(1f);
        return null;
    }

    /// <summary>
    /// A tap on the named object: the method on the first of its components that has it.
    /// OnMouseDown reaches an object only while its Collider is on.
    /// </summary>
    public static string Click(string objectName, string method, params string[] args)
    {
        GameObject target = GameObject.Find(objectName);
        if (target == null) return "no " + objectName + " on screen";
        Collider collider = target.GetComponent<Collider>();
        if (method == "OnMouseDown" && collider != null && !collider.enabled) return null;
        foreach (Component c in target.GetComponents<Component>())
            if (Engine.Send(c, method, args)) return null;
        return objectName + " has no " + method + " taking " + args.Length;
    }

    /// <summary>What the screen shows: the scene, the board, the labels and images, RPCs sent, errors.</summary>
    public static string Screen()
    {
        StringBuilder s = new StringBuilder();
        s.AppendLine($"== {Application.loadedLevelName}  t={Time.time:0.00}s  coins {GameInfo.CoinAmount}");
        GameManager gm = GameManager.Instance;
        if (gm)
        {
            s.AppendLine($"  turn: seat {gm.MyPlayerID}  status {gm.status}  rolls [{string.Join(" ", gm.RolledNumbers.Where(n => n > 0))}]");
            foreach (Player p in gm.players)
                if (p.gameObject.activeSelf && p.currentPosOfUnit != null)
                    s.AppendLine($"  seat {p.PlayerID}{(p.isBot ? " (bot)" : "")}: tokens {string.Join(" ", p.currentPosOfUnit)}  offered [{string.Join(" ", p.flashedUnitIDList)}]");
        }
        foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
            if (t.enabled && t.text != "") s.AppendLine($"  {t.name}: {t.text}");
        foreach (UILabel l in UnityEngine.Object.FindObjectsOfType<UILabel>())
            if (l.text != "") s.AppendLine($"  {l.name}: {l.text}");
        foreach (Image i in UnityEngine.Object.FindObjectsOfType<Image>())
            if (i.enabled && (i.sprite != null || i.color.a < 1f)) s.AppendLine($"  {i.name}: {(i.sprite != null ? i.sprite.name : "image")}{(i.color.a < 1f ? " (faded)" : "")}");
        // the label that the shop's GUI draws
        if (OpenIABTest.instance)
            s.AppendLine("  shop: " + typeof(OpenIABTest).GetField("_label", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(OpenIABTest.instance));
        foreach (string rpc in PhotonServer.Sent) s.AppendLine("  sent to others: " + rpc);
        PhotonServer.Sent.Clear();
        foreach (string problem in Problems) s.AppendLine("  " + problem);
        Problems.Clear();
        return s.ToString();
    }
}
