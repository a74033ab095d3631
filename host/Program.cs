// The start: does the engine's part for the game's scripts. It builds the scenes (Scenes), loads
// the menu and runs one command a line from standard input (Commands) until the input ends.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length != 1)
        {
            Console.WriteLine("usage: dotnet run --project host -- DATA_FOLDER < commands");
            return 1;
        }
        Directory.CreateDirectory(args[0]);
        Application.persistentDataPath = Path.GetFullPath(args[0]);

        Scenes.Install();
        Commands.Load("2.0_Menu-c#");

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Commands read from a file or pipe are echoed, so the output reads as a transcript.
            if (Console.IsInputRedirected && line.Trim().Length > 0)
            {
                Console.WriteLine("> " + line.Trim());
            }
            Commands.Run(line);
        }
        return 0;
    }
}
