// Plain stand-in for the game's server: words, game types, games, boards, rounds, invites and chat.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

public partial class GameServer
{
    readonly Dictionary<string, string> words = new Dictionary<string, string>();
    readonly List<Game> games = new List<Game>();
    readonly List<Board> boards = new List<Board>();

    static readonly List<GameTypeInfo> gameTypes = new List<GameTypeInfo>
    {
        new GameTypeInfo("1", "5x20", 5, 20),
        new GameTypeInfo("2", "10x10", 10, 10),
        new GameTypeInfo("3", "X+", 0, 8),
        new GameTypeInfo("4", "5x20+", 5, 20),
        new GameTypeInfo("5", "10x10+", 10, 10),
        new GameTypeInfo("6", "3x20 mini", 3, 20),
        new GameTypeInfo("7", "3x10 mini", 3, 10),
        new GameTypeInfo("8", "5x20 mini", 5, 20),
        new GameTypeInfo("9", "10x10 mini", 10, 10),
        new GameTypeInfo("10", "X+ mini", 0, 8),
    };

    static readonly string[] stateNames = { "playing", "waiting", "finished", "invited", "out" };

    void LoadWords(string file)
    {
        foreach (string line in File.ReadLines(file))
        {
            string w = line.Trim();
            if (w != "")
            {
                words.TryAdd(w.ToLowerInvariant(), w);
            }
        }
    }

    static GameTypeInfo TypeById(string id)
    {
        GameTypeInfo t = gameTypes.FirstOrDefault(g => g.Id == id.Trim());
        if (t == null)
        {
            throw new ApiError("Onbekend speltype");
        }
        return t;
    }

    static JsonArray GameTypeList()
    {
        JsonArray list = new JsonArray();
        foreach (GameTypeInfo t in gameTypes)
        {
            list.Add(new JsonObject { ["Id"] = t.Id, ["Name"] = t.Name });
        }
        return list;
    }

    JsonObject GetGameType(Form f, User u)
    {
        return Ok(GameTypeList());
    }

    JsonObject GetGameState(Form f, User u)
    {
        JsonArray list = new JsonArray();
        for (int i = 0; i < stateNames.Length; i++)
        {
            list.Add(new JsonObject { ["Id"] = (i + 1).ToString(), ["Name"] = stateNames[i] });
        }
        return Ok(list);
    }

    JsonObject CheckWord(Form f, User u)
    {
        if (!words.TryGetValue(f["word"].Trim().ToLowerInvariant(), out string found))
        {
            throw new ApiError("Onbekend woord");
        }
        Board b = boards.FirstOrDefault(x => x.Id.ToString() == f["BoardId"] && x.User == u);
        string typeId = b != null ? b.Game.Type.Id : f["GameTypeId"];
        int high = boards.Where(x => x.User == u && x.Game.Type.Id == typeId).Select(x => x.HighWordScore).DefaultIfEmpty(0).Max();
        return new JsonObject { ["status"] = "success", ["word_found"] = found, ["HighWordScore"] = high };
    }

    JsonObject StoreHighWordScore(Form f, User u)
    {
        Board b = boards.FirstOrDefault(x => x.Id.ToString() == f["BoardId"] && x.User == u);
        if (b != null && int.TryParse(f["HighWordScore"], out int score))
        {
            b.HighWordScore = Math.Max(b.HighWordScore, score);
        }
        return Ok(new JsonObject());
    }

    /// <summary>Deals the letters of the board's current round into LetterJson.</summary>
    static void Deal(Board b, List<string> keep)
    {
        List<string> tray;
        if (b.Game.Type.KeepsTray)
        {
            tray = new List<string>(keep);
            tray.AddRange(Letters.Draw(b.Bag, b.Game.Type.Letters - tray.Count));
        }
        else
        {
            tray = Letters.Draw(Letters.NewBag(), b.Game.Type.Letters);
        }
        b.LetterJson = Letters.ToJson(tray);
    }

