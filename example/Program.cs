// The start: builds scene 0 on the Unity stand-in, runs the frames and passes on what the player
// types, one command a line (see README).
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Start();
        string line;
        // Reads until the input ends, when ReadLine gives null; each line is one command.
        while ((line = Console.ReadLine()) != null)
            Run(line);
    }

    public static void Start()
    {
        // Clearing first keeps Scene0.Build at index 0 if Start runs again, since LoadScene(0)
        // looks builders up by position.
        SceneManager.sceneBuilders.Clear();
        SceneManager.sceneBuilders.Add(Scene0.Build);
        SceneManager.LoadScene(0);
        // The first frame loads the scene, the second starts it.
        Engine.RunFrame();
        Engine.RunFrame();
    }

    public static void Run(string line)
    {
        // Splits on whitespace but keeps a double-quoted run as one word without its quotes, so
        // click "Main Menu" Play gives three words.
        string[] words = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray();
        if (words.Length == 0)
            return;
        switch (words[0])
        {
            case "wait":
                // Frames run at 60 a second, so wait 1.5 runs 90 frames; the seconds are rounded
                // to the nearest whole frame.
                for (int i = (int)Math.Round(float.Parse(words[1]) * 60); i > 0; i--)
                    Engine.RunFrame();
                break;
            case "key":
                // The press lands at the start of the next frame and the release at the start of
                // the one after, so the key is down for exactly one frame.
                Input.Press(words[1]);
                Engine.RunFrame();
                Input.Release(words[1]);
                break;
            case "hold":
                Input.Press(words[1]);
                break;
            case "release":
                Input.Release(words[1]);
                break;
            case "click":
                GameObject target = Find(words[1]);
                if (target == null)
                    Console.WriteLine("No object named " + words[1]);
                else
                    target.SendMessage(words[2], words.Length > 3 ? Value(words[3]) : null);
                break;
            case "seed":
                UnityEngine.Random.InitState(int.Parse(words[1]));
                break;
            case "show":
                foreach (Text text in Engine.All<Text>())
                    Console.WriteLine(text.gameObject.name + ": " + text.text);
                break;
            default:
                Console.WriteLine("Commands: wait S, key K, hold K, release K, click OBJECT METHOD [VALUE], seed N, show");
                break;
        }
    }

    // A scene object by name, found even when inactive.
    public static GameObject Find(string name) => Engine.Live.FirstOrDefault(g => g.name == name);

    static object Value(string word)
    {
        // Tried in this order, so "3" becomes an int, "2.5" a float, "true" a bool, the name of a
        // scene object that object, and anything else stays a string.
        if (int.TryParse(word, out int i))
            return i;
        if (float.TryParse(word, out float f))
            return f;
        if (bool.TryParse(word, out bool b))
            return b;
        return (object)Find(word) ?? word;
    }
}
