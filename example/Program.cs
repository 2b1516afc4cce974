// The start: registers the scenes, loads the splash scene and plays the game from the commands
// typed on standard input, one a line (see README.md), printing what the game logs as it goes.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene(0);
        PlayerLoop.Step();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (Console.IsInputRedirected)
            {
                Console.WriteLine("> " + line);
            }
            string output = Commands.Run(line);
            if (output != null)
            {
                Console.WriteLine(output);
            }
        }
    }
}
