// Start and auto-login, register, log in and forgot password, and the checks of the
// register and login screens, driven as a player would; a login changed in the profile, and the
// retry of a failed request.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class AccountTests
{
    /// <summary>
    /// Builds three starts on one prefs file so that a login saved by one start is seen by the
    /// next: the second start must reach the game list by itself, and the third, with a stored
    /// password the server refuses, must fall back to the welcome screen.
    /// </summary>
    [Fact]
    public void StartLogsInWithTheSavedLoginAndAFailedOneReturnsToWelcome()
    {
        // Every Harness given this path shares the same stored prefs; a Harness built without it
        // starts with none saved.
        string prefs = Harness.TempPrefs();
        Harness h = new Harness(prefs: prefs);
        // With nothing saved yet, the first start must show Welcome and must not leave Splash
        // active.
        Assert.True(h.Active("Welcome"));
        Assert.False(h.Active("Splash"));
        // Register returns the email it typed; it is kept for the final check that the prefs file
        // on disk no longer holds it.
        string email = h.Register("Auto");

        // Next start with the saved login: logged in by itself, on the game list.
        h = new Harness(prefs: prefs);
        string shown = h.Show();
        Assert.Contains("Menu/UserName: Auto", shown);
        Assert.DoesNotContain("GenericPopup/Title: Error", shown);
        Assert.False(h.Active("Welcome"));
        // The token and user id held by the API must be set and must equal the values stored under
        // LoginToken and UserId.
        Assert.NotEqual(string.Empty, SceneBuilder.Api.token);
        Assert.Equal(SceneBuilder.Api.token, PlayerPrefs.GetString("LoginToken"));
        Assert.True(SceneBuilder.Api.userId > 0);
        Assert.Equal(SceneBuilder.Api.userId, PlayerPrefs.GetInt("UserId"));
        // Auto-login must also load the game type data, ten entries here.
        Assert.Equal(10, GameDataManager.Instance.GameTypeData.Count);
        h.NoErrors();

        // A saved login the server refuses: the message, then the prefs are cleared and the welcome screen opens.
        PlayerPrefs.SetString("Password", "verkeerd");
        h = new Harness(prefs: prefs);
        Assert.Contains("GenericPopup/Message: " + AllString.AUTOLOGINFAIL, h.Show());
        Assert.False(h.Active("Splash"));
        h.Do("tap GenericPopup/Ok");
        Assert.True(h.Active("Welcome"));
        Assert.False(h.Active("Menu"));
        Assert.False(PlayerPrefs.HasKey("Email"));
        Assert.False(PlayerPrefs.HasKey("Password"));
        // Reads the prefs file itself rather than PlayerPrefs, so the email must be gone from what
        // was written to disk too.
        Assert.DoesNotContain(email, File.ReadAllText(prefs));
        h.NoErrors();
    }

    [Fact]
    public void RegisterLogsInAndOpensTheGameList()
    {
        Harness h = new Harness();
        string email = h.Register("Ann");
        string shown = h.Show();
        // The success popup and the game list are both present after one Register call.
        Assert.Contains("GenericPopup/Message: " + AllString.REGISTRATIONSUCCESSFUL, shown);
        Assert.Contains("Menu/UserName: Ann", shown);
        Assert.False(h.Active("Register"));
        Assert.Equal(email, PlayerPrefs.GetString("Email"));
        Assert.Equal("geheim", PlayerPrefs.GetString("Password"));
        Assert.NotEqual(string.Empty, SceneBuilder.Api.token);
        h.NoErrors();
    }

    /// <summary>
    /// Both password fields get an extra space after the field name, so the typed value starts with
    /// a space; the stored password must still be plain geheim, and the next start must log in with
    /// it.
    /// </summary>
    [Fact]
    public void RegisterWithASpaceBeforeThePasswordLogsInNowAndAtTheNextStart()
    {
        string prefs = Harness.TempPrefs();
        Harness h = new Harness(prefs: prefs);
        h.Do("tap Welcome/Register", "type Register/Email " + Harness.NewEmail(), "type Register/UserName Cas",
            "type Register/Password  geheim", "type Register/ConfirmPassword  geheim", "tap Register/SignUp");
        Assert.Contains("Menu/UserName: Cas", h.Show());
        Assert.Equal("geheim", PlayerPrefs.GetString("Password"));

        // A new Harness on the same prefs file stands for the next start of the game.
        h = new Harness(prefs: prefs);
        Assert.Contains("Menu/UserName: Cas", h.Show());
        h.NoErrors();
    }

    /// <summary>
    /// Each row leaves one field empty or wrong and names the message it must give; "ann@" has an @
    /// but nothing after it and must give EMAILADDRESSNOTVALID, and the last row differs only in
    /// the confirm field, geheim2.
    /// </summary>
    [Theory]
    [InlineData("", "Ann", "geheim", "geheim", AllString.EMAILADDRESSNOTEMPTY)]
    [InlineData("ann@", "Ann", "geheim", "geheim", AllString.EMAILADDRESSNOTVALID)]
    [InlineData("ann@test.nl", "", "geheim", "geheim", AllString.USERNAMENOTEMPTY)]
    [InlineData("ann@test.nl", "Ann", "", "", AllString.PASSWDADDRESSNOTEMPTY)]
    [InlineData("ann@test.nl", "Ann", "geheim", "geheim2", AllString.CONFIRMPASSWORDNOTMATCH)]
    public void RegisterRefusesWhatIsMissingOrWrong(string email, string name, string password, string confirm, string message)
    {
        Harness h = new Harness();
        // Empty values are still sent as type commands, with nothing after the field name.
        h.Do("tap Welcome/Register", "type Register/Email " + email, "type Register/UserName " + name,
            "type Register/Password " + password, "type Register/ConfirmPassword " + confirm, "tap Register/SignUp");
        Assert.Contains("GenericPopup/Message: " + message, h.Show());
        Assert.True(h.Active("Register"));
        Assert.False(h.Active("Menu"));
        // An empty token shows that no register or login call succeeded.
        Assert.Equal(string.Empty, SceneBuilder.Api.token);
    }

    [Fact]
    public void LogInWithAWrongPasswordThenForgotPasswordThenTheRightOne()
    {
        Harness h = new Harness();
        string email = h.Register("Bea");

        // The steps that follow tap Welcome/Login, so this start is not logged in.
        h = new Harness();
        h.Do("tap Welcome/Login", "type Login/Email " + email, "type Login/Password fout", "tap Login/LoginButton");
        Assert.Contains("GenericPopup/Message: Onjuist e-mailadres of wachtwoord", h.Show());
        Assert.True(h.Active("Login"));
        // Forgot password works from the email still in the login field, and the message must name
        // that address.
        h.Do("tap GenericPopup/Ok", "tap Login/ForgotPassword");
        Assert.Contains("GenericPopup/Message: Er is een e-mail gestuurd naar " + email, h.Show());
        // Only the password is typed again; the email from the failed try stays in its field.
        h.Do("tap GenericPopup/Ok", "type Login/Password geheim", "tap Login/LoginButton");
        Assert.Contains("Menu/UserName: Bea", h.Show());
        Assert.False(h.Active("Login"));
        Assert.Equal(email, PlayerPrefs.GetString("Email"));
        Assert.Equal("geheim", PlayerPrefs.GetString("Password"));
        // The token stored for auto-login must be the one this login received.
        Assert.Equal(SceneBuilder.Api.token, PlayerPrefs.GetString("LoginToken"));
        h.NoErrors();
    }

    [Fact]
    public void LogInWithASpaceBeforeThePasswordLogsInAtTheNextStart()
    {
        // Bob-style setup: the account is made in a throwaway Harness, then a separate prefs file
        // is used so that the stored login comes from the login screen and not from registering.
        string email = new Harness().Register("Dirk");
        string prefs = Harness.TempPrefs();
        Harness h = new Harness(prefs: prefs);
        h.Do("tap Welcome/Login", "type Login/Email " + email, "type Login/Password  geheim", "tap Login/LoginButton");
        Assert.Contains("Menu/UserName: Dirk", h.Show());

        h = new Harness(prefs: prefs);
        Assert.Contains("Menu/UserName: Dirk", h.Show());
        h.NoErrors();
    }

    [Fact]
    public void AnEmailAndPasswordChangedInTheProfileAreKeptForTheNextStart()
    {
        string prefs = Harness.TempPrefs();
        Harness h = new Harness(prefs: prefs);
        h.Register("Fien");
        string email = Harness.NewEmail();
        // The first Ok closes the registration popup; the email and then the password are changed
        // with two separate Saves, and both must reach the prefs the next start reads.
        h.Do("tap GenericPopup/Ok", "tap Menu/Profile", "type Profile/Email " + email, "tap Profile/Save");
        h.Do("tap Menu/Profile", "type Profile/Password nieuw", "tap Profile/Save");
        Assert.False(h.Active("Profile"));

        h = new Harness(prefs: prefs);
        Assert.Contains("Menu/UserName: Fien", h.Show());
        Assert.Equal(email, PlayerPrefs.GetString("Email"));
        Assert.Equal("nieuw", PlayerPrefs.GetString("Password"));
        h.NoErrors();
    }

    /// <summary>
    /// Rows: empty email, an address without @, an empty password; none may leave an Email key in
    /// PlayerPrefs.
    /// </summary>
    [Theory]
    [InlineData("", "geheim", AllString.EMAILADDRESSNOTEMPTY)]
    [InlineData("bea.test.nl", "geheim", AllString.EMAILADDRESSNOTVALID)]
    [InlineData("bea@test.nl", "", AllString.PASSWDADDRESSNOTEMPTY)]
    public void LogInRefusesWhatIsMissingOrWrong(string email, string password, string message)
    {
        Harness h = new Harness();
        h.Do("tap Welcome/Login", "type Login/Email " + email, "type Login/Password " + password, "tap Login/LoginButton");
        Assert.Contains("GenericPopup/Message: " + message, h.Show());
        Assert.True(h.Active("Login"));
        Assert.False(h.Active("Menu"));
        Assert.False(PlayerPrefs.HasKey("Email"));
    }

    [Fact]
    public void ARequestThatFailsIsSentAgainNotTheOneStartedAfterIt()
    {
        // Between the game and the server: the first getprofile call fails (503), the rest pass.
        int port = Harness.FreePort();
        // The game is later pointed at this port, so every request it makes passes through this
        // listener.
        HttpListener net = new HttpListener();
        net.Prefixes.Add("http://127.0.0.1:" + port + "/");
        net.Start();
        // Set once by the listener task when it sends the 503; asserted at the end to show the
        // failure really happened.
        bool failed = false;
        Task.Run(async () =>
        {
            HttpClient client = new HttpClient();
            while (net.IsListening)
            {
                HttpListenerContext c = await net.GetContextAsync();
                // The whole form body is read to find the method, then forwarded unchanged to
                // Harness.Url.
                string body = new StreamReader(c.Request.InputStream).ReadToEnd();
                if (!failed && body.Contains("method=getprofile"))
                {
                    failed = true;
                    c.Response.StatusCode = 503;
                }
                else
                {
                    // The real server's reply bytes are copied back as this response's body.
                    HttpResponseMessage reply = await client.PostAsync(Harness.Url, new StringContent(body, Encoding.UTF8, "application/x-www-form-urlencoded"));
                    c.Response.OutputStream.Write(await reply.Content.ReadAsByteArrayAsync());
                }
                c.Response.Close();
            }
        });
        string prefs = Harness.TempPrefs();
        // Registers through the real server first; the rebuilt scene then starts from these prefs
        // and must show Eva's menu.
        new Harness(prefs: prefs).Register("Eva");
        SceneBuilder.BuildMain("http://127.0.0.1:" + port + "/public/api");
        Driver d = new Driver();
        d.RunUntilIdle();
        Assert.Contains("Menu/UserName: Eva", d.Run("show"));

        // Two requests at once; the earlier one fails and is sent again.
        int profiles = 0, games = 0;
        // GetProfile is started first, so the single 503 falls on it and not on GetGames started
        // right after.
        SceneBuilder.Api.GetProfile(data => profiles++);
        SceneBuilder.Api.GetGames(data => games++);
        d.RunUntilIdle();
        net.Close();
        Assert.True(failed);
        // One callback each: the failed profile request was sent again and answered, and the games
        // request ran once and was not repeated.
        Assert.Equal(1, profiles);
        Assert.Equal(1, games);
    }
}
