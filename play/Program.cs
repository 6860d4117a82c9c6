// The start: builds the scene, shows the main menu and reads typed commands, one a line, until quit.
// Saves are kept in $PLAYERPREFS, or in PlayerPrefs.json in the user's local data folder.
using System;
using System.IO;
using UnityEngine;

static class Program
{
    static void Main()
    {
        string prefs = Environment.GetEnvironmentVariable("PLAYERPREFS")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "fighter-standin", "PlayerPrefs.json");
        Debug.Sink = Console.WriteLine;
        Host.Start(prefs);
        Host.Wait(0.5f);
        Console.WriteLine(Host.Help);
        Console.WriteLine(Host.State());
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string output = Host.Run(line);
            if (output != "") Console.WriteLine(output);
        }
        if (!Engine.QuitRequested) Application.Quit();
    }
}
