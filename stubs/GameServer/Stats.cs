// Plain stand-in for the game's server: statistics computed from the games played, and contests
// read from contests.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

public partial class GameServer
{
    readonly List<Contest> contests = new List<Contest>();

    /// <summary>1 won, 0 draw, -1 lost for a counted board of a finished game; solo counts as won.</summary>
    static int Outcome(Board b)
    {
        if (b.State != 3)
        {
            return -1; // left the game
        }
        int best = b.Game.Boards.Where(o => o.State == 3).Max(o => o.Score);
        if (b.Score < best)
        {
            return -1;
        }
        return b.Game.Boards.Count(o => o.State == 3 && o.Score == best) > 1 ? 0 : 1;
    }

    IEnumerable<Board> FinishedBoards(User u, string typeId)
    {
        return boards.Where(b => b.User == u && b.Counted && b.Game.Finished && (typeId == null || b.Game.Type.Id == typeId));
    }

    JsonArray StatGroup(User u, string typeId)
    {
        List<Board> mine = FinishedBoards(u, typeId).ToList();
        if (mine.Count == 0)
        {
            return new JsonArray();
        }
        int won = mine.Count(b => Outcome(b) == 1);
        JsonObject row = new JsonObject
        {
            ["FirstName"] = u.FirstName,
            ["Won"] = won,
            ["Draw"] = mine.Count(b => Outcome(b) == 0),
            ["Lost"] = mine.Count(b => Outcome(b) == -1),
        };
        if (typeId != null)
        {
            row["Rank"] = 1 + users.Count(o => FinishedBoards(o, typeId).Count(b => Outcome(b) == 1) > won);
        }
        return new JsonArray(row);
    }

    JsonObject GetStatistic(Form f, User u)
    {
        JsonArray groups = new JsonArray(StatGroup(u, null));
        foreach (GameTypeInfo t in gameTypes)
        {
            groups.Add(StatGroup(u, t.Id));
        }
        return Ok(groups);
    }

    JsonObject GetOverAllStatistic(Form f, User u)
    {
        JsonArray list = new JsonArray();
        var played = boards.Where(b => b.User == u && b.Rounds.Count > 0)
            .GroupBy(b => (b.Game.Type, b.Game.Category))
            .OrderBy(grp => gameTypes.IndexOf(grp.Key.Type)).ThenBy(grp => grp.Key.Category);
        foreach (var grp in played)
        {
            list.Add(new JsonObject
            {
                ["GameType"] = grp.Key.Type.Name,
                ["Category"] = grp.Key.Category,
                ["AverageScore"] = grp.Average(b => b.Score).ToString("0.0", CultureInfo.InvariantCulture),
                ["HighWordScore"] = grp.Max(b => b.HighWordScore),
                ["HighRoundScore"] = grp.Max(b => b.Rounds.Max(r => r.Points)),
                ["HighScore"] = grp.Max(b => b.Score),
            });
        }
        return Ok(list);
    }

    /// <summary>
    /// contests.json: [{"Id","Name","Description","GameTypeId","StartInDays","RoundHours"}]; the
    /// dates are counted from the full hour after the next, so the contests stay current (one that
    /// began a day earlier always has its next round one to two hours ahead).
    /// </summary>
    void LoadContests(string file)
    {
        if (!File.Exists(file))
        {
            return;
        }
        DateTime today = DateTime.Today.AddHours(DateTime.Now.Hour + 2);
        foreach (JsonElement e in JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateArray())
        {
            Contest c = new Contest
            {
                Id = e.GetProperty("Id").GetInt32(),
                Name = e.GetProperty("Name").GetString(),
                Description = e.GetProperty("Description").GetString(),
                GameTypeId = e.GetProperty("GameTypeId").GetString(),
                Start = today.AddDays(e.GetProperty("StartInDays").GetInt32()),
            };
            int rounds = Math.Max(1, TypeById(c.GameTypeId).Rounds);
            int hours = e.GetProperty("RoundHours").GetInt32();
            for (int i = 0; i < rounds; i++)
            {
                c.RoundStarts.Add(c.Start.AddHours(i * hours));
            }
            c.End = c.Start.AddHours(rounds * hours);
            contests.Add(c);
        }
    }

    static string Date(DateTime d)
    {
        return d.ToString("yyyy-MM-dd HH:mm:ss");
    }

    static JsonObject ContestInfo(Contest c)
    {
        return new JsonObject
        {
            ["Id"] = c.Id.ToString(),
            ["Name"] = c.Name,
            ["StartDate"] = Date(c.Start),
            ["EndDate"] = Date(c.End),
            ["Description"] = c.Description,
            ["GameTypeId"] = c.GameTypeId,
        };
    }

    Contest ContestOf(Form f)
    {
        Contest c = contests.FirstOrDefault(x => x.Id.ToString() == f["ContestId"].Trim());
        if (c == null)
        {
            throw new ApiError("Wedstrijd niet gevonden");
        }
        return c;
    }

    JsonObject GetContestList(Form f, User u)
    {
        JsonArray list = new JsonArray();
        foreach (Contest c in contests)
        {
            JsonObject o = ContestInfo(c);
            o["IsJoined"] = c.Joined.Contains(u.Id) ? "1" : "0";
            list.Add(o);
        }
        return Ok(list);
    }

    JsonObject GetContestDetail(Form f, User u)
    {
        Contest c = ContestOf(f);
        JsonObject o = ContestInfo(c);
        JsonArray rounds = new JsonArray();
        for (int i = 0; i < c.RoundStarts.Count; i++)
        {
            rounds.Add(new JsonObject { ["StartDate"] = Date(c.RoundStarts[i]) });
        }
        o["ContestRound"] = rounds;
        return Ok(new JsonArray(o));
    }

    JsonObject PurchaseContest(Form f, User u)
    {
        Contest c = ContestOf(f);
        if (c.Joined.Contains(u.Id))
        {
            throw new ApiError("Je doet al mee aan deze wedstrijd");
        }
        if (DateTime.Now > c.End)
        {
            throw new ApiError("Deze wedstrijd is afgelopen");
        }
        c.Joined.Add(u.Id);
        if (c.Game == null)
        {
            c.Game = NewGame(u, TypeById(c.GameTypeId), "standard", new List<User>(), c);
        }
        else
        {
            AddBoard(c.Game, u, 1);
            c.Game.UpdateStates();
        }
        return Ok(new JsonObject { ["gameId"] = c.Game.Id.ToString() });
    }
}
