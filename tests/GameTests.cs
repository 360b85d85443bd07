// The game list, creating a game, playing and submitting a round, the ad after
// a round and the sounds, each driven through the start's scene as a player would.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
    /// <summary>
    /// All two-letter words of words.txt beside the test binary, letters only and upper-cased so
    /// they compare with the tile names; read once for the class.
    /// </summary>
    static readonly string[] TwoLetterWords = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "words.txt"))
        .Where(w => w.Length == 2 && w.All(char.IsLetter)).Select(w => w.ToUpperInvariant()).ToArray();

    /// <summary>Creates a solo 5x20 game on the standard board through the create-game panel and opens it.</summary>
    static void OpenSoloGame(Harness h)
    {
        // Type1 and board 1 are chosen, Ok on the solo popup accepts playing alone, and Game0 is
        // then opened.
        h.Do("tap Menu/NewGame", "tap CreateGame/GameType", "tap CreateGame/GameTypePopup/Type1",
            "pick CreateGame/BoardType 1", "tap CreateGame/Create", "tap SoloGamePopup/Ok", "tap Menu/Games/Content/Game0");
    }

    /// <summary>The letters of the tiles under a tray or rack, slot by slot ("" for an empty slot).</summary>
    static string[] Letters(string tray)
    {
        Transform t = Driver.Find(tray).transform;
        // Example: slots holding A, nothing and B give {"A", "", "B"}.
        return Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).childCount > 0 ? t.GetChild(i).GetChild(0).name : "").ToArray();
    }

    /// <summary>A two-letter word of the word file that the dealt letters make.</summary>
    static string WordFrom(string[] letters)
    {
        // A word with a doubled letter needs that letter on at least two tiles, otherwise each
        // letter must be dealt once; First throws if the dealt letters make no word of the file.
        return TwoLetterWords.First(w => w[0] == w[1]
            ? letters.Count(l => l == w.Substring(0, 1)) > 1
            : letters.Contains(w.Substring(0, 1)) && letters.Contains(w.Substring(1, 1)));
    }

    static int Score(string word)
    {
        // Sums the plain letter values with no square bonus; callers double it for the DW star, so
        // letters worth 2 and 3 give 5, then 10.
        return word.Sum(c => RuleValidator.Instance.getScoreForLetter(c.ToString()));
    }

    /// <summary>Lays a dealt two-letter word on the star (a DW square) and the cell right of it and checks it; returns the word.</summary>
    static string LayWord(Harness h)
    {
        string word = WordFrom(Letters("GameScreen/Tray"));
        // The * step is there because the slot that holds each letter is not known beforehand.
        h.Do("drag GameScreen/Tray/*/" + word[0] + " GameScreen/BoardView/Board/112",
            "drag GameScreen/Tray/*/" + word[1] + " GameScreen/BoardView/Board/113", "tap GameScreen/Bottom/CheckButton");
        return word;
    }

    [Fact]
    public void GameListShowsInvitationsThatCanBeHeldAcceptedRefusedAndDeleted()
    {
        // Bob's prefs file is kept so that his later start logs in by itself and sees what Ann
        // sent meanwhile.
        string bob = Harness.TempPrefs();
        Harness h = new Harness(prefs: bob);
        h.Register("Bob");
        int bobId = SceneBuilder.Api.userId;
        h = new Harness();
        h.Register("Ann");
        // Ann invites Bob twice through the API, running to idle after each; the type 2 game, made
        // second, must be Game0 with 10x10, the type 1 game Game1 with 5x20.
        APIManager.Instance.CreateGame("1", "1", "standard", bobId.ToString(), null);
        h.D.RunUntilIdle();
        APIManager.Instance.CreateGame("2", "1", "standard", bobId.ToString(), null);
        h.D.RunUntilIdle();

        // Bob starts again (saved login): both invitations, newest first.
        h = new Harness(prefs: bob);
        string shown = h.Show();
        Assert.Contains("Menu/Games/Content/Game0/GameType: 10x10", shown);
        Assert.Contains("Menu/Games/Content/Game0/Opponents: Ann", shown);
        Assert.Contains("Menu/Games/Content/Game0/Turn: Uitnodiging", shown);
        Assert.Contains("Menu/Games/Content/Game1/GameType: 5x20", shown);
        // An open invitation offers Reject and not Delete.
        Assert.True(h.Active("Menu/Games/Content/Game1/Reject"));
        Assert.False(h.Active("Menu/Games/Content/Game1/Delete"));

        // Holding a row opens the opponents popup; the release alone must close it.
        h.Do("hold Menu/Games/Content/Game0");
        Assert.Contains("GenericOpponentPopup/Opponents: Ann", h.Show());
        h.Do("release Menu/Games/Content/Game0");
        Assert.False(h.Active("GenericOpponentPopup"));

        // An invitation does not open; accepting makes it Bob's turn, refusing makes it a stopped game that can be deleted.
        h.Do("tap Menu/Games/Content/Game0");
        // The star square stays inactive, which shows the invitation did not open a board.
        Assert.False(h.Active("GameScreen/BoardView/Board/112"));
        h.Do("tap Menu/Games/Content/Game0/Accept", "tap Menu/Games/Content/Game1/Reject");
        shown = h.Show();
        Assert.Contains("Menu/Games/Content/Game0/Turn: Jouw beurt - ronde 1", shown);
        Assert.False(h.Active("Menu/Games/Content/Game0/Accept"));
        Assert.Contains("Menu/Games/Content/Game1/Turn: Gestopt", shown);
        h.Do("tap Menu/Games/Content/Game1/Delete");
        // After Delete only the accepted game is left in the list.
        Assert.Equal(1, Driver.Find("Menu/Games/Content").transform.childCount);

        h.Do("tap Menu/Games/Content/Game0");
        Assert.False(h.Active("Menu"));
        Assert.Contains("GameScreen/Header/GameType: 10x10 - Ann", h.Show());
        // The 10x10 game deals ten tiles, against twenty in the 5x20 solo games.
        Assert.Equal(10, Letters("GameScreen/Tray").Count(l => l != ""));
        h.NoErrors();
    }

    [Fact]
    public void CreateGameAsksForTypeAndBoardOffersSoloAndAddsARandomOpponent()
    {
        // A random suffix makes Sam's name unique, so the search further on can take Player0 as
        // this Sam.
        string sam = "Sam" + Guid.NewGuid().ToString("N").Substring(0, 6);
        Harness h = new Harness();
        h.Register(sam);
        h = new Harness();
        h.Register("Rik");
        // Rik switches on Profile/Random and saves before Ann asks for a random opponent.
        h.Do("tap GenericPopup/Ok", "tap Menu/Profile", "tap Profile/Random", "tap Profile/Save");
        h = new Harness();
        h.Register("Ann");
        // The information button and back, then on with the panel.
        h.Do("tap GenericPopup/Ok", "tap Menu/NewGame", "tap CreateGame/Info", "tap Information/Back", "tap CreateGame/Create");
        string shown = h.Show();
        // Create checks in order: no type gives the type message; with Type2 chosen, no board
        // gives the board message; only with both does the solo question come.
        Assert.Contains("GenericPopup/Message: kies speltype", shown);
        h.Do("tap GenericPopup/Ok", "tap CreateGame/GameType", "tap CreateGame/GameTypePopup/Type2", "tap CreateGame/Create");
        Assert.Contains("GenericPopup/Message: Kies soort bord", h.Show());
        h.Do("tap GenericPopup/Ok", "pick CreateGame/BoardType 2", "tap CreateGame/Create");
        Assert.Contains("SoloGamePopup/Message: " + AllString.PLAYALONE, h.Show());
        // Cancel on the solo question keeps the create panel open, so a random opponent can be
        // added instead.
        h.Do("tap SoloGamePopup/Cancel", "tap CreateGame/Random");
        Assert.True(h.Active("GenericConfirmPopup"));
        h.Do("tap GenericConfirmPopup/Ok");
        Assert.Contains("CreateGame/Participants: " + AllString.PARTICIPANTS + " (1)", h.Show());
        // The random player's name is read from the second child of the invited list; it must be
        // non-empty and must later appear among the new game's opponents.
        string name = Driver.Find("CreateGame/Invited/Content").transform.GetChild(1).GetComponent<PlayerInfo>().playerNameTxt.text;
        Assert.NotEqual("", name);
        // Search from here picks an invitee (no "add as friend?" is asked).
        h.Do("tap CreateGame/Search", "type SearchFriend/SearchInput " + sam, "tap SearchFriend/Search",
            "tap SearchFriend/List/Content/Player0/Select", "tap SearchFriend/Done");
        shown = h.Show();
        Assert.Contains("CreateGame/Participants: " + AllString.PARTICIPANTS + " (2)", shown);
        Assert.Contains("/Name: " + sam, shown);

        h.Do("tap CreateGame/Create");
        shown = h.Show();
        Assert.False(h.Active("CreateGame"));
        Assert.Contains("Menu/Games/Content/Game0/GameType: 10x10", shown);
        // The opponents line is cut out of the shown text so that both names are looked for on
        // that one line.
        string opponents = shown.Split('\n').First(l => l.StartsWith("Menu/Games/Content/Game0/Opponents: "));
        Assert.Contains(name, opponents);
        Assert.Contains(sam, opponents);
        Assert.Contains("Menu/Games/Content/Game0/Turn: Jouw beurt - ronde 1", shown);
        h.Do("tap Menu/Games/Content/Game0");
        // A tile under slot 0 shows the tray was dealt.
        Assert.True(h.Active("GameScreen/Tray/Slot0/*"));
        h.NoErrors();
    }

    [Fact]
    public void PlayARoundLaysChecksLocksDeletesShufflesAndComesBackOnReopen()
    {
        Harness h = new Harness();
        h.Register("Ann");
        h.Do("tap GenericPopup/Ok");
        OpenSoloGame(h);
        string word = LayWord(h);
        // Doubled for the DW star; with letters worth 2 and 3 the word and the total both show 10.
        int points = Score(word) * 2;
        string shown = h.Show();
        Assert.Contains("GameScreen/BoardView/Board/112/" + word[0] + "/Letter: " + word[0], shown);
        Assert.Contains("GameScreen/Scores/Word: " + points, shown);
        Assert.Contains("GameScreen/Scores/Total: " + points, shown);

        // A confirmed tile stays put; a loose one goes back with delete.
        int empty = Array.IndexOf(Letters("GameScreen/Tray"), "");
        // A checked tile dragged back to an empty tray slot must stay on square 112.
        h.Do("drag GameScreen/BoardView/Board/112 GameScreen/Tray/Slot" + empty);
        Assert.Equal(1, Driver.Find("GameScreen/BoardView/Board/112").transform.childCount);
        int full = Array.FindIndex(Letters("GameScreen/Tray"), l => l != "");
        // One more tile goes unchecked to square 140: 20 dealt, minus the 2 laid, minus this one,
        // leaves 17.
        h.Do("drag GameScreen/Tray/Slot" + full + " GameScreen/BoardView/Board/140");
        Assert.Equal(17, Letters("GameScreen/Tray").Count(l => l != ""));
        // Delete takes back only the unchecked tile, so the tray holds 18 again.
        h.Do("tap GameScreen/Bottom/DeleteButton");
        Assert.Equal(0, Driver.Find("GameScreen/BoardView/Board/140").transform.childCount);
        // Sorted before and after, so the shuffle may reorder the tray but must keep the same
        // letters.
        string[] before = Letters("GameScreen/Tray").Where(l => l != "").OrderBy(l => l).ToArray();
        Assert.Equal(18, before.Length);
        h.Do("tap GameScreen/Bottom/ShuffleButton");
        Assert.Equal(before, Letters("GameScreen/Tray").Where(l => l != "").OrderBy(l => l).ToArray());

        // Back to the list and in again: the move was saved with the board.
        h.Do("tap GameScreen/Header/MenuButton", "tap Menu/Games/Content/Game0");
        shown = h.Show();
        Assert.Contains("GameScreen/BoardView/Board/113/" + word[1] + "/Letter: " + word[1], shown);
        Assert.Contains("GameScreen/Scores/Word: " + points, shown);
        Assert.Contains("GameScreen/Scores/Total: " + points, shown);
        // Reopening shows the same 18 tray tiles as before leaving.
        Assert.Equal(18, Letters("GameScreen/Tray").Count(l => l != ""));
        h.NoErrors();
    }

    /// <summary>What another player's client sends: one call with that player's token; returns the data.</summary>
    static JSONNode Call(string token, string method, params string[] fields)
    {
        using (HttpClient client = new HttpClient())
        {
            // A url-encoded form: method, token, then the extra fields joined with &.
            string body = "method=" + method + "&token=" + token + "&" + string.Join("&", fields);
            StringContent form = new StringContent(body, Encoding.UTF8, "application/x-www-form-urlencoded");
            // Blocks on Result for the reply; any status but "success" fails the test before data
            // is returned.
            JSONNode reply = JSON.Parse(client.PostAsync(Harness.Url, form).Result.Content.ReadAsStringAsync().Result);
            Assert.Equal("success", reply["status"].Value);
            return reply["data"];
        }
    }

    /// <summary>Another player accepts the invitation in their own client and submits round 1 without a word.</summary>
    static void PlayRoundElsewhere(string token, string gameId)
    {
        // The board id is read from the entry under "0" of the getboard data, and both the accept
        // and the submit need it.
        string boardId = Call(token, "getboard", "GameId=" + gameId)["0"]["BoardId"].Value;
        Call(token, "AcceptInvite", "BoardId=" + boardId);
        // Round 1 is sent with score 0 and no tiles.
        Call(token, "submitround", "GameId=" + gameId, "BoardId=" + boardId, "Turn=1", "Score=0");
    }

    [Fact]
    public void SubmitRefusesLooseTilesConfirmsShowsTheScoresAndTheRoundBoard()
    {
        // Ann plays with Bob and Cas, whose clients play their rounds while she waits.
        Harness h = new Harness();
        h.Register("Bob");
        int bob = SceneBuilder.Api.userId;
        string bobToken = SceneBuilder.Api.token;
        h = new Harness();
        h.Register("Cas");
        int cas = SceneBuilder.Api.userId;
        string casToken = SceneBuilder.Api.token;
        string ann = Harness.TempPrefs();
        h = new Harness(prefs: ann);
        h.Register("Ann");
        // Bob and Cas are invited by id, comma-separated, into one type 1 game on the standard
        // board.
        SceneBuilder.Api.CreateGame("1", "1", "standard", bob + "," + cas, null);
        h.D.RunUntilIdle();
        // Ann starts again from her prefs; the tutorial popup must be closed before the game list
        // is used.
        h = new Harness(prefs: ann);
        h.Do("tap TutorialPopup/CloseButton", "tap Menu/Games/Content/Game0");
        string gameId = GameManager.Instance.gameId;
        // A single tile on the star must be refused at submit.
        h.Do("drag GameScreen/Tray/Slot0 GameScreen/BoardView/Board/112", "tap GameScreen/Bottom/SubmitButton");
        Assert.Contains("GenericPopup/Message: " + AllString.INDIVIDUALLETTERNOTALLOWED, h.Show());
        h.Do("tap GenericPopup/Ok", "tap GameScreen/Bottom/DeleteButton");
        string word = LayWord(h);
        int points = Score(word) * 2;

        // The question tells an unpaid player about the ad, a paid one not.
        h.Do("tap GameScreen/Bottom/SubmitButton");
        Assert.Contains("SampleConfirmPopup/Message: " + AllString.SUBMITROUNDINFONORMALUSER, h.Show());
        h.Do("tap SampleConfirmPopup/Cancel");
        // Sets the paid flag directly on GameDataManager, without a purchase.
        GameDataManager.Instance.isPurchased = 1;
        h.Do("tap GameScreen/Bottom/SubmitButton");
        // A newline is added to both sides, so SUBMITROUNDINFO must be the whole rest of its line;
        // the one after Show covers the message being the last line.
        Assert.Contains("SampleConfirmPopup/Message: " + AllString.SUBMITROUNDINFO + "\n", h.Show() + "\n");
        h.Do("tap SampleConfirmPopup/Ok");
        string shown = h.Show();
        Assert.Contains("CurrentGame/Title: " + AllString.INTERMEDIATE, shown);
        Assert.Contains("CurrentGame/Scroll/Content/Row0/Name: Ann - 1e plaats", shown);
        Assert.Contains("CurrentGame/Scroll/Content/Row0/Total: Totaal: " + points, shown);
        Assert.Contains("CurrentGame/Scroll/Content/Row0/Rounds/Round1: Ronde 1: " + points, shown);
        Assert.Contains("CurrentGame/Waiting: " + AllString.WAITINGFOROPPONENT, shown);
        // Only Ann has a score row before another player's round arrives.
        Assert.DoesNotContain("Row1", shown);

        // Bob's round shows at once after a pull; Cas's by itself a while later, with the next round.
        PlayRoundElsewhere(bobToken, gameId);
        h.Do("pull CurrentGame/Scroll");
        shown = h.Show();
        Assert.Contains("CurrentGame/Scroll/Content/Row1/Name: Bob - 2e plaats", shown);
        Assert.Contains("CurrentGame/Waiting: " + AllString.WAITINGFOROPPONENT, shown);
        PlayRoundElsewhere(casToken, gameId);
        // Ten seconds pass (0.5 s a frame); time is real again while the reload is answered.
        Host.FixedDeltaTime = 0.5f;
        for (int i = 0; i < 20; i++)
        {
            Host.RunFrame();
        }
        Host.FixedDeltaTime = -1;
        h.D.RunUntilIdle();
        shown = h.Show();
        // Cas in row 2 is also 2nd: Bob and Cas both scored 0, so they share the place below Ann.
        Assert.Contains("CurrentGame/Scroll/Content/Row2/Name: Cas - 2e plaats", shown);
        Assert.False(h.Active("CurrentGame/Waiting"));
        // With all three rounds in, the waiting line hides and the next round can be started.
        Assert.True(h.Active("CurrentGame/NextRoundButton"));

        // Round 1's board, read-only, then back to the scores.
        h.Do("tap CurrentGame/Scroll/Content/Row0/Rounds/Round1");
        Assert.False(h.Active("CurrentGame"));
        // While the round board shows, the blocker is active, the bottom buttons are hidden and
        // the tray is empty.
        Assert.True(h.Active("GameScreen/Blocker"));
        Assert.False(h.Active("GameScreen/Bottom"));
        Assert.Contains("GameScreen/BoardView/Board/113/" + word[1] + "/Letter: " + word[1], h.Show());
        Assert.Equal(0, Letters("GameScreen/Tray").Count(l => l != ""));
        // Closing returns to the scores and brings the bottom buttons back.
        h.Do("tap GameScreen/Blocker/CloseRoundBoard");
        Assert.True(h.Active("CurrentGame"));
        Assert.True(h.Active("GameScreen/Bottom"));
        h.NoErrors();
    }

    [Fact]
    public void AfterSubmittingAnUnpaidPlayerGoesPastTheMissingAdToTheNextRound()
    {
        Harness h = new Harness();
        h.Register("Ann");
        h.Do("tap GenericPopup/Ok");
        OpenSoloGame(h);
        int points = Score(LayWord(h)) * 2;
        // A fresh registration leaves the paid flag at 0, so the submit goes through the ad.
        Assert.Equal(0, GameDataManager.Instance.isPurchased);
        // Cleared first, so the assert shows the ad request came from this submit.
        UnityEngine.Advertisements.Advertisement.LastAsked = null;
        h.Do("tap GameScreen/Bottom/SubmitButton", "tap SampleConfirmPopup/Ok");
        Assert.Equal("rewardedVideo", UnityEngine.Advertisements.Advertisement.LastAsked);
        h.NoErrors();
        // After the ad request no error may be logged and the next round button must be active.
        Assert.True(h.Active("CurrentGame/NextRoundButton"));
        h.Do("tap CurrentGame/NextRoundButton");
        string shown = h.Show();
        Assert.False(h.Active("CurrentGame"));
        Assert.False(h.Active("GameScreen/Blocker"));
        // Round 2's header; the total keeps round 1's points and the tray is filled back to 20.
        Assert.Contains("GameScreen/Header/Turn: " + AllString.TURN + "2", shown);
        Assert.Contains("GameScreen/Scores/Total: " + points, shown);
        Assert.Equal(20, Letters("GameScreen/Tray").Count(l => l != ""));
        h.NoErrors();
    }

    [Fact]
    public void SoundsPlayForATileDropACorrectWordAndAButtonAtTheSavedVolume()
    {
        string prefs = Harness.TempPrefs();
        Harness h = new Harness(prefs: prefs);
        h.Register("Ann");
        // Volume 0 is stored before the next start, which must read it into the source's volume;
        // nothing is played at start.
        PlayerPrefs.SetInt("audio", 0);
        h = new Harness(board: true, prefs: prefs);
        AudioManager audio = AudioManager.Instance;
        Assert.Equal(0f, audio.audioSource.volume);
        Assert.Equal(0, audio.audioSource.PlayCount);

        string word = WordFrom(Letters("Board/Rack"));
        h.Do("drag Board/Rack/*/" + word[0] + " Board/Grid/112");
        Assert.Equal("TileDrop", audio.audioSource.LastClip.name);
        h.Do("drag Board/Rack/*/" + word[1] + " Board/Grid/113");
        Assert.Equal("CorrectWord", audio.audioSource.LastClip.name);
        // Three plays after two drops: a TileDrop each, plus CorrectWord once the second letter
        // makes a word.
        Assert.Equal(3, audio.audioSource.PlayCount);
        h.Do("tap Board/ShuffleButton");
        Assert.Equal("ButtonSound", audio.audioSource.LastClip.name);
        // The shuffle button adds one more play, so four.
        Assert.Equal(4, audio.audioSource.PlayCount);
        h.NoErrors();
    }
}