    Game NewGame(User creator, GameTypeInfo type, string boardType, List<User> opponents, Contest contest)
    {
        Game g = new Game
        {
            Id = games.Count + 1,
            Type = type,
            BoardType = boardType == "random" ? "random" : "standard",
            Contest = contest,
        };
        g.Layout = Letters.Layout(g.BoardType);
        foreach (User p in new[] { creator }.Concat(opponents))
        {
            AddBoard(g, p, p == creator ? 1 : 4);
        }
        games.Add(g);
        g.UpdateStates();
        return g;
    }

    void AddBoard(Game g, User p, int state)
    {
        Board b = new Board { Id = boards.Count + 1, Game = g, User = p, State = state };
        if (g.Type.KeepsTray)
        {
            b.Bag = Letters.NewBag();
        }
        Deal(b, new List<string>());
        boards.Add(b);
        g.Boards.Add(b);
    }

    JsonObject CreateGame(Form f, User u)
    {
        GameTypeInfo type = TypeById(f["GameTypeId"]);
        List<User> opponents = new List<User>();
        foreach (string part in f["opponents"].Split(',', StringSplitOptions.RemoveEmptyEntries))
        {
            User o = int.TryParse(part.Trim(), out int id) ? UserById(id) : null;
            if (o == null)
            {
                throw new ApiError("Onbekende speler");
            }
            if (o != u && !opponents.Contains(o))
            {
                opponents.Add(o);
            }
        }
        Game g = NewGame(u, type, f["BoardType"], opponents, null);
        return Ok(new JsonObject { ["gameId"] = g.Id.ToString() });
    }

    Game GameOf(Form f, User u)
    {
        Game g = games.FirstOrDefault(x => x.Id.ToString() == f["GameId"].Trim());
        if (g == null || !g.Boards.Any(b => b.User == u))
        {
            throw new ApiError("Spel niet gevonden");
        }
        g.UpdateStates();
        return g;
    }

    Board BoardOf(string boardId, User u)
    {
        Board b = boards.FirstOrDefault(x => x.Id.ToString() == boardId.Trim() && x.User == u);
        if (b == null)
        {
            throw new ApiError("Bord niet gevonden");
        }
        b.Game.UpdateStates();
        return b;
    }

    JsonObject GetNewGames(Form f, User u)
    {
        JsonArray list = new JsonArray();
        foreach (Game g in games.AsEnumerable().Reverse())
        {
            Board mine = g.Boards.FirstOrDefault(b => b.User == u);
            if (mine == null || mine.Deleted)
            {
                continue;
            }
            g.UpdateStates();
            List<Board> others = g.Boards.Where(b => b != mine).ToList();
            list.Add(new JsonObject
            {
                ["GameId"] = g.Id.ToString(),
                ["BoardId"] = mine.Id.ToString(),
                ["GameType"] = g.Type.Name,
                ["PlayerStateId"] = mine.State.ToString(),
                ["Turn"] = mine.Turn.ToString(),
                ["ContestId"] = g.Contest == null ? "" : g.Contest.Id.ToString(),
                ["Opponents"] = string.Join(", ", others.Select(b => b.User.FirstName)),
            });
        }
        return Ok(list);
    }

    /// <summary>getScores' data: one object per player, then "CurrentRound" (the viewer's round).</summary>
    JsonObject Scores(Game g, User viewer)
    {
        JsonObject data = new JsonObject();
        int i = 0;
        foreach (Board b in g.Boards)
        {
            JsonObject p = Person(b.User);
            p["PlayerStateId"] = b.State;
            p["GameId"] = g.Id;
            p["BoardType"] = g.BoardType;
            p["CurrentTime"] = Date(DateTime.Now);
            p["Scores"] = new JsonArray(b.Rounds.Select(r => (JsonNode)new JsonObject { ["Score"] = r.Points }).ToArray());
            data[(i++).ToString()] = p;
        }
        data["CurrentRound"] = g.Boards.First(b => b.User == viewer).Turn;
        return data;
    }

