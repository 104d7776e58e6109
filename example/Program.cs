using System;
using UnityEngine;

/// <summary>
/// Plays the Unity player's part: loads the Intro scene, then runs the commands typed on standard
/// input until "quit", the end of the input or the game's own quit.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Start();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try
            {
                Commands.Run(line, Console.Out);
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine(e.Message);
            }
        }
        if (!Engine.QuitRequested)
            Application.Quit();
    }
}
