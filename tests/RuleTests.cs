// The rules the game screen rests on (RuleValidator, InterMediatePopup): a real solo game is opened,
// then its board answer is given a known tray, layout and earlier-round tiles before
// RuleValidator.OnAPIGetBoard lays it out; tiles are dragged and checked as a player would.
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class RuleTests
{
    /// <summary>
    /// Show prints a popup's text on a line starting with this prefix, so checking for Popup plus a
    /// message tests that the generic popup shows that message.
    /// </summary>
    const string Popup = "GenericPopup/Message: ";

    /// <summary>Opens a new solo game of the type and lays it out with the given tray, layout and earlier rounds' tiles.</summary>
    static Harness Board(string type, string layout, string tray, string letters = "", string positions = "")
    {
        // Each call starts a fresh harness with new prefs and a newly registered player, so the
        // game just created is the only one and appears as Game0.
        Harness h = new Harness();
        h.Register("Ann");
        h.Do("tap GenericPopup/Ok", "tap Menu/NewGame", "tap CreateGame/GameType", "tap CreateGame/GameTypePopup/Type" + type,
            "pick CreateGame/BoardType 1", "tap CreateGame/Create", "tap SoloGamePopup/Ok", "tap Menu/Games/Content/Game0");
        // The server's board answer is changed before OnAPIGetBoard sees it. This way the tray,
        // squares and earlier tiles are fixed by the test and not by the server's deal.
        APIManager.Instance.GetBoard(GameManager.Instance.gameId, d =>
        {
            // Each tray character becomes one JSON string, so "DEN" gives ["D","E","N"].
            d[0]["LetterJson"] = "[\"" + string.Join("\",\"", tray.Select(c => c.ToString())) + "\"]";
            d[0]["BoardLayout"] = layout;
            // letters and positions are matching comma lists: "D,E" with "112,113" puts D on cell
            // 112 and E on cell 113.
            d[0]["letters"] = letters;
            d[0]["positions"] = positions;
            RuleValidator.Instance.OnAPIGetBoard(d);
        });
        // The board request and its layout only finish when the driver runs, so the harness is
        // returned after they are done.
        h.D.RunUntilIdle();
        return h;
    }

    /// <summary>"D112 E113": drags the first D of the tray to cell 112, then E to 113; then Check.</summary>
    static string Check(Harness h, string moves)
    {
        foreach (string m in moves.Split(' '))
        {
            // "D112" becomes a drag from the tray slot holding a D to board cell 112. The first
            // character is the letter and the rest is the cell number.
            h.Do("drag GameScreen/Tray/*/" + m[0] + " GameScreen/BoardView/Board/" + m.Substring(1));
        }
        h.Do("tap GameScreen/Bottom/CheckButton");
        return h.Show();
    }

    static JSONNode SavedBoard(Harness h)
    {
        JSONNode saved = null;
        // The server's current copy of the board is read back. saved stays null if the callback
        // never runs.
        APIManager.Instance.GetBoard(GameManager.Instance.gameId, d => saved = d[0]);
        h.D.RunUntilIdle();
        return saved;
    }

    [Theory]
    [InlineData("", "", "D112 E113", 3)]              // one row through the star
    [InlineData("E", "113", "D112 N114", 4)]          // an earlier tile fills the gap: DEN
    [InlineData("D,E", "112,113", "E127 N128", 7)]    // EN across, DE and EN down: every new word counts
    [InlineData("", "", "D0 E1", 0)]                  // not through the star
    [InlineData("", "", "E112", 0)]                   // a lone tile
    [InlineData("", "", "D112 E113 N128", 0)]         // not one line
    [InlineData("", "", "D112 E113 E115 N116", 0)]    // a gap in the line
    [InlineData("D,E", "112,113", "T140 E141", 0)]    // not joined to the words on the star
    public void APlacementMustBeOneGaplessLineJoinedToTheStar(string letters, string positions, string moves, int points)
    {
        // Cells are numbered row * 15 + column, so 112 is the centre star and 127 is the cell
        // below it. The tray holds every letter the moves need.
        Harness h = Board("1", "{}", "DEENTE", letters, positions);
        string shown = Check(h, moves);
        // A placement is rejected exactly when it scores 0. In that case the invalid-positions
        // popup must appear; otherwise it must not.
        Assert.Equal(points == 0, shown.Contains(Popup + AllString.LETTERSPOSITIONSINCORRECT));
        Assert.Contains("GameScreen/Scores/Word: " + points, shown);
        h.NoErrors();
    }

    [Theory]
    [InlineData("{\"dl\":[111],\"dw\":[112]}", "", "", "D111 E112", 10)]    // (2*2 + 1) * 2
    [InlineData("{\"tl\":[112],\"tw\":[113]}", "", "", "D112 E113", 21)]    // (2*3 + 1) * 3
    [InlineData("{\"dw\":[112,113]}", "", "", "D112 E113", 12)]             // two DW: * 4
    [InlineData("{\"dw\":[112],\"dl\":[113]}", "D", "112", "E113", 4)]     // a square under an earlier tile does not count
    [InlineData("{\"dw\":[112]}", "", "", "V108 E109 R110 M111 A112 K113 E114 N115", 72)] // 16 * 2 + 40 for 7+ tiles
    public void ScoresUseLetterAndWordSquaresOfNewTilesAndTheSevenTileBonus(string layout, string letters, string positions, string moves, int points)
    {
        // Layout keys list the cells of each special square. In the fourth case the D on the
        // double-word cell 112 is an earlier tile, so only E's double letter counts: 2 + 1*2 = 4.
        Harness h = Board("1", layout, "DEVERMAKEN", letters, positions);
        string shown = Check(h, moves);
        Assert.Contains("GameScreen/Scores/Word: " + points, shown);
        // Each case is the player's first move, so the round total equals the word score.
        Assert.Contains("GameScreen/Scores/Total: " + points, shown);
        h.NoErrors();
    }

    [Theory]
    [InlineData("1", 98, 64)]   // 5x20: 100 tiles, 24 + 40
    [InlineData("6", 98, 24)]   // 3x20 mini: no bonus at 100
    [InlineData("6", 58, 43)]   // 3x20 mini: 60 tiles, 23 + 20
    [InlineData("7", 28, 39)]   // 3x10 mini: 30 tiles, 19 + 20
    [InlineData("3", 100, 36)]  // X+: 102 tiles, 26 + 10
    public void TheMoveThatFillsTheBoardToTheTypesCountGetsTheBonus(string type, int earlier, int points)
    {
        // Rows 7, 6, 8, 5, 9, 4, 10 filled left to right with E's: the earlier tiles, then two new ones.
        List<int> cells = new[] { 7, 6, 8, 5, 9, 4, 10 }.SelectMany(r => Enumerable.Range(r * 15, 15)).ToList();
        // The first earlier cells of the fill order get E's. The two new tiles go on the next two
        // cells of that order.
        Harness h = Board(type, "{}", "EE", string.Join(",", Enumerable.Repeat("E", earlier)), string.Join(",", cells.Take(earlier)));
        for (int n = 2; n <= 15; n++)
        {
            // Words of 2 to 15 E's are added, so any row or column of E's passes the word check.
            PlayerPrefsManager.Instance.addWord(new string('e', n)); // known words, as after earlier checks
        }
        // For type 1 with 98 earlier tiles, rows 7, 6, 8, 5, 9 and 4 take 90 cells and row 10
        // takes 8. The new tiles land on row 10 at columns 8 and 9. That makes one row word of 10
        // E's, plus two column words of 7 (rows 4 to 10): 10 + 7 + 7 = 24.
        string shown = Check(h, "E" + cells[earlier] + " E" + cells[earlier + 1]);
        Assert.Contains("GameScreen/Scores/Word: " + points, shown);
        h.NoErrors();
    }

    [Fact]
    public void MovesAreSavedAsInterimStringsRestoredOnReopenAndTakenBackOneByOne()
    {
        Harness h = Board("1", "{\"dw\":[112]}", "DENAT");
        // D and E on the double word give (2 + 1) * 2 = 6. N then makes DEN, whose double word
        // lies under an earlier tile, so it scores 2 + 1 + 1 = 4.
        Check(h, "D112 E113");
        string shown = Check(h, "N114");
        Assert.Contains("GameScreen/Scores/Word: 4", shown);
        Assert.Contains("GameScreen/Scores/Total: 10", shown);
        JSONNode saved = SavedBoard(h);
        Assert.Equal("D_1,E_1,N_1", saved["interimboardletters"].Value);
        Assert.Equal("112,113,114", saved["interimboardpositions"].Value);
        // D and E share order 0 because they were checked as one move; N is move 1. RoundScore
        // pairs each move's score with its order.
        Assert.Equal("0,0,1", saved["interimboardorders"].Value);
        Assert.Equal("6_0,4_1", saved["RoundScore"].Value);
        // The tray keeps its slot positions: the three slots whose letters went to the board are
        // empty, while A and T stay in slots 3 and 4.
        Assert.StartsWith("\"\",\"\",\"\",A,T,\"\",", saved["interimletters"].Value);

        // Leaving to the menu and reopening rebuilds the board, tray and scores from the saved
        // interim strings.
        h.Do("tap GameScreen/Header/MenuButton", "tap Menu/Games/Content/Game0");
        shown = h.Show();
        Assert.Contains("GameScreen/BoardView/Board/114/N/Letter: N", shown);
        Assert.Contains("GameScreen/Tray/Slot3/A/Letter: A", shown);
        Assert.Contains("GameScreen/Scores/Word: 4", shown);
        Assert.Contains("GameScreen/Scores/Total: 10", shown);

        // Undo takes back only the last move. The word score then shows the previous move's 6.
        h.Do("tap GameScreen/Bottom/UndoButton");
        shown = h.Show();
        Assert.Equal(0, Driver.Find("GameScreen/BoardView/Board/114").transform.childCount);
        Assert.Contains("GameScreen/BoardView/Board/113/E/Letter: E", shown);
        Assert.Contains("GameScreen/Scores/Word: 6", shown);
        Assert.Contains("GameScreen/Scores/Total: 6", shown);
        Assert.Equal("D_1,E_1", SavedBoard(h)["interimboardletters"].Value);
        // The second undo takes back move 0, which holds both D and E, so the round total drops to
        // 0.
        h.Do("tap GameScreen/Bottom/UndoButton");
        shown = h.Show();
        Assert.Equal(0, Driver.Find("GameScreen/BoardView/Board/112").transform.childCount);
        Assert.Contains("GameScreen/Scores/Total: 0", shown);
        h.NoErrors();
    }

    [Fact]
    public void AJokerAsksForItsLetterScoresNothingAndIsSavedWithItsMark()
    {
        Harness h = Board("1", "{\"dw\":[112]}", "*E");
        // The joker is dragged by its slot, not by letter, and dropping it opens the letter
        // picker.
        h.Do("drag GameScreen/Tray/Slot0 GameScreen/BoardView/Board/112");
        Assert.True(h.Active("JokerPopup"));
        h.Do("tap JokerPopup/Letters/D");
        Assert.False(h.Active("JokerPopup"));
        string shown = Check(h, "E113");
        Assert.Contains("GameScreen/BoardView/Board/112/*/Letter: D", shown);
        // The joker counts 0 even though it shows D, so the word scores (0 + 1) * 2 = 2.
        Assert.Contains("GameScreen/Scores/Word: 2", shown);
        Assert.Equal("D*_1,E_1", SavedBoard(h)["interimboardletters"].Value);
        h.NoErrors();
    }

    [Fact]
    public void XPlusAllowsOneWordARoundAndShowsTheLettersLeft()
    {
        Harness h = Board("3", "{}", "NT", "D,E", "112,113");
        Assert.Contains("GameScreen/RemainingLetters/Count: 92", h.Show());
        Assert.Contains("GameScreen/Scores/Word: 4", Check(h, "N114"));
        // A second word in the same round is refused. The T stays on cell 129 instead of going
        // back to the tray.
        string shown = Check(h, "T129");
        Assert.Contains(Popup + AllString.ONLYONEWORDINXPLUSGAME, shown);
        Assert.Equal(1, Driver.Find("GameScreen/BoardView/Board/129").transform.childCount);
        h.NoErrors();
    }

    static string Player(int id, string name, int state, params int[] scores)
    {
        // Only id, name, state and the score list vary between players; the other fields are the
        // same for each.
        return "{\"Id\":" + id + ",\"FirstName\":\"" + name + "\",\"Avatar\":\"\",\"PlayerStateId\":" + state
            + ",\"GameId\":1,\"BoardId\":1,\"BoardType\":\"standard\",\"CurrentTime\":\"2024-01-01 10:00:00\",\"Scores\":["
            + string.Join(",", scores.Select(s => "{\"Score\":" + s + "}")) + "]}";
    }

    [Theory]
    [InlineData(1, 1, true, AllString.INTERMEDIATE, "NextRoundButton")]
    [InlineData(1, 1, false, AllString.INTERMEDIATE, null)]
    [InlineData(2, 1, false, AllString.INTERMEDIATE, "Waiting")]
    [InlineData(3, 3, false, AllString.FINALPOSITION, "RematchButton")]
    public void TheScoresScreenRanksTiesTogetherAndShowsTheStatesButton(int mine, int others, bool afterSubmit, string title, string button)
    {
        Harness h = new Harness();
        h.Register("Ann");
        h.Do("tap GenericPopup/Ok");
        int me = SceneBuilder.Api.userId;
        // Bob and Ann tie on 15; Dirk's third round is not counted while Ann has played two; Eva left before playing.
        string json = "{\"0\":" + Player(900001, "Bob", others, 10, 5) + ",\"1\":" + Player(me, "Ann", mine, 12, 3)
            + ",\"2\":" + Player(900002, "Dirk", others, 1, 1, 50) + ",\"3\":" + Player(900003, "Eva", 5)
            + ",\"4\":" + Player(900004, "Cas", others, 4, 2) + ",\"CurrentRound\":2}";
        // The scores screen is opened and fed the JSON directly, without a server round-trip.
        // IsFromSubmitRound is set first so it is in place when the list is handled.
        Driver.Find("CurrentGame").SetActive(true);
        InterMediatePopup.Instance.IsFromSubmitRound = afterSubmit;
        InterMediatePopup.Instance.OnAutoRefreshListDone(JSON.Parse(json));
        h.D.RunUntilIdle();
        string shown = h.Show();
        string rows = "CurrentGame/Scroll/Content/Row";
        Assert.Contains("CurrentGame/Title: " + title, shown);
        // Bob 10 + 5 and Ann 12 + 3 tie on 15 and share first place. Cas, with 6, comes third, not
        // second, because the tie takes two places.
        Assert.Contains(rows + "0/Name: Bob - 1e plaats", shown);
        Assert.Contains(rows + "1/Name: Ann - 1e plaats", shown);
        Assert.Contains(rows + "2/Name: Cas - 3e plaats", shown);
        Assert.Contains(rows + "3/Name: Dirk - 4e plaats", shown);
        // Dirk's total is 1 + 1 = 2; his third score of 50 is ignored while CurrentRound is 2.
        Assert.Contains(rows + "3/Total: Totaal: 2", shown);
        Assert.DoesNotContain("Round3", shown);
        // Only four rows are built, since Eva, who has no scores, gets no row.
        Assert.Equal(4, Driver.Find("CurrentGame/Scroll/Content").transform.childCount);
        foreach (string b in new[] { "NextRoundButton", "Waiting", "RematchButton" })
        {
            // At most one of the three state buttons is visible: the one named in the case, or
            // none when the case gives null.
            Assert.Equal(b == button, h.Active("CurrentGame/" + b));
        }
        if (button == "Waiting")
        {
            Assert.Contains("CurrentGame/Waiting: " + AllString.WAITINGFOROPPONENT, shown);
        }
        h.NoErrors();
    }
}