    JsonObject GetScores(Form f, User u)
    {
        return Ok(Scores(GameOf(f, u), u));
    }

    static JsonArray GameUsers(Game g)
    {
        return new JsonArray(g.Boards.Select(b => (JsonNode)Person(b.User)).ToArray());
    }

    JsonObject GetBoard(Form f, User u)
    {
        Game g = GameOf(f, u);
        Board b = g.Boards.First(x => x.User == u);
        JsonObject board = new JsonObject
        {
            ["BoardId"] = b.Id.ToString(),
            ["GameTypeId"] = g.Type.Id,
            ["PlayerStateId"] = b.State,
            ["Score"] = b.Score,
            ["PreviousScore"] = b.PreviousScore,
            ["Turn"] = b.Turn,
            ["BoardType"] = g.BoardType,
            ["LetterJson"] = b.LetterJson,
            ["BoardLayout"] = g.Layout,
            ["letters"] = b.Letters,
            ["positions"] = b.Positions,
            ["interimboardletters"] = b.InterimLetters,
            ["interimboardorders"] = b.InterimOrders,
            ["interimboardpositions"] = b.InterimPositions,
            ["interimletters"] = b.InterimTray,
            ["RoundScore"] = b.RoundScore,
            ["BoardJson"] = b.BoardJson,
        };
        return Ok(new JsonObject { ["0"] = board, ["AllUserofGame"] = GameUsers(g) });
    }

    JsonObject GetRoundBoard(Form f, User u)
    {
        Board b = boards.FirstOrDefault(x => x.Id.ToString() == f["BoardId"].Trim() && x.Game.Boards.Any(o => o.User == u));
        if (b == null)
        {
            throw new ApiError("Bord niet gevonden");
        }
        RoundRecord r = b.Rounds.FirstOrDefault(x => x.Turn.ToString() == f["Turn"].Trim());
        if (r == null)
        {
            throw new ApiError("Deze ronde is nog niet gespeeld");
        }
        JsonObject board = new JsonObject
        {
            ["Score"] = r.Score,
            ["BoardId"] = b.Id.ToString(),
            ["Turn"] = r.Turn,
            ["GameTypeId"] = b.Game.Type.Id,
            ["BoardLayout"] = b.Game.Layout,
            ["letters"] = r.Letters,
            ["positions"] = r.Positions,
        };
        return Ok(new JsonObject { ["0"] = board });
    }

    JsonObject UpdateBoard(Form f, User u)
    {
        Board b = BoardOf(f["Id"], u);
        if (b.State != 1 || f.Int("Turn") != b.Turn)
        {
            throw new ApiError("Deze ronde kan nu niet gespeeld worden");
        }
        b.Score = f.Int("Score");
        b.LetterJson = f["LetterJson"];
        b.InterimLetters = f["interimboardletters"];
        b.InterimOrders = f["interimboardorders"];
        b.InterimPositions = f["interimboardpositions"];
        b.InterimTray = f["interimletters"];
        b.Letters = f["letters"];
        b.Positions = f["positions"];
        b.RoundScore = f["RoundScore"];
        return Ok(new JsonObject { ["data"] = new JsonObject() });
    }

    static int CountCells(string positions)
    {
        return positions.Split(',', StringSplitOptions.RemoveEmptyEntries).Length;
    }

