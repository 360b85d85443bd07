// Plain stand-in for the game's server: HTTP on 127.0.0.1 only, state in memory.
// This file: the command line, the listener, the form parsing and the dispatch by "method".
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

internal static class Program
{
    public static int Main(string[] args)
    {
        int port = 5080;
        string words = "/usr/share/dict/dutch";
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--port")
            {
                port = int.Parse(args[++i]);
            }
            else if (args[i] == "--words")
            {
                words = args[++i];
            }
            else if (args[i] == "--seed")
            {
                Letters.random = new Random(int.Parse(args[++i]));
            }
        }

        GameServer server = new GameServer(words);
        server.Start(port);
        Console.WriteLine("GameServer luistert op http://127.0.0.1:" + port + "/public/api");

        ManualResetEvent stop = new ManualResetEvent(false);
        Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
        AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
        stop.WaitOne();
        server.Stop();
        return 0;
    }
}

/// <summary>A refused call: answered as {"status":"error","message":...}.</summary>
internal class ApiError : Exception
{
    public ApiError(string message) : base(message) { }
}

/// <summary>The client's form fields; a missing field reads "".</summary>
public class Form
{
    readonly Dictionary<string, string> fields = new Dictionary<string, string>();

    public Form(string body)
    {
        foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = pair.IndexOf('=');
            string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
            fields[key] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
        }
    }

    public string this[string key]
    {
        get { return fields.TryGetValue(key, out string v) ? v : ""; }
    }

    public bool Has(string key)
    {
        return fields.ContainsKey(key);
    }

    public int Int(string key)
    {
        if (!int.TryParse(this[key], out int v))
        {
            throw new ApiError("Ongeldige waarde voor " + key);
        }
        return v;
    }
}

public partial class GameServer
{
    HttpListener listener;
    readonly object gate = new object();
    delegate JsonObject Call(Form form, User user);
    readonly Dictionary<string, Call> calls;
    static readonly HashSet<string> withoutToken = new HashSet<string> { "LogIn", "SignUp", "forgotPassword" };

    public GameServer(string wordsFile)
    {
        LoadWords(wordsFile);
        LoadContests(Path.Combine(AppContext.BaseDirectory, "contests.json"));
        calls = new Dictionary<string, Call>
        {
            { "LogIn", LogIn }, { "SignUp", SignUp }, { "forgotPassword", ForgotPassword },
            { "getprofile", GetProfile }, { "editprofile", EditProfile }, { "changePassword", ChangePassword },
            { "searchfriend", SearchFriend }, { "addfriend", AddFriend }, { "friendlist", FriendList },
            { "RemoveFriend", RemoveFriend }, { "GetRandomOpponent", GetRandomOpponent },
            { "RemoveAds", RemoveAds }, { "LogOut", LogOut },
            { "checkword", CheckWord }, { "StoreHighWordScore", StoreHighWordScore },
            { "getgametype", GetGameType }, { "getgamestate", GetGameState },
            { "creategame", CreateGame }, { "getNewgames", GetNewGames }, { "getScores", GetScores },
            { "getboard", GetBoard }, { "getRoundBoard", GetRoundBoard }, { "updateboard", UpdateBoard },
            { "submitround", SubmitRound }, { "AcceptInvite", AcceptInvite }, { "RejectInvite", RejectInvite },
            { "DeleteGame", DeleteGame }, { "LoadChat", LoadChat }, { "SendMessage", SendMessage },
            { "GetAllUserOfGame", GetAllUserOfGame },
            { "GetStatistic", GetStatistic }, { "GetOverAllStatistic", GetOverAllStatistic },
            { "getContestList", GetContestList }, { "getContestDetailBaseonId", GetContestDetail },
            { "PurchaseContest", PurchaseContest },
        };
    }

    public void Start(int port)
    {
        listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Task.Run(Loop);
    }

    public void Stop()
    {
        if (listener != null)
        {
            listener.Close();
            listener = null;
        }
    }

    async Task Loop()
    {
        HttpListener l = listener;
        while (l.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await l.GetContextAsync();
            }
            catch (Exception)
            {
                return; // stopped
            }
            try
            {
                Serve(context);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
            }
            finally
            {
                context.Response.Close();
            }
        }
    }

    void Serve(HttpListenerContext context)
    {
        string path = context.Request.Url.AbsolutePath;
        HttpListenerResponse response = context.Response;
        if (context.Request.HttpMethod == "GET" && path.StartsWith("/public/upload/"))
        {
            byte[] picture;
            lock (gate)
            {
                uploads.TryGetValue(path.Substring("/public/upload/".Length), out picture);
            }
            if (picture == null)
            {
                response.StatusCode = 404;
                return;
            }
            response.ContentType = "image/jpeg";
            response.OutputStream.Write(picture, 0, picture.Length);
            return;
        }
        if (context.Request.HttpMethod != "POST" || path.TrimEnd('/') != "/public/api")
        {
            response.StatusCode = 404;
            return;
        }

        string body;
        using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
        {
            body = reader.ReadToEnd();
        }
        JsonObject reply;
        lock (gate)
        {
            reply = Handle(new Form(body));
        }
        byte[] bytes = Encoding.UTF8.GetBytes(reply.ToJsonString(jsonOptions));
        response.ContentType = "application/json; charset=utf-8";
        response.OutputStream.Write(bytes, 0, bytes.Length);
    }

    /// <summary>Answers one call.</summary>
    JsonObject Handle(Form form)
    {
        try
        {
            string method = form["method"];
            if (!calls.TryGetValue(method, out Call call))
            {
                throw new ApiError("Onbekende methode: " + method);
            }
            User user = null;
            if (!withoutToken.Contains(method))
            {
                if (!tokens.TryGetValue(form["token"], out user))
                {
                    throw new ApiError("Ongeldige sessie, log opnieuw in");
                }
            }
            return call(form, user);
        }
        catch (ApiError e)
        {
            return new JsonObject { ["status"] = "error", ["message"] = e.Message };
        }
    }

    // Only what JSON requires is escaped (\" stays \", "+" stays "+").
    static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    static JsonObject Ok(JsonNode data)
    {
        return new JsonObject { ["status"] = "success", ["data"] = data };
    }
}
