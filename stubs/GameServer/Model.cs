// Plain stand-in for the game's server: the in-memory state (users, games, boards, rounds, chat,
// contests), the game types, the Dutch letter bag and the board layouts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

internal class User
{
    public int Id;
    public string Email, Password, FirstName, Avatar = "";
    public string IsRandom = "0", Theme = "";
    public int IsPurchased;
    public readonly List<int> Friends = new List<int>();
}

internal class GameTypeInfo
{
    public string Id, Name;
    public int Rounds;   // rounds to play; 0 for X+ (played until the letters run out)
    public int Letters;  // letters dealt a round; X+: the tray is filled up to this many
    public bool KeepsTray => Rounds == 0;

    public GameTypeInfo(string id, string name, int rounds, int letters)
    {
        Id = id; Name = name; Rounds = rounds; Letters = letters;
    }
}

internal class RoundRecord
{
    public int Turn, Points, Score;
    public string Letters, Positions;
}

/// <summary>One player's board in one game.</summary>
internal class Board
{
    public int Id;
    public Game Game;
    public User User;
    public int State;          // 1 playing, 2 waiting, 3 finished, 4 invited, 5 out
    public int Turn = 1;
    public int Score, PreviousScore, HighWordScore;
    public bool Deleted;
    public string LetterJson = "[]", Letters = "", Positions = "";
    public string InterimLetters = "", InterimOrders = "", InterimPositions = "", InterimTray = "", RoundScore = "";
    // The classic Board scene keeps its committed letters here ([{"Char","position"}]); the game sends "".
    public string BoardJson = "";
    public List<string> Bag;   // X+ only: what is left of this board's bag
    public readonly List<RoundRecord> Rounds = new List<RoundRecord>();

    /// <summary>Counts in statistics: finished, or left after playing.</summary>
    public bool Counted => State == 3 || (State == 5 && Rounds.Count > 0);
}

internal class ChatMessage
{
    public User User;
    public string Description;
}

internal class Contest
{
    public int Id;
    public string Name, Description, GameTypeId;
    public DateTime Start, End;
    public List<DateTime> RoundStarts = new List<DateTime>();
    public readonly HashSet<int> Joined = new HashSet<int>();
    // Every player who joins plays in this one game.
    public Game Game;
}

internal class Game
{
    public int Id;
    public GameTypeInfo Type;
    public string BoardType, Layout;
    public Contest Contest;
    public readonly List<Board> Boards = new List<Board>();
    public readonly List<ChatMessage> Chat = new List<ChatMessage>();

    public bool Finished => Boards.All(b => b.State == 3 || b.State == 5) && Boards.Any(b => b.State == 3);

    /// <summary>Solo / Duel / Groep by the players who did not refuse.</summary>
    public string Category
    {
        get
        {
            int n = Boards.Count(b => !(b.State == 5 && b.Rounds.Count == 0));
            return n <= 1 ? "Solo" : n == 2 ? "Duel" : "Groep";
        }
    }

    /// <summary>
    /// A player may play round t only when every other player still in the game has reached round
    /// t, and (contest games) round t has started; else the player waits (state 2).
    /// </summary>
    public void UpdateStates()
    {
        DateTime now = DateTime.Now;
        foreach (Board b in Boards.Where(b => b.State == 1 || b.State == 2))
        {
            bool ahead = Boards.Any(o => o != b && (o.State == 1 || o.State == 2 || o.State == 4) && o.Turn < b.Turn);
            bool notStarted = Contest != null && b.Turn <= Contest.RoundStarts.Count && Contest.RoundStarts[b.Turn - 1] > now;
            b.State = ahead || notStarted ? 2 : 1;
        }
    }
}

internal static class Letters
{
    // --seed N makes the deals repeat from run to run (the README's example session).
    public static Random random = new Random();

    // The 102 tiles of a Dutch letter set, "*" = blank.
    static readonly (string letter, int count)[] dutch =
    {
        ("A", 6), ("B", 2), ("C", 2), ("D", 5), ("E", 18), ("F", 2), ("G", 3), ("H", 2), ("I", 4),
        ("J", 2), ("K", 3), ("L", 3), ("M", 3), ("N", 10), ("O", 6), ("P", 2), ("Q", 1), ("R", 5),
        ("S", 5), ("T", 5), ("U", 3), ("V", 2), ("W", 2), ("X", 1), ("Y", 1), ("Z", 2), ("*", 2),
    };

    public static List<string> NewBag()
    {
        List<string> bag = new List<string>();
        foreach ((string letter, int count) in dutch)
        {
            bag.AddRange(Enumerable.Repeat(letter, count));
        }
        return bag;
    }

    /// <summary>Takes up to n random letters out of the bag.</summary>
    public static List<string> Draw(List<string> bag, int n)
    {
        List<string> drawn = new List<string>();
        while (drawn.Count < n && bag.Count > 0)
        {
            int i = random.Next(bag.Count);
            drawn.Add(bag[i]);
            bag.RemoveAt(i);
        }
        return drawn;
    }

    public static string ToJson(List<string> letters)
    {
        return JsonSerializer.Serialize(letters);
    }

    /// <summary>"standard": the classic premium squares; "random": the same numbers on random cells.</summary>
    public static string Layout(string boardType)
    {
        Dictionary<string, List<int>> cells;
        if (boardType == "random")
        {
            List<int> free = Enumerable.Range(0, 225).Where(c => c != 112).OrderBy(c => random.Next()).ToList();
            cells = new Dictionary<string, List<int>>
            {
                ["dw"] = free.Skip(0).Take(16).Append(112).OrderBy(c => c).ToList(),
                ["tw"] = free.Skip(16).Take(8).OrderBy(c => c).ToList(),
                ["tl"] = free.Skip(24).Take(12).OrderBy(c => c).ToList(),
                ["dl"] = free.Skip(36).Take(24).OrderBy(c => c).ToList(),
            };
        }
        else
        {
            // One quarter (rows and columns 0..7), mirrored over both middle lines.
            cells = new Dictionary<string, List<int>>
            {
                ["dw"] = Mirror((1, 1), (2, 2), (3, 3), (4, 4), (7, 7)),
                ["tw"] = Mirror((0, 0), (0, 7), (7, 0)),
                ["tl"] = Mirror((1, 5), (5, 1), (5, 5)),
                ["dl"] = Mirror((0, 3), (2, 6), (3, 0), (3, 7), (6, 2), (6, 6), (7, 3)),
            };
        }
        return JsonSerializer.Serialize(cells);
    }

    static List<int> Mirror(params (int r, int c)[] quarter)
    {
        SortedSet<int> set = new SortedSet<int>();
        foreach ((int r, int c) in quarter)
        {
            foreach (int row in new[] { r, 14 - r })
            {
                foreach (int col in new[] { c, 14 - c })
                {
                    set.Add(row * 15 + col);
                }
            }
        }
        return set.ToList();
    }
}
