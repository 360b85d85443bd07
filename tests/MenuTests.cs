// Friends, profile, statistics, achievements, information, popups and the time-out overlay,
// driven as a player would; then PlayerPrefsManager's list and dictionary
// strings, Toast's line breaking and Achievement's average rounding.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Appends the first six hex digits of a fresh GUID, so a name registered on the shared test
    /// server in one run does not clash with the same name from an earlier run.
    /// </summary>
    static string Unique(string name)
    {
        return name + Guid.NewGuid().ToString("N").Substring(0, 6);
    }

    /// <summary>Plays a solo game of the type to its end through the game's APIManager, one total a round.</summary>
    static void FinishSoloGame(Harness h, string typeId, params int[] totals)
    {
        // gameId is set by the callback, which runs only while the driver pumps, so RunUntilIdle
        // must come before it is read.
        string gameId = null;
        SceneBuilder.Api.CreateGame(typeId, "1", "standard", string.Empty, d => gameId = d["gameId"].Value);
        h.D.RunUntilIdle();
        // Each value is the running total after that round, not the round's own score: the
        // achievement rows expected for 5, 12, 12 and 15, 15, 15 match final scores of 12 and 15
        // and a best round of 15.
        foreach (int total in totals)
        {
            JSONNode b = null;
            // The board is read fresh each round because its turn changes after every submit.
            SceneBuilder.Api.GetBoard(gameId, d => b = d[0]);
            h.D.RunUntilIdle();
            // The board's id, turn and letter JSON go back exactly as read, so the submit answers
            // the board the server handed out.
            SceneBuilder.Api.SubmitRound(gameId, typeId, b["BoardId"].Value, b["Turn"].Value, string.Empty, total.ToString(),
                b["LetterJson"].Value, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, true, null);
            h.D.RunUntilIdle();
        }
    }

    [Fact]
    public void FriendsSearchAddAndDelete()
    {
        string bob = Unique("Bob");
        Harness h = new Harness();
        // Bob is registered from a harness of his own, so he exists on the server as a second
        // account; the fresh harness then plays as Ann.
        h.Register(bob);
        h = new Harness();
        h.Register("Ann");
        // From create game a tick only picks an opponent: no "add as friend?", no request.
        h.Do("tap GenericPopup/Ok", "tap Menu/NewGame", "tap CreateGame/Search", "type SearchFriend/SearchInput " + bob,
            "tap SearchFriend/Search", "tap SearchFriend/List/Content/Player0/Select");
        // No confirm popup shows that the tick only chose an opponent.
        Assert.False(h.Active("SampleConfirmPopup"));
        h.Do("tap SearchFriend/Done");
        Assert.Contains("CreateGame/Participants: " + AllString.PARTICIPANTS + " (1)", h.Show());
        h.Do("tap CreateGame/Back", "tap Menu/Friends");
        // Ann's friend list is still empty, so opening Friends pops the not-found message, which
        // proves the earlier tick added nobody.
        Assert.Contains("SampleConfirmPopup/Message: " + AllString.FRIENNDNOTFOUND, h.Show());
        h.Do("tap SampleConfirmPopup/Ok", "type SearchFriend/SearchInput " + bob, "tap SearchFriend/Search");
        Assert.Contains("SearchFriend/List/Content/Player0/Name: " + bob, h.Show());
        h.Do("tap SearchFriend/List/Content/Player0/Select");
        Assert.Contains("SampleConfirmPopup/Message: " + AllString.ADDASFRIEND, h.Show());
        // Declined, then Done: no request goes out, so there is still no friend.
        h.Do("tap SampleConfirmPopup/Cancel", "tap SearchFriend/Done");
        Assert.Contains("SampleConfirmPopup/Message: " + AllString.FRIENNDNOTFOUND, h.Show());
        // This time the confirm is accepted, so Bob is the first row once the search panel is
        // left.
        h.Do("tap SampleConfirmPopup/Ok", "type SearchFriend/SearchInput " + bob, "tap SearchFriend/Search",
            "tap SearchFriend/List/Content/Player0/Select", "tap SampleConfirmPopup/Ok", "tap SearchFriend/Back");
        Assert.Contains("FriendList/List/Content/Friend0/Name: " + bob, h.Show());
        h.Do("tap FriendList/List/Content/Friend0/Delete");
        // Deleting the only friend empties the list again, and the not-found message comes back,
        // now in the generic popup.
        Assert.Contains("GenericPopup/Message: " + AllString.FRIENNDNOTFOUND, h.Show());
        h.NoErrors();
    }

    [Fact]
    public void ProfileEditThemeUpgradeAndLogOut()
    {
        Harness h = new Harness();
        string email = h.Register("Cas");
        h.Do("tap GenericPopup/Ok", "tap Menu/Profile");
        string shown = h.Show();
        Assert.Contains("Profile/UserName [input]: Cas", shown);
        Assert.Contains("Profile/Email [input]: " + email, shown);
        Assert.True(h.Active("Profile/Upgrade"));
        // Random play starts off for a new account; tapping Profile/Random before saving turns it
        // to "1".
        Assert.False(SceneBuilder.Profile.randomOnOffToggle.isOn);

        // The checks: empty name, invalid e-mail, empty e-mail.
        h.Do("type Profile/UserName", "tap Profile/Save");
        Assert.Contains("GenericPopup/Message: " + AllString.ENTERUSERNAME, h.Show());
        h.Do("tap GenericPopup/Ok", "type Profile/UserName Cas2", "type Profile/Email cas@", "tap Profile/Save");
        Assert.Contains("GenericPopup/Message: " + AllString.EMAILADDRESSNOTVALID, h.Show());
        h.Do("tap GenericPopup/Ok", "type Profile/Email", "tap Profile/Save");
        Assert.Contains("GenericPopup/Message: " + AllString.EMAILADDRESSNOTEMPTY, h.Show());

        // Upgrade: the store answers unpaid, so the button stays.
        h.Do("tap GenericPopup/Ok", "tap Profile/Upgrade", "tap UpgradeIAPPopup/Buy");
        Assert.Contains("GenericPopup/Message: De aankoop is niet gelukt.", h.Show());
        h.Do("tap GenericPopup/Ok", "tap UpgradeIAPPopup/Close");
        Assert.True(h.Active("Profile/Upgrade"));
        Assert.Equal(0, GameDataManager.Instance.isPurchased);

        // A theme colour and the new name, saved; the panel closes.
        Color blue = (Color32)Driver.Find("Profile/Themes/Color1").GetComponent<Image>().color;
        h.Do("type Profile/Email " + email, "tap Profile/ThemeButton", "tap Profile/Themes/Color1");
        // Picking a colour recolours both the profile preview and the game background at once,
        // before any save.
        Assert.Equal(blue, SceneBuilder.Profile.ThemeImage.color);
        Assert.Equal(blue, SceneBuilder.Game.bg.color);
        h.Do("tap Profile/Random", "tap Profile/Save");
        // Only a successful save closes the panel; the failed saves above left it open.
        Assert.False(h.Active("Profile"));
        Assert.Equal("Cas2", GameDataManager.Instance.strFirstName);
        Assert.Equal("1", GameDataManager.Instance.strIsRandom);
        Assert.Equal(HexColor.ColorToHex(blue), GameDataManager.Instance.strTheme);
        h.Do("tap Menu/Profile");
        Assert.Contains("Profile/UserName [input]: Cas2", h.Show());

        // Log out: asked first, then the welcome screen without the saved login.
        h.Do("tap Profile/Logout");
        Assert.Contains("LogoutPopup/Message: " + AllString.SURELOGOUT, h.Show());
        h.Do("tap LogoutPopup/Ok");
        Assert.True(h.Active("Welcome"));
        Assert.False(h.Active("Profile"));
        Assert.False(h.Active("Menu"));
        Assert.Equal(string.Empty, SceneBuilder.Api.token);
        Assert.False(PlayerPrefs.HasKey("Email"));

        // The next start's login colours the background with the saved theme.
        h = new Harness();
        // The fresh start shows the default background, so the match after login proves that the
        // login applied the saved theme.
        Assert.NotEqual(blue, SceneBuilder.Game.bg.color);
        h.Do("tap Welcome/Login", "type Login/Email " + email, "type Login/Password geheim", "tap Login/LoginButton");
        Assert.Equal(blue, SceneBuilder.Game.bg.color);
        h.NoErrors();
    }

    [Fact]
    public void ProfilePhotoFromTheAlbumIsRotatedCroppedAndUploaded()
    {
        // A 320x320 PNG in the album (the device stand-in reads its size from the header).
        string picture = Path.Combine(Path.GetTempPath(), Unique("album") + ".png");
        // The array is exactly as long as the header copied into it; the file holds no pixel data.
        byte[] png = new byte[24];
        new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 1, 0x40, 0, 0, 1, 0x40 }.CopyTo(png, 0);
        File.WriteAllBytes(picture, png);
        // The album path is static, so it is cleared again once the photo is saved.
        Prime31.EtceteraAndroid.AlbumPicturePath = picture;
        Harness h = new Harness();
        h.Register("Pia");
        h.Do("tap GenericPopup/Ok", "tap Menu/Profile", "tap Profile/PhotoButton", "tap Profile/PhotoPopup/Album");
        Image image = Driver.Find("Profile/PhotoPopup/Image").GetComponent<Image>();
        Assert.Equal(320, image.sprite.texture.width);
        Assert.True(h.Active("Profile/PhotoPopup/SetImage"));
        h.Do("tap Profile/PhotoPopup/Rotate");
        // One tap turns the image a quarter turn; Unity reports local Euler angles in the range 0
        // to 360, so it reads 270.
        Assert.Equal(270f, image.transform.localEulerAngles.z);
        // The next picture starts unturned.
        h.Do("tap Profile/PhotoPopup/Album");
        // Choosing another picture resets the rotation.
        Assert.Equal(0f, image.transform.localEulerAngles.z);
        h.Do("tap Profile/PhotoPopup/SetImage", "tap Profile/Save");
        // Cleared before the asserts, so a failing check cannot leave the path set for later
        // tests.
        Prime31.EtceteraAndroid.AlbumPicturePath = null;
        // The crop is uploaded, named in the profile, and comes back from the server as the player's picture.
        Assert.NotEqual(string.Empty, GameDataManager.Instance.strAvatar);
        Assert.Equal(640, GameDataManager.Instance.ProfileSprite.texture.width);
        Assert.Equal(284, GameDataManager.Instance.ProfileSprite.texture.height);
        h.NoErrors();
    }

    [Fact]
    public void StatisticsShowWonDrawLostAndRankPerMode()
    {
        Harness h = new Harness();
        h.Register("Dirk");
        h.Do("tap GenericPopup/Ok");
        FinishSoloGame(h, "7", 5, 12, 12);
        h.Do("tap Menu/Statistics");
        Assert.Contains("Statistics/Title: " + AllString.STAT_TITLE + "Dirk", h.Show());
        // The total (no rank), then the one mode played; the other modes are left out.
        Assert.Equal(new[] { AllString.TOTAL, "", AllString.WON, AllString.DRAW, AllString.LOST, "Dirk", "1", "0", "0",
            AllString.THREEXTENMINI, "", AllString.WON, AllString.DRAW, AllString.LOST, AllString.RANK, "Dirk", "1", "0", "0" },
            Texts("Statistics/List/Content").GetRange(0, 19));
        // The rank counts other players of the shared test server.
        Assert.Equal(20, Texts("Statistics/List/Content").Count);
        h.NoErrors();
    }

    [Fact]
    public void AchievementsShowOneRowPerMode()
    {
        Harness h = new Harness();
        h.Register("Eva");
        h.Do("tap GenericPopup/Ok");
        FinishSoloGame(h, "7", 5, 12, 12);
        FinishSoloGame(h, "7", 15, 15, 15);
        FinishSoloGame(h, "1", 9, 9, 9, 9, 9);
        h.Do("tap Menu/Achievements");
        // type, category, average (13.5 rounded), high word, high round, high score
        Assert.Equal(new[] { "5x20", "Solo", "9", "0", "9", "9", "3x10 mini", "Solo", "14", "0", "15", "15" },
            Texts("Achievements/List/Content"));
        h.NoErrors();
    }

    [Fact]
    public void InformationExplainsAGameTypeAndOpensTheTerms()
    {
        Harness h = new Harness();
        h.Register("Fem");
        h.Do("tap GenericPopup/Ok", "tap Menu/Information", "tap Information/Items/ExplainGames");
        Assert.False(h.Active("Information/Items"));
        // This counts the Text components under the list, one for each game type button.
        Assert.Equal(10, Texts("Information/GameTypes").Count);
        h.Do("tap Information/GameTypes/X+");
        string shown = h.Show();
        Assert.Contains("ExplainGames/Title: X+", shown);
        Assert.Contains("ExplainGames/Description: Je legt elke ronde één woord.", shown);
        h.Do("tap ExplainGames/Back", "tap Information/GameTypes/10x10");
        Assert.Contains("ExplainGames/Description: Je speelt 10 rondes. Elke ronde krijg je 10 letters", h.Show());
        h.Do("tap ExplainGames/Back", "tap Information/Back");
        Assert.False(h.Active("Information"));
        Assert.True(h.Active("Menu"));
        h.Do("tap Menu/Information", "tap Information/Items/Terms", "tap Terms/GeneralTerms");
        // The terms link opens outside the app, so the check reads the last URL opened.
        Assert.StartsWith("http://terms.example/", Application.LastOpenedURL);
        h.NoErrors();
    }

    [Fact]
    public void TimedOutRequestShowsTheOverlayAndTryAgainSendsItAgainAndAToastHides()
    {
        // A server that takes the request and never answers; 0.5 s a frame, so the 15 s time-out passes at once.
        TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
        silent.Start();
        int port = ((IPEndPoint)silent.LocalEndpoint).Port;
        // A new temporary prefs file keeps a saved login from another test out of this start.
        Host.PrefsPath = Harness.TempPrefs();
        // The main scene is built against the silent port instead of the usual test server.
        SceneBuilder.BuildMain("http://127.0.0.1:" + port + "/public/api");
        Host.FixedDeltaTime = 0.5f;
        GameServer server = null;
        try
        {
            Driver d = new Driver();
            d.RunUntilIdle();
            foreach (string line in new[] { "tap Welcome/Login", "type Login/Email niemand@test.nl", "type Login/Password geheim", "tap Login/LoginButton" })
            {
                // Run returns an empty string when the step went through.
                Assert.Equal(string.Empty, d.Run(line));
            }
            Assert.True(Driver.Find("TimeoutPopup").activeSelf);
            // While the overlay is up, the loading indicator is hidden.
            Assert.False(Driver.Find("Loading").activeSelf);

            // The server is back (and time is real again): try again sends the same login, and its answer shows.
            Host.FixedDeltaTime = -1;
            // The silent listener has to stop first so the game server can bind the same port,
            // which the already built scene still points at.
            silent.Stop();
            server = new GameServer(Path.Combine(AppContext.BaseDirectory, "words.txt"));
            server.Start(port);
            // Try again resends the stored login request; nothing is typed again.
            d.Run("tap TimeoutPopup/TryAgain");
            Assert.False(Driver.Find("TimeoutPopup").activeSelf);
            // The new server knows no such account, so the login is refused and its message shows.
            Assert.Contains("GenericPopup/Message: Onjuist e-mailadres of wachtwoord", d.Show());

            // A toast shows its text, then hides by itself after about 4 s.
            Driver.Find("Toast").GetComponent<Toast>().ShowToast("Woord gevonden");
            Assert.Contains("popup: Toast (Toast)", d.Show());
            Host.FixedDeltaTime = 0.5f;
            // With frames sped up again, 4.5 simulated seconds pass quickly; the extra half second
            // leaves room for the frame that hides the toast.
            d.Wait(4.5);
            Assert.False(Driver.Find("Toast").activeSelf);
            Assert.Empty(Host.Errors);
        }
        finally
        {
            // These statics outlive the test, so they are reset even when an assert throws.
            Host.FixedDeltaTime = -1;
            silent.Stop();
            if (server != null)
            {
                server.Stop();
            }
        }
    }

    [Fact]
    public void PlayerPrefsListAndDictionaryStrings()
    {
        // The harness resets prefs and sets up the singletons; the instance itself is not needed.
        new Harness();
        PlayerPrefsManager m = PlayerPrefsManager.Instance;
        // The string is stored as written, keeping order and duplicates.
        m.SetListPlayerPref(new List<string> { "x", "y", "x" }, "list");
        Assert.Equal("x,y,x", PlayerPrefs.GetString("list"));
        // Reading back drops the repeated "x" and keeps first-seen order.
        Assert.Equal(new List<string> { "x", "y" }, m.GetListPlayerPref("list"));
        m.SetListPlayerPref(new List<string>(), "list");
        // An empty list reads back as null, not as an empty list.
        Assert.Null(m.GetListPlayerPref("list"));

        Dictionary<string, string> scores = new Dictionary<string, string> { { "0", "12" }, { "1", "7" } };
        m.SetDictionaryPlayerPref(scores, "dict");
        // Pairs are stored as key:value, comma-separated, in insertion order.
        Assert.Equal("0:12,1:7", PlayerPrefs.GetString("dict"));
        Assert.Equal(scores, m.GetDictionaryPlayerPref("dict"));
        scores["2"] = string.Empty;
        m.SetDictionaryPlayerPref(scores, "dict");
        // An entry with an empty value still survives the round trip.
        Assert.Equal(scores, m.GetDictionaryPlayerPref("dict"));
        m.SetDictionaryPlayerPref(null, "dict");
        // Storing null reads back as null.
        Assert.Null(m.GetDictionaryPlayerPref("dict"));
    }

    /// <summary>
    /// The cases show that a short message stays as it is; a long one breaks at spaces, with each
    /// line ending in a newline; a word too long for a line is cut where the line fills; and at
    /// most two lines show, so the words after "veertien" do not appear.
    /// </summary>
    [Theory]
    [InlineData("Kort bericht", "Kort bericht")]
    [InlineData("een twee drie vier vijf zes zeven acht negen tien elf twaalf dertien veertien vijftien zestien zeventien",
        "een twee drie vier vijf zes zeven acht\nnegen tien elf twaalf dertien veertien\n")]
    [InlineData("aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa bbb ccc", "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa\n bbb ccc\n")]
    [InlineData("aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaabbbbbbbbb", "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa\nbbbbbbbbb\n")]
    public void ToastBreaksLongTextIntoTwoLines(string message, string shown)
    {
        new Harness();
        Driver.Find("Toast").GetComponent<Toast>().ShowToast(message);
        // Windows line endings are normalised so the expected strings hold on any platform.
        Assert.Equal(shown, Driver.Find("Toast/Message").GetComponent<Text>().text.Replace("\r\n", "\n"));
    }

    /// <summary>
    /// 12.5 giving 13 rather than 12 tells half-up apart from rounding half to even, and 12.49
    /// giving 12 shows the value is rounded once, not first to 12.5 and then to 13.
    /// </summary>
    [Theory]
    [InlineData("12.5", "13")]
    [InlineData("12.49", "12")]
    [InlineData("9.5", "10")]
    [InlineData("12.0", "12")]
    [InlineData("7", "7")]
    public void AchievementRoundsTheAverageHalfUp(string average, string shown)
    {
        // A component on a bare new GameObject is enough; Init needs no scene.
        Achievement a = new GameObject("Row").AddComponent<Achievement>();
        // Only the average is checked, so one shared Text takes the other five fields.
        a.GametypeTxt = a.categoryTxt = a.wordScoreTxt = a.RoundScoreTxt = a.TotalScoreTxt = new GameObject("Text").AddComponent<Text>();
        // The average gets its own Text so the other fields cannot overwrite it.
        a.AverageScoreTxt = new GameObject("Average").AddComponent<Text>();
        a.Init(new AchievementItemModel { GameType = "5x20", Category = "Solo", AverageScore = average });
        Assert.Equal(shown, a.AverageScoreTxt.text);
    }

    /// <summary>The texts under a path, in order.</summary>
    static List<string> Texts(string path)
    {
        List<string> texts = new List<string>();
        // GetComponentsInChildren includes the object at the path itself and walks its children in
        // hierarchy order, skipping inactive ones, so the list follows what shows on screen from
        // top to bottom.
        foreach (Text t in Driver.Find(path).GetComponentsInChildren<Text>())
        {
            texts.Add(t.text);
        }
        return texts;
    }
}
