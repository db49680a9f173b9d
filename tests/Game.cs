using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the example's scene 0 afresh: its own PlayerPrefs file, a fixed seed, the
// game's static state as at a new start, and the console captured.
public abstract class Game : IDisposable
{
    readonly StringWriter output = new StringWriter();
    readonly string prefs = Path.GetTempFileName();
    protected int seed = 1;

    protected string Output => output.ToString();
    protected static Player Player => Player.instance;
    protected static LevelManager Level => LevelManager.instance;

    protected void Start(params string[] saved)
    {
        File.WriteAllLines(prefs, saved);
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", prefs);
        Console.SetOut(output);
        LevelManager.gamePaused = true;
        LevelManager.gameOver = false;
        SocialManager.loginSuccessful = false;
        CharacterProfiles.firstRan = true;
        CharacterProfiles.characterDetails.Clear();
        Time.timeScale = 1;
        AudioListener.volume = 1;
        UnityEngine.Random.InitState(seed);
        Program.Start();
    }

    // A run with the tutorial done, under way with the HUD shown.
    protected void StartRunning(params string[] saved)
    {
        Start(saved.Length > 0 ? saved : new[] { "tutorialComplete=1" });
        Run("key Space", "wait 4");
    }

    protected static void Run(params string[] lines)
    {
        foreach (string line in lines)
            Program.Run(line);
    }

    // Runs frames until the condition holds; false if it doesn't within the time.
    protected static bool Until(Func<bool> condition, float seconds = 30)
    {
        for (int frame = 0; frame < seconds * 60; frame++)
        {
            if (condition())
                return true;
            Engine.RunFrame();
        }
        return condition();
    }

    // The run ends this long after now: the summary shows then, not before.
    protected static void SummaryAfter(float seconds)
    {
        Run("wait " + (seconds - 0.1f));
        Assert.False(Shown("Game Summary"));
        Run("wait 0.2");
        Assert.True(Shown("Game Summary"));
    }

    protected static GameObject Find(string name) => Program.Find(name);
    protected static string Text(string name) => Find(name).GetComponent<Text>().text;
    protected static bool Shown(string name) => Find(name).activeInHierarchy;
    protected static bool Animating(string condition) => Player.GetComponent<Animator>().GetBool(condition);
    protected string Saved => File.ReadAllText(prefs);

    public void Dispose()
    {
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        File.Delete(prefs);
    }
}
