/*
 * The host example: does Unity's and the phone's part, no more. It sets the data folder that
 * PlayerPrefs keep their file in, instantiates the root layout as Unity loads the scene, steps
 * frames, feeds the pointer and prints the screen as text. One command a line on standard input,
 * '#' starts a comment:
 *   tap NAME | tap X Y      press, release and click on an object (or at a screen point)
 *   press X Y | move X Y | release X Y
 *   wait SECONDS            run that many seconds of frames
 *   show                    print each active object with a non-empty Text
 * Option --data DIR is the folder for PlayerPrefs (default ./data).
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        string data = "data";
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--data")
            {
                data = args[i + 1];
            }
        }
        Boot(data);
        string line;
        while ((line = Console.In.ReadLine()) != null)
        {
            Run(line);
        }
        Quit();
        return 0;
    }

    public static void Boot(string dataFolder)
    {
        Directory.CreateDirectory(dataFolder);
        Application.persistentDataPath = Path.GetFullPath(dataFolder);
        UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Scene"));
        Engine.Step();
    }

    /// <summary>As Unity does when the program quits: the PlayerPrefs are written.</summary>
    public static void Quit()
    {
        PlayerPrefs.Save();
    }

    public static void Run(string line)
    {
        int hash = line.IndexOf('#');
        if (hash >= 0)
        {
            line = line.Substring(0, hash);
        }
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        switch (words[0])
        {
            case "tap":
                Vector2 point;
                if (words.Length == 3 && IsNumber(words[1]))
                {
                    point = new Vector2(Number(words[1]), Number(words[2]));
                }
                else
                {
                    GameObject target = FindTappable(words[1]);
                    if (target == null)
                    {
                        Console.WriteLine("no active object to tap: " + words[1]);
                        return;
                    }
                    point = target.transform.position;
                }
                Engine.Press(point.x, point.y);
                Engine.Step();
                Engine.Release(point.x, point.y);
                Engine.Step();
                break;
            case "press":
                Engine.Press(Number(words[1]), Number(words[2]));
                Engine.Step();
                break;
            case "move":
                Engine.Move(Number(words[1]), Number(words[2]));
                Engine.Step();
                break;
            case "release":
                Engine.Release(Number(words[1]), Number(words[2]));
                Engine.Step();
                break;
            case "wait":
                Engine.Run(Number(words[1]));
                break;
            case "show":
                foreach (string shown in Show())
                {
                    Console.WriteLine(shown);
                }
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    /// <summary>Each active object with a non-empty Text, as "path @x,y: text"; one shrunk to nothing is not seen.</summary>
    public static List<string> Show()
    {
        var lines = new List<string>();
        foreach (GameObject obj in ActiveObjects())
        {
            Text text = obj.GetComponent<Text>();
            Vector3 scale = obj.transform.lossyScale;
            if (text != null && text.enabled && !string.IsNullOrEmpty(text.text) && scale.x != 0 && scale.y != 0)
            {
                Vector3 p = obj.transform.position;
                lines.Add(string.Format(CultureInfo.InvariantCulture, "{0} @{1:0},{2:0}: {3}",
                    PathOf(obj.transform), p.x, p.y, text.text.Replace("\n", "\\n")));
            }
        }
        return lines;
    }

    /// <summary>The active object called NAME, or whose path ends in NAME, that carries a trigger.</summary>
    public static GameObject FindTappable(string name)
    {
        return ActiveObjects().LastOrDefault(obj => obj.GetComponent<EventTrigger>() != null
            && (obj.name == name || PathOf(obj.transform).EndsWith("/" + name)));
    }

    static IEnumerable<GameObject> ActiveObjects()
    {
        foreach (GameObject root in Engine.Roots)
        {
            foreach (GameObject obj in Walk(root.transform))
            {
                yield return obj;
            }
        }
    }

    static IEnumerable<GameObject> Walk(Transform trans)
    {
        if (!trans.gameObject.activeSelf)
        {
            yield break;
        }
        yield return trans.gameObject;
        for (int i = 0; i < trans.childCount; i++)
        {
            foreach (GameObject obj in Walk(trans.GetChild(i)))
            {
                yield return obj;
            }
        }
    }

    static string PathOf(Transform trans)
    {
        return trans.parent == null ? trans.name : PathOf(trans.parent) + "/" + trans.name;
    }

    static bool IsNumber(string word)
    {
        return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out _);
    }

    static float Number(string word)
    {
        return float.Parse(word, NumberStyles.Float, CultureInfo.InvariantCulture);
    }
}
