using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Chat in a game, and contests: list, details with rounds, join.
public class ChatContestTests
{
    [Fact]
    public void ChatMessageIsSentShownAndLoadedAgain()
    {
        Harness h = new Harness();
        h.Register("Chris");
        h.Do("tap GenericPopup/Ok", "tap Menu/NewGame", "tap CreateGame/GameType", "tap CreateGame/GameTypePopup/Type1",
            "pick CreateGame/BoardType 1", "tap CreateGame/Create", "tap SoloGamePopup/Ok",
            "tap Menu/Games/Content/Game0", "tap GameScreen/Header/ChatButton");
        Assert.DoesNotContain("Chat/Messages/Content/", h.Show());
        h.Do("type Chat/MessageInput Hallo daar", "tap Chat/Send");
        string s = h.Show();
        Assert.Contains("Chat/Messages/Content/Message(Clone): Chris: Hallo daar", s);
        Assert.Contains("Chat/MessageInput [input]: \n", s);
        // Closing on the player's own turn leaves the board open.
        h.Do("tap Chat/Close");
        Assert.False(h.Active("Chat"));
        Assert.True(h.Active("GameScreen"));
        h.NoErrors();

        // A new start logs in by itself; the game's chat comes from the server.
        h = new Harness(prefs: Host.PrefsPath);
        h.Do("tap Menu/Games/Content/Game0", "tap GameScreen/Header/ChatButton");
        Assert.Contains("Chat/Messages/Content/Message(Clone): Chris: Hallo daar", h.Show());
        h.NoErrors();
    }

    [Fact]
    public void ContestDetailsShowRoundsAndJoiningAddsItsGame()
    {
        // Everyone who joins a contest plays in its one game.
        Harness h = new Harness();
        h.Register("Bram");
        h.Do("tap GenericPopup/Ok", "tap Menu/Contests", "tap Contests/List/Content/Contest0/Join");
        h = new Harness();
        h.Register("Connie");
        h.Do("tap GenericPopup/Ok", "tap Menu/Contests");
        string s = h.Show();
        Assert.Matches(@"Contests/List/Content/Contest0: Zomerwedstrijd \| \d\d/\d\d/\d\d - \d\d/\d\d/\d\d\n", s);
        Assert.Contains("Contests/List/Content/Contest2: Herfstbeker", s);
        Assert.Contains("Contests/List/Content/Contest0/Join/Text: Meedoen", s);

        h.Do("tap Contests/List/Content/Contest0");
        s = h.Show();
        Assert.Contains("ContestDescription/Name: Zomerwedstrijd", s);
        Assert.Contains("ContestDescription/Description: Vijf rondes van twintig letters", s);
        Assert.Contains("ContestDescription/GameType: 5x20", s);
        Assert.Equal(5, Regex.Matches(s, @"Round\(Clone\)/Name: Ronde \d").Count);
        Assert.Matches(@"Round\(Clone\)/Name: Ronde 5\n[^\n]*/Date: \d\d/\d\d/\d{4}\n[^\n]*/Time: \d\d:\d\d\n", s);

        h.Do("tap ContestDescription/Join");
        Assert.False(h.Active("ContestDescription"));
        s = h.Show();
        Assert.Contains("Menu/Games/Content/Game0/GameType: 5x20 - wedstrijd", s);
        Assert.Contains("Menu/Games/Content/Game0/Turn: Jouw beurt - ronde 1", s);
        // Joined: the row no longer offers to join.
        h.Do("tap Menu/Contests");
        s = h.Show();
        Assert.DoesNotContain("Contest0/Join", s);
        Assert.Contains("Contest1/Join/Text: Meedoen", s);

        // After the round, the scores count down to the next round and show the contest's details.
        h.Do("tap Contests/Back", "tap Menu/Games/Content/Game0", "tap GameScreen/Bottom/SubmitButton", "tap SampleConfirmPopup/Ok");
        Assert.Matches(@"CurrentGame/Waiting: Ronde 2 begint over .*(uur|minuten)", h.Show());
        h.Do("tap CurrentGame/ContestButton");
        Assert.Contains("ContestDescription/Name: Zomerwedstrijd", h.Show());
        Assert.False(h.Active("ContestDescription/Join"));
        h.NoErrors();
    }
}
