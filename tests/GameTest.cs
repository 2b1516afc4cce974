using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from empty PlayerPrefs and a fresh load of the example's scenes, and plays
/// through the same commands the example reads.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        Debug.Echo = false;
        PlayerLoop.Reset();
        PlayerPrefs.DeleteAll();
        Debug.Logs.Clear();
        Random.InitState(7);
        Scenes.Register();
    }

    /// <summary>Loads scene 1 "Game" and lets its start-up run (0.2 s) with the sticks let go.</summary>
    protected static void LoadGame()
    {
        SceneManager.LoadScene(1);
        PlayerLoop.Step();
        Do("stick 0 0");
        Do("swim 0");
        Do("wait 0.2");
    }

    /// <summary>Loads the game, presses start and waits until the fade is over.</summary>
    protected static void StartGame()
    {
        LoadGame();
        Do("press Managers StartGame");
        Do("wait 3");
    }

    /// <summary>A returning player: the tutorial is done.</summary>
    protected static void StartInTown()
    {
        PlayerPrefs.SetInt("TutorialFinished", 1);
        StartGame();
    }

    /// <summary>Runs one example command; a line the example refuses fails the test.</summary>
    protected static void Do(string command)
    {
        string output = Commands.Run(command);
        Assert.True(output == null || !output.StartsWith("error"), command + ": " + output);
    }

    protected static string Show(string objectName, string path) => Commands.Run("show " + objectName + " " + path);

    protected static GameObject Object(string name) =>
        PlayerLoop.AllObjects.Where(o => o.name == name).OrderBy(o => o.activeInHierarchy ? 0 : 1).First();

    protected static T Get<T>(string name) => Object(name).GetComponent<T>();

    protected static bool Logged(string text) => Debug.Logs.Any(l => l.Contains(text));
}
