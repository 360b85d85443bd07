// Test harness: hosts the server stand-in on a free loopback port with the small word file, builds
// the start's scene and drives it with the start's commands, as a player would.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public partial class Harness
{
    static GameServer server;
    static string url;
    static int users;
    public Driver D = new Driver();

    public static string Url
    {
        get
        {
            if (server == null)
            {
                int port = FreePort();
                server = new GameServer(Path.Combine(AppContext.BaseDirectory, "words.txt"));
                server.Start(port);
                url = "http://127.0.0.1:" + port + "/public/api";
            }
            return url;
        }
    }

    public static int FreePort()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    public static string TempPrefs()
    {
        return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".prefs");
    }

    /// <summary>Builds the main scene (or the classic Board scene) with a fresh prefs file.</summary>
    public Harness(bool board = false, string prefs = null)
    {
        Host.FixedDeltaTime = -1;
        Host.PrefsPath = prefs ?? TempPrefs();
        if (board)
        {
            SceneBuilder.BuildBoard(Url);
        }
        else
        {
            SceneBuilder.BuildMain(Url);
        }
        D.RunUntilIdle();
    }

    /// <summary>Runs the command lines and returns what the last one printed.</summary>
    public string Do(params string[] lines)
    {
        string output = string.Empty;
        foreach (string line in lines)
        {
            output = D.Run(line);
            Assert.DoesNotContain("error:", output);
        }
        return output;
    }

    public string Show()
    {
        return D.Run("show");
    }

    public static string NewEmail()
    {
        return "speler" + (++users) + "." + Guid.NewGuid().ToString("N").Substring(0, 6) + "@test.nl";
    }

    /// <summary>Registers a new player through the welcome and register screens; returns the e-mail.</summary>
    public string Register(string name)
    {
        string email = NewEmail();
        Do("tap Welcome/Register", "type Register/Email " + email, "type Register/UserName " + name,
            "type Register/Password geheim", "type Register/ConfirmPassword geheim", "tap Register/SignUp");
        return email;
    }

    public bool Active(string path)
    {
        GameObject go = Driver.Find(path);
        return go != null && go.activeInHierarchy;
    }

    public void NoErrors()
    {
        Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors.Take(3)));
    }
}
