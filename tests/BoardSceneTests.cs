using System;
using System.IO;
using Xunit;

// The classic Board scene (--scene board).
public class BoardSceneTests
{
    [Fact]
    public void BoardLogsInDealsChecksAndScoresDropsClearsShufflesAndSubmits()
    {
        // The default account Board.Start falls back to, made through the main scene.
        Harness h = new Harness();
        h.Do("tap Welcome/Register", "type Register/Email user@example.com", "type Register/UserName Bas",
            "type Register/Password 123", "type Register/ConfirmPassword 123", "tap Register/SignUp");

        string prefs = Harness.TempPrefs();
        h = new Harness(board: true, prefs: prefs);
        string s = h.Show();
        Assert.Contains("GameScreen/Turn: Ronde: 1", s);
        Assert.Contains("GameScreen/Score: Score: 0", s);
        Assert.Contains("GameScreen/Tiles: 20", s);
        Assert.Contains("Board/Rack/Slot19/", s);
        // A known rack, dealt by the board's own code.
        GameManager.Instance.Latter = "[\"D\",\"E\",\"N\",\"X\",\"A\",\"K\",\"T\"]";
        SceneBuilder.ClassicBoard.CreateTileObject();
        h.D.RunUntilIdle();

        // The first tile goes on the star or next to a tile.
        h.Do("drag Board/Rack/*/D Board/Grid/100");
        Assert.False(h.Active("Board/Grid/100/D"));
        // DE on the star: 2 + 1, its tiles no longer move; then EN down onto a double letter: 1 + 1*2.
        h.Do("drag Board/Rack/*/D Board/Grid/112", "drag Board/Rack/*/E Board/Grid/113");
        Assert.Contains("GameScreen/Score: Score: 3", h.Show());
        h.Do("drag Board/Grid/113 Board/Rack");
        Assert.True(h.Active("Board/Grid/113/E"));
        h.Do("drag Board/Rack/*/N Board/Grid/128");
        s = h.Show();
        Assert.Contains("GameScreen/Score: Score: 6", s);
        Assert.Contains("Board/Grid/128/N/Score: 2", s);
        // DEX is no word: not scored, and Clear takes it back while the words stay.
        h.Do("drag Board/Rack/*/X Board/Grid/114");
        Assert.Contains("GameScreen/Score: Score: 6", h.Show());
        h.Do("tap Board/ClearButton");
        s = h.Show();
        Assert.Contains("Board/Rack/Slot3/X/Letter: X", s);
        Assert.DoesNotContain("Board/Grid/114/", s);
        Assert.Contains("Board/Grid/113/E/Letter: E", s);
        Assert.Contains("GameScreen/Tiles: 4", s);
        // Shuffle deals the letters left, in a random order, from the first slot on.
        h.Do("tap Board/ShuffleButton");
        s = h.Show();
        foreach (string c in new[] { "X", "A", "K", "T" })
        {
            Assert.Matches("Board/Rack/Slot[0-3]/" + c + "/Letter: " + c, s);
        }
        Assert.DoesNotContain("Board/Rack/Slot4/", s);
        Assert.Contains("GameScreen/Tiles: 4", s);

        h.Do("tap Board/SubmitButton");
        s = h.Show();
        Assert.Contains("GameScreen/Turn: Ronde: 2", s);
        Assert.Contains("GameScreen/Score: Score: 6", s);
        Assert.Contains("GameScreen/Tiles: 20", s);
        // The submitted words come back on the board (BoardJson).
        Assert.Contains("Board/Grid/128/N/Letter: N", s);
        h.NoErrors();

        // The next start logs in with the saved account and loads the saved game.
        h = new Harness(board: true, prefs: prefs);
        s = h.Show();
        Assert.Contains("GameScreen/Turn: Ronde: 2", s);
        Assert.Contains("GameScreen/Score: Score: 6", s);
        h.NoErrors();
        // A first tile on the top row or the last cell with no tile beside it stays in the rack.
        GameManager.Instance.Latter = "[\"A\"]";
        SceneBuilder.ClassicBoard.CreateTileObject();
        h.D.RunUntilIdle();
        h.Do("drag Board/Rack/*/A Board/Grid/5", "drag Board/Rack/*/A Board/Grid/224");
        Assert.True(h.Active("Board/Rack/Slot0/A"));
        // NA reuses the N on its double letter, which counts once: 6 + 1 + 1.
        h.Do("drag Board/Rack/*/A Board/Grid/129");
        Assert.Contains("GameScreen/Score: Score: 8", h.Show());
        h.NoErrors();
    }
}