    JsonObject SubmitRound(Form f, User u)
    {
        Board b = BoardOf(f["BoardId"], u);
        Game g = b.Game;
        if (f["GameId"] != "" && f["GameId"].Trim() != g.Id.ToString())
        {
            throw new ApiError("Spel niet gevonden");
        }
        if (b.State == 4)
        {
            throw new ApiError("Accepteer eerst de uitnodiging");
        }
        if (b.State == 2)
        {
            throw new ApiError("Wacht op je tegenstanders");
        }
        if (b.State != 1 || f.Int("Turn") != b.Turn)
        {
            throw new ApiError("Deze ronde is al ingestuurd");
        }
        int score = f.Int("Score");
        int placed = CountCells(f["positions"]) - CountCells(b.Positions);
        b.Rounds.Add(new RoundRecord
        {
            Turn = b.Turn,
            Points = score - b.PreviousScore,
            Score = score,
            Letters = f["letters"],
            Positions = f["positions"],
        });
        b.Score = b.PreviousScore = score;
        b.Letters = f["letters"];
        b.Positions = f["positions"];
        b.BoardJson = f["BoardJson"];
        b.InterimLetters = b.InterimOrders = b.InterimPositions = b.InterimTray = b.RoundScore = "";

        bool last;
        if (g.Type.KeepsTray)
        {
            // X+: the tray keeps its leftovers and is filled up from the board's own bag; the
            // player is done when nothing is left to deal, or the bag is empty and nothing was laid.
            List<string> keep = new List<string>();
            if (f["interimletters"] != "")
            {
                foreach (string l in f["interimletters"].Split(','))
                {
                    if (l != "\"\"")
                    {
                        keep.Add(l == "" ? "*" : l);
                    }
                }
            }
            last = (keep.Count == 0 && b.Bag.Count == 0) || (b.Bag.Count == 0 && placed <= 0);
            if (!last)
            {
                b.Turn++;
                Deal(b, keep);
            }
        }
        else
        {
            last = b.Turn >= g.Type.Rounds;
            if (!last)
            {
                b.Turn++;
                Deal(b, null);
            }
        }
        if (last)
        {
            b.State = 3; // LetterJson keeps the last round's letters for the read-only board
        }
        g.UpdateStates();
        return new JsonObject
        {
            ["status"] = "success",
            ["message"] = last ? "Spel afgelopen" : "",
            ["data"] = new JsonObject { ["Score"] = new JsonObject { ["data"] = Scores(g, u) } },
        };
    }

    JsonObject AcceptInvite(Form f, User u)
    {
        Board b = BoardOf(f["BoardId"], u);
        if (b.State != 4)
        {
            throw new ApiError("Er is geen uitnodiging voor dit spel");
        }
        b.State = 1;
        b.Game.UpdateStates();
        return Ok(new JsonObject());
    }

    JsonObject RejectInvite(Form f, User u)
    {
        Board b = BoardOf(f["BoardId"], u);
        if (b.State != 4)
        {
            throw new ApiError("Er is geen uitnodiging voor dit spel");
        }
        b.State = 5;
        b.Game.UpdateStates();
        return Ok(new JsonObject());
    }

    JsonObject DeleteGame(Form f, User u)
    {
        Board b = BoardOf(f["BoardId"], u);
        b.Deleted = true;
        if (b.State != 3)
        {
            b.State = 5; // leaving a game that is not over
        }
        b.Game.UpdateStates();
        return Ok(new JsonObject());
    }

    static JsonArray Chat(Game g)
    {
        JsonArray list = new JsonArray();
        foreach (ChatMessage m in g.Chat)
        {
            list.Add(new JsonObject { ["FirstName"] = m.User.FirstName, ["Description"] = m.Description });
        }
        return list;
    }

    JsonObject LoadChat(Form f, User u)
    {
        return Ok(Chat(GameOf(f, u)));
    }

    JsonObject SendMessage(Form f, User u)
    {
        Game g = GameOf(f, u);
        if (f["Description"].Trim() == "")
        {
            throw new ApiError("Leeg bericht");
        }
        g.Chat.Add(new ChatMessage { User = u, Description = f["Description"] });
        return Ok(Chat(g));
    }

    JsonObject GetAllUserOfGame(Form f, User u)
    {
        return Ok(GameUsers(GameOf(f, u)));
    }
}
