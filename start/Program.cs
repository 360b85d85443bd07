// The start: does what the Unity player does for this game. It builds the scene in code, sets the
// server address, runs frames and reads commands from standard input, one a line.
// dotnet run --project start -- --server URL [--prefs FILE] [--picture FILE] [--scene main|board]
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string server = null;
        string prefs = "wordgame.prefs";
        string picture = null;
        string scene = "main";
        for (int i = 0; i < args.Length; i++)
        {
            // The next argument, or null when the option is the last one; an option without a
            // value then fails the checks below (a missing server or scene is reported as usage).
            string value = i + 1 < args.Length ? args[i + 1] : null;
            switch (args[i])
            {
                case "--server":
                    server = value;
                    // Skips the value just consumed.
                    i++;
                    break;
                case "--prefs":
                    prefs = value;
                    i++;
                    break;
                case "--picture":
                    picture = value;
                    i++;
                    break;
                case "--scene":
                    scene = value;
                    i++;
                    break;
                default:
                    // Any unknown token, including a stray value, stops the program with exit code
                    // 2.
                    return Usage("unknown option " + args[i]);
            }
        }
        if (string.IsNullOrEmpty(server))
        {
            return Usage("--server is required");
        }
        if (scene != "main" && scene != "board")
        {
            return Usage("--scene is main or board");
        }

        // Made absolute so the prefs file stays put whatever the working directory becomes later.
        Host.PrefsPath = Path.GetFullPath(prefs);
        // Without --picture the album path stays null.
        Prime31.EtceteraAndroid.AlbumPicturePath = picture == null ? null : Path.GetFullPath(picture);

        if (scene == "board")
        {
            SceneBuilder.BuildBoard(server);
        }
        else
        {
            SceneBuilder.BuildMain(server);
        }

        Driver driver = new Driver();
        // Lets the scene's start-up (Awake, Start, first requests) settle before any command is
        // read.
        driver.RunUntilIdle();
        string line;
        // Ends on end of input or when a command sets driver.Quit.
        while (!driver.Quit && (line = Console.In.ReadLine()) != null)
        {
            string trimmed = line.Trim();
            // Blank lines and lines starting with # are comments in a command script.
            if (trimmed.Length == 0 || trimmed.StartsWith("#"))
            {
                continue;
            }
            // Echoes each command so the output transcript reads as command, then result.
            Console.Out.WriteLine("> " + trimmed);
            string output = driver.Run(trimmed);
            if (output.Length > 0)
            {
                // Guarantees each non-empty result ends with exactly one added newline when it
                // lacks one.
                Console.Out.Write(output.EndsWith("\n") ? output : output + "\n");
            }
            // Flushes per command so a process reading the output sees each result at once.
            Console.Out.Flush();
        }
        return 0;
    }

    static int Usage(string problem)
    {
        Console.Error.WriteLine(problem);
        Console.Error.WriteLine("usage: Start --server URL [--prefs FILE] [--picture FILE] [--scene main|board]");
        // Exit code 2 marks a usage error; a normal run returns 0.
        return 2;
    }
}
