// Builds the game's scenes in code: what Unity's scene and prefab files hold for this game (the
// objects, the fields the scripts read, the persistent listeners of every Button, Toggle,
// InputField and Dropdown). Art is blank.
//
// How the parts fit (SceneBuilder is partial: this file builds the managers, screens, menu
// panels, popups and list prefabs; SceneBuilder.Board.cs the game screen, the board and the
// classic Board scene; SceneBuilder.Tutorial.cs the tutorial):
// - Every screen, panel and popup is a scene root with a plain name (Login, Menu, Profile,
//   GenericPopup ...), so that command paths read "Login/Email".
// - Root(name, active) makes a root object inactive at once; after everything is built and wired,
//   Activate() turns on the roots marked active, so Awake runs after the fields are set, as after
//   Unity loads a scene. Roots not marked active wake when a script first shows them.
// - BuildManagers() and BuildPopups() make the "Managers" root and the shared popups (both scenes).
// - After the other builders, WireShared() fills what crosses the parts: GameManager's
//   ruleValidator, jokerPopup, board and DragParent; NavigationDrawer's CurrentGameMenu and
//   Tutorial (roots "CurrentGame" and "Tutorial"); ScreenManager's ScreenObjects (every BaseScreen
//   in the scene). SerializedDefaults() then gives null string/array/list fields the empty values
//   Unity's serializer would, and ButtonSounds() adds the tap sound to every scene button.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public partial class SceneBuilder
{
    // Roots that Activate() turns on once the scene is built and wired.
    static readonly List<GameObject> startActive = new List<GameObject>();

    // The managers and shared objects, for the other parts of the builder and for tests.
    public static GameManager Game;
    /// <summary>
    /// These statics are filled during BuildManagers and the other builders and cleared by Begin
    /// before every build.
    /// </summary>
    public static APIManager Api;
    public static ScreenManager Screens;
    public static GameDataManager Data;
    public static NavigationDrawer Drawer;
    public static GameObject ContestDetail;
    public static NewProfileScreen Profile;
    public static UpgradeIAPPopup Upgrade;
    /// <summary>
    /// Kept so ButtonSounds can attach its tap sound after all buttons exist.
    /// </summary>
    static AudioManager audioManager;

    /// <summary>The main scene: managers, screens, menu panels, popups, game screen and tutorial.</summary>
    public static void BuildMain(string serverUrl)
    {
        // Order matters: managers before popups and screens (they store themselves in Screens and
        // Drawer), BuildProfile before BuildInformation (the terms button uses Upgrade),
        // WireShared after every builder, SerializedDefaults after wiring so it only fills fields
        // still null, and Activate last so Awake sees finished fields.
        Begin(serverUrl);
        BuildManagers();
        BuildPopups();
        BuildScreens();
        BuildMenu();
        BuildProfile();
        BuildCreateGame();
        BuildFriendList();
        BuildSearchFriend();
        BuildChat();
        BuildStatistics();
        BuildContests();
        BuildInformation();
        BuildGamePanels();
        BuildTutorial();
        WireShared();
        SerializedDefaults();
        ButtonSounds();
        Activate();
    }

    /// <summary>The classic Board scene: Board, Cell, Tile, GameScreen and the managers they use.</summary>
    public static void BuildBoard(string serverUrl)
    {
        Begin(serverUrl);
        BuildManagers();
        BuildPopups();
        // Builds only the board parts; screens, menu panels and tutorial are absent, so their
        // statics stay null.
        BuildBoardScene();
        WireShared();
        SerializedDefaults();
        ButtonSounds();
        // No welcome or login screens here: Board.Start logs in by itself.
        Screens.enabled = false;
        // GameScreen is added last, so it wakes after Managers, Canvas, Background and Drag.
        startActive.Add(FindRoot("GameScreen"));
        Activate();
    }

    static void Begin(string serverUrl)
    {
        // Host and Ui state are reset so a second build does not see the roots, prefabs or state
        // of the previous scene.
        Host.Reset();
        Ui.Reset();
        startActive.Clear();
        // Every shared static, including those the board and tutorial parts set, goes back to
        // null, so WireShared never copies a value left from an earlier build.
        Game = null;
        Api = null;
        Screens = null;
        Data = null;
        Drawer = null;
        ContestDetail = null;
        Profile = null;
        Upgrade = null;
        CurrentGamePanel = null;
        Rules = null;
        Joker = null;
        ClassicBoard = null;
        TutorialPanel = null;
        // Set before any manager exists, so APIManager sees the server from its first Awake.
        APIManager.ServerURL = serverUrl;
    }

    /// <summary>A scene root, inactive until Activate() (if active is true) or a script shows it.</summary>
    static GameObject Root(string name, bool active = false)
    {
        // A null parent makes the object a scene root.
        GameObject go = Ui.Obj(name, null);
        if (active)
        {
            // Only recorded here; the object is switched on later by Activate.
            startActive.Add(go);
        }
        return go;
    }

    /// <summary>A root with a component T.</summary>
    static T Root<T>(string name, bool active = false) where T : Component
    {
        // The component is added while the root is still inactive, so its Awake waits for
        // activation.
        return Root(name, active).AddComponent<T>();
    }

    static void Activate()
    {
        // Roots wake in the order they were marked, e.g. Managers before Canvas and Background.
        foreach (GameObject go in startActive)
        {
            go.SetActive(true);
        }
    }

    // ---- managers ----

    /// <summary>
    /// The "Managers" root (active at start), one child per manager in Awake order
    /// (GameDataManager's Awake reads PlayerPrefsManager).
    /// </summary>
    static void BuildManagers()
    {
        // Active at start, so its children's Awake runs first during Activate, in the order they
        // are added below.
        Transform m = Root("Managers", true).transform;

        // Must come before GameDataManager, whose Awake reads PlayerPrefsManager.Instance.
        Ui.Add<PlayerPrefsManager>("PlayerPrefsManager", m);
        Game = Ui.Add<GameManager>("GameManager", m);
        Api = Ui.Add<APIManager>("APIManager", m);
        Data = Ui.Add<GameDataManager>("GameDataManager", m);
        // Blank sprites stand in for the default and group avatars, so scripts that assign them
        // never receive null.
        Data.DefaultUserSprite = Ui.BlankSprite();
        Data.GroupUserSprite = Ui.BlankSprite();
        Screens = Ui.Add<ScreenManager>("ScreenManager", m);

        GameObject audio = Ui.Obj("AudioManager", m);
        audioManager = audio.AddComponent<AudioManager>();
        // The AudioManager plays through an AudioSource on its own object.
        audioManager.audioSource = audio.AddComponent<AudioSource>();
        audioManager.CorrectWord = Ui.BlankClip("CorrectWord");
        audioManager.ButtonSound = Ui.BlankClip("ButtonSound");
        audioManager.TileDrop = Ui.BlankClip("TileDrop");

        Ui.Add<AdsManager>("AdsManager", m);
        Ui.Add<CoroutineManager>("CoroutineManager", m);
        Ui.Add<IAPManager>("IAPManager", m);
        Drawer = Ui.Add<NavigationDrawer>("NavigationDrawer", m);

        // The canvas the screens sit on (InputFieldFocus reads its scaler).
        Canvas canvas = Root<Canvas>("Canvas", true);
        canvas.gameObject.AddComponent<CanvasScaler>();
        // ScreenManager keeps the canvas so other scripts can reach its scaler.
        Screens.rootCanvas = canvas;

        // The theme background (ColorButton colours it).
        Game.bg = Ui.Image("Background", Root("Background", true).transform);
    }

    // ---- popups and overlays (ScreenManager shows them) ----

    static void BuildPopups()
    {
        Transform t;

        // Inactive until ScreenManager shows it; only the ScreenManager reference keeps it
        // reachable.
        GenericPopup popup = Root<GenericPopup>("GenericPopup");
        t = popup.transform;
        popup.Title = Ui.Text("Title", t);
        popup.message = Ui.Text("Message", t);
        popup.button = Ui.Button("Ok", t, AllString.BUTTONOK, popup.OnButton);
        Screens.Popup = popup;

        SampleConfirmPopup confirm = Root<SampleConfirmPopup>("SampleConfirmPopup");
        t = confirm.transform;
        confirm.Title = Ui.Text("Title", t);
        confirm.message = Ui.Text("Message", t);
        confirm.buttonOk = Ui.Button("Ok", t, AllString.BUTTONJaa, confirm.OnButtonOk);
        // The label Text is taken from inside the button so the script can change the Yes/No
        // wording.
        confirm.TxtOk = confirm.buttonOk.GetComponentInChildren<Text>();
        confirm.buttonCancel = Ui.Button("Cancel", t, AllString.BUTTONNee, confirm.OnButtonCancel);
        confirm.TxtCancel = confirm.buttonCancel.GetComponentInChildren<Text>();
        Screens.ConfirmPopup = confirm;

        GenericConfirmPopup opponent = Root<GenericConfirmPopup>("GenericConfirmPopup");
        t = opponent.transform;
        opponent.Title = Ui.Text("Title", t);
        opponent.message = Ui.Text("Message", t);
        opponent.buttonOk = Ui.Button("Ok", t, AllString.BUTTONJaa, opponent.OnButtonOk);
        opponent.buttonCancel = Ui.Button("Cancel", t, AllString.BUTTONNee, opponent.OnButtonCancel);
        // This popup keeps no Text references for its buttons, unlike SampleConfirmPopup.
        Screens.ConfirmOpponentPopup = opponent;

        GenericOpponentPopup names = Root<GenericOpponentPopup>("GenericOpponentPopup");
        // Holds one text listing the opponents' names.
        names.opponents = Ui.Text("Opponents", names.transform);
        Screens.BoardOpponentPopup = names;

        // Splash, loading and time-out overlays.
        GameObject splash = Root("Splash");
        Ui.Image("Logo", splash.transform);
        Ui.Text("Title", splash.transform, "Woordspel");
        Screens.SplashPanel = splash;

        GameObject loading = Root("Loading");
        // The spinner's Rotate component runs with a negative speed.
        Ui.Image("Spinner", loading.transform).gameObject.AddComponent<Rotate>().speed = -360f;
        Ui.Text("Text", loading.transform, "Laden...");
        Screens.Loading = loading;

        GameObject timeout = Root("TimeoutPopup");
        Ui.Text("Message", timeout.transform, "De server antwoordt niet.");
        // Retry is handled by the ScreenManager, not by the popup itself.
        Ui.Button("TryAgain", timeout.transform, "Opnieuw proberen", Screens.OnTimeoutRetry);
        Screens.TimeoutPopup = timeout;

        // Nothing in the scripts shows a toast yet; it is part of the scene.
        Toast toast = Root<Toast>("Toast");
        // The Toast root gets an Image and a Message text but stays inactive.
        toast.gameObject.AddComponent<Image>();
        Ui.Text("Message", toast.transform);
    }

    // ---- screens: welcome, login, register ----

    static void BuildScreens()
    {
        FirstWelcomeScreen welcome = Root<FirstWelcomeScreen>("Welcome");
        // The screen field is what ScreenManager matches when switching to a ScreenType.
        welcome.screen = ScreenType.FirstWelcomeScreen;
        Transform t = welcome.transform;
        Ui.Text("Title", t, "Welkom bij Woordspel");
        Ui.Button("Register", t, "Registreren", welcome.OnRegister);
        Ui.Button("Login", t, "Inloggen", welcome.OnLogin);

        LoginScreen login = Root<LoginScreen>("Login");
        login.screen = ScreenType.Login;
        t = login.transform;
        Ui.Text("Title", t, "Inloggen");
        login.EmailAdderss = Ui.Input("Email", t);
        // The e-mail is checked when editing ends, not on every keystroke.
        Ui.On(login.EmailAdderss.onEndEdit, login.ONEmailEdit);
        // These fields hide the phone's input line, so InputFieldFocus lifts the screen over the keyboard.
        login.EmailAdderss.gameObject.AddComponent<InputFieldFocus>();
        login.EmailAdderss.shouldHideMobileInput = true;
        login.PassWord = Ui.Input("Password", t);
        login.PassWord.gameObject.AddComponent<InputFieldFocus>();
        login.PassWord.shouldHideMobileInput = true;
        Ui.Button("LoginButton", t, "Inloggen", login.Login);
        Ui.Button("ForgotPassword", t, "Wachtwoord vergeten?", login.ForgotPasswordClick);
        Ui.Button("Register", t, "Nog geen account? Registreren", login.OnRegisterClick);
        // Back returns to the first welcome screen.
        Ui.Button("Back", t, "Terug", login.OnFirstWelcomeScreenClick);

        RegisterScreen register = Root<RegisterScreen>("Register");
        register.screen = ScreenType.Signup;
        t = register.transform;
        Ui.Text("Title", t, "Registreren");
        register.EmailAdderss = Ui.Input("Email", t);
        register.UserName = Ui.Input("UserName", t);
        register.PassWord = Ui.Input("Password", t);
        // RegisterScreen compares Password with ConfirmPassword before signing up.
        register.ConfimPassword = Ui.Input("ConfirmPassword", t);
        Ui.Button("SignUp", t, "Registreren", register.SignUp);
        Ui.Button("Login", t, "Al een account? Inloggen", register.OnLoginClick);
        Ui.Button("Back", t, "Terug", register.OnFirstWelcomeScreenClick);
    }

    // ---- the menu: game list and the entries that open the other panels ----

    static void BuildMenu()
    {
        GameObject menu = Root("Menu");
        // The drawer moves the menu through this RectTransform.
        Drawer.menu = (RectTransform)menu.transform;
        // The menu is also the GameList screen (LoginScreen and RegisterScreen switch to it).
        menu.AddComponent<BaseScreen>().screen = ScreenType.GameList;
        Transform t = menu.transform;

        // Three scripts share the menu object: the GameList BaseScreen, the profile header and the
        // game list.
        GameListScreen header = menu.AddComponent<GameListScreen>();
        header.Profilepic = Ui.Image("Photo", t);
        header.UserName = Ui.Text("UserName", t);
        header.Email = Ui.Text("Email", t);

        GameListPopup list = menu.AddComponent<GameListPopup>();
        RectTransform content;
        // Scroll returns the scroll view and hands its content transform out, where rows are
        // added.
        Ui.Scroll("Games", t, out content);
        list.content = content;
        NameChildren(content, "Game");
        // The drawer and the game list share the same content transform.
        Drawer.contentpanel = content;
        list.RefreshingText = Ui.Text("Refreshing", t, "Verversen...").gameObject;
        // Hidden until a refresh is in progress.
        list.RefreshingText.SetActive(false);
        list.CloseBtn = Ui.Button("Close", t, "Sluiten", list.OnCloseClick).gameObject;
        list.GameRowPrefab = GameRowPrefab();

        Ui.Button("NewGame", t, "Nieuw spel", OpenCreateGame);
        Ui.Button("Profile", t, "Profiel", Drawer.ShowProfile);
        // The menu opens the friend list with false; the create-game panel's Friends button passes
        // true for the same call.
        Ui.On(Ui.Button("Friends", t, "Vrienden").onClick, Drawer.ShowFriendListScreen, false);
        Ui.Button("Statistics", t, "Statistieken", Drawer.ShowStatisticsList);
        Ui.Button("Achievements", t, "Prestaties", Drawer.ShowAchievements);
        Ui.Button("Contests", t, "Wedstrijden", Drawer.ShowContestList);
        Ui.Button("Information", t, "Informatie", Drawer.ShowInformation);
        // Both this button and the Information screen's Tutorial button call ShowTutorial with
        // true.
        Ui.On(Ui.Button("Tutorial", t, "Uitleg").onClick, Drawer.ShowTutorial, true);
    }

    /// <summary>The menu's "new game": the create-game panel slides in with the game types filled in.</summary>
    static void OpenCreateGame()
    {
        // Reads the panel set by BuildCreateGame, so the click only works once that panel exists.
        RectTransform panel = Drawer.CreateGameMenu;
        panel.gameObject.SetActive(true);
        CreateGameNew create = panel.GetComponent<CreateGameNew>();
        // Search opened from here picks invitees (SearchFriendScreen reads this mode).
        Data.isFromCreatGame = true;
        create.SetGameType();
        create.CreateInvitedFriendsList();
        // Starts the panel one width to the left, e.g. 720 wide gives x = -720, keeping its y.
        panel.anchoredPosition = new Vector3(-panel.sizeDelta.x, panel.anchoredPosition.y);
        // Slides it to x = 0 over 0.25 seconds.
        LeanTween.move(panel, new Vector3(0f, panel.anchoredPosition.y), 0.25f);
    }

    /// <summary>One game-list row: type, opponents, whose turn; tap opens, hold shows the opponents.</summary>
    static GameObject GameRowPrefab()
    {
        GameObject row = Ui.Prefab("GameRow");
        Transform t = row.transform;
        row.AddComponent<Image>();
        GameListBtnItems item = row.AddComponent<GameListBtnItems>();
        // The row itself is the tap target.
        item.GameBtn = row.AddComponent<Button>();
        item.GameTypeTxt = Ui.Text("GameType", t);
        item.OpponentsTxt = Ui.Text("Opponents", t);
        item.TurnTxt = Ui.Text("Turn", t);
        // Accept, Reject and Delete start without listeners; GameListBtnItems handles them.
        item.AcceptBtn = Ui.Button("Accept", t, "Accepteren");
        item.RejectBtn = Ui.Button("Reject", t, "Weigeren");
        item.DeleteBtn = Ui.Button("Delete", t, "Verwijderen");
        // GameUsersView reaches the row's texts through this item.
        row.AddComponent<GameUsersView>().gameBtn = item;
        return row;
    }

    // ---- profile ----

    static void BuildProfile()
    {
        NewProfileScreen profile = Root<NewProfileScreen>("Profile");
        // Stored so tests and other builders can reach the profile screen.
        Profile = profile;
        Drawer.ProfileMenu = (RectTransform)profile.transform;
        Transform t = profile.transform;
        profile.username = Ui.Text("Title", t, "Profiel");
        profile.profileImage = Ui.Image("Photo", t);
        profile.userName = Ui.Input("UserName", t);
        profile.email = Ui.Input("Email", t);
        profile.password = Ui.Input("Password", t);
        profile.emailTxt = Ui.Text("EmailLabel", t, "E-mailadres");
        // The edit markers are plain images, stored as objects that the script can show or hide.
        profile.editUsernameButton = Ui.Image("EditUserName", t).gameObject;
        profile.editEmailButton = Ui.Image("EditEmail", t).gameObject;
        profile.editPasswordButton = Ui.Image("EditPassword", t).gameObject;

        // Date of birth: the device's date picker.
        Button dob = Ui.Button("DateOfBirth", t, "Geboortedatum");
        // The date picker's test component sits on the same object as DateTimePikerForClick.
        dob.gameObject.AddComponent<AndroidGoodiesExamples.DateTimePickerTest>();
        // The click calls onDateTimeClick with the argument 0.
        Ui.On(dob.onClick, dob.gameObject.AddComponent<DateTimePikerForClick>().onDateTimeClick, 0);
        profile.editDateOfBirthButton = dob.gameObject;

        profile.randomOnOffToggle = Ui.Toggle("Random", t, "Willekeurige tegenstanders", false);
        // The script reads the single random toggle both alone and as a one-element array.
        profile.randomOnOff = new Toggle[] { profile.randomOnOffToggle };

        profile.ThemeImage = Ui.Image("Theme", t);
        Ui.Button("ThemeButton", t, "Themakleur", profile.SetTheme);
        GameObject themes = Ui.Obj("Themes", t);
        // The colour choices stay hidden until SetTheme shows them.
        themes.SetActive(false);
        profile.themeObj = themes;
        // Five theme colours; the first keeps the plain white background.
        Color[] colors = { Color.white, new Color(0.55f, 0.75f, 0.95f, 1f), new Color(0.6f, 0.85f, 0.55f, 1f), new Color(0.95f, 0.7f, 0.4f, 1f), new Color(0.9f, 0.55f, 0.7f, 1f) };
        for (int i = 0; i < colors.Length; i++)
        {
            Button b = Ui.Button("Color" + i, themes.transform, null);
            b.GetComponent<Image>().color = colors[i];
            // ColorButton reads this button's Image colour, set just above, when it runs.
            Ui.On(b.onClick, b.gameObject.AddComponent<ColorButton>().OnChangeColor);
            // After changing colour, the same click hides the choices again.
            Ui.On(b.onClick, themes.SetActive, false);
        }

        // Photo: pick from the album, rotate, crop.
        GameObject photo = Ui.Obj("PhotoPopup", t);
        // The photo popup is a hidden child of the profile, not a separate root.
        photo.SetActive(false);
        ImagePicker picker = photo.AddComponent<ImagePicker>();
        picker.popup = photo;
        picker.image = Ui.Image("Image", photo.transform);
        picker.rectT = (RectTransform)Ui.Obj("Crop", photo.transform).transform;
        // The crop area is 640 by 284 units.
        picker.rectT.sizeDelta = new Vector2(640, 284);
        // The cropped picture ends up in the profile's photo image.
        picker.croppedImage = profile.profileImage;
        Ui.Button("Album", photo.transform, "Kies foto", picker.LoadImage);
        Ui.Button("Rotate", photo.transform, "Draaien", picker.Rotate);
        picker.setImageButton = Ui.Button("SetImage", photo.transform, "Gebruiken", picker.SetImage).gameObject;
        Ui.On(Ui.Button("Close", photo.transform, "Sluiten").onClick, photo.SetActive, false);
        // Photo opens the popup by activating it; Close deactivates it.
        Ui.On(Ui.Button("PhotoButton", t, "Foto wijzigen").onClick, photo.SetActive, true);

        profile.UpgradeBtn = Ui.Button("Upgrade", t, "Upgrade", profile.OnIAPPopupShow).gameObject;
        profile.upgradeInfo = Ui.Text("UpgradeInfo", t, "Upgrade: spelen zonder advertenties").gameObject;

        // Built here because BuildInformation later uses Upgrade for its terms button.
        Upgrade = Root<UpgradeIAPPopup>("UpgradeIAPPopup");
        Ui.Text("Message", Upgrade.transform, "Speel zonder advertenties.");
        // Buying is handled by the profile screen, not by the upgrade popup.
        Upgrade.Buybtn = Ui.Button("Buy", Upgrade.transform, "Kopen", profile.OnUpgradeBtnClick);
        Ui.Button("Terms", Upgrade.transform, "Algemene voorwaarden", Upgrade.OnGeneralTermsClick);
        Ui.On(Ui.Button("Close", Upgrade.transform, "Sluiten").onClick, Upgrade.gameObject.SetActive, false);
        profile.upgradeIAPPopup = Upgrade.gameObject;

        Ui.Button("Save", t, "Opslaan", profile.ProfileScreen);
        Ui.Button("Back", t, "Terug", Drawer.HideProfileMenu);

        LogoutPopup logout = Root<LogoutPopup>("LogoutPopup");
        logout.Title = Ui.Text("Title", logout.transform, AllString.POPUPTITLE);
        logout.message = Ui.Text("Message", logout.transform, AllString.SURELOGOUT);
        logout.buttonOk = Ui.Button("Ok", logout.transform, AllString.BUTTONJaa, logout.OnButtonOk);
        // Ok runs two listeners in turn: the popup's own OnButtonOk, then the profile's logout.
        Ui.On(logout.buttonOk.onClick, profile.OnLogoutBtnClick);
        logout.buttonCancel = Ui.Button("Cancel", logout.transform, AllString.BUTTONNee, logout.OnButtonCancel);
        // The Logout button only shows the confirm popup; logging out happens on its Ok.
        Ui.On(Ui.Button("Logout", t, "Uitloggen").onClick, logout.gameObject.SetActive, true);
    }

    // ---- create game ----

    static void BuildCreateGame()
    {
        CreateGameNew create = Root<CreateGameNew>("CreateGame");
        // The BaseScreen lets ScreenManager switch to it as ScreenType.CreateGame.
        create.gameObject.AddComponent<BaseScreen>().screen = ScreenType.CreateGame;
        Drawer.CreateGameMenu = (RectTransform)create.transform;
        Transform t = create.transform;
        Ui.Text("Title", t, "Nieuw spel");

        // Game type: a button opens the list of type toggles; toggle 0 is "nothing chosen".
        Button typeButton = Ui.Button("GameType", t, null, create.OnGameTypeButtonClick);
        create.SelectedGameType = Ui.Text("Text", typeButton.transform, "Kies spel");
        GameObject types = Ui.Obj("GameTypePopup", t);
        types.SetActive(false);
        create.GameTypePopup = types;
        ToggleGroup group = types.AddComponent<ToggleGroup>();
        // Eleven toggles in one group; only toggle 0 starts on and has a label, the others begin
        // blank.
        create.GameTypeToggle = new Toggle[11];
        for (int i = 0; i < create.GameTypeToggle.Length; i++)
        {
            create.GameTypeToggle[i] = Ui.Toggle("Type" + i, types.transform, i == 0 ? "Kies spel" : string.Empty, i == 0, create.OnGameTypeValueChanged, group);
        }

        create.GameTypeDropDown = Ui.Dropdown("GameTypeDropDown", t);
        Ui.On(create.GameTypeDropDown.onValueChanged, create.OnDropDownValueChange);
        // The dropdown is hidden; the toggles are the visible way to pick a type.
        create.GameTypeDropDown.gameObject.SetActive(false);
        // Board: 0 nothing chosen, 1 standard, 2 random.
        create.BoardTypeDropDown = Ui.Dropdown("BoardType", t);
        // The options text describes the dropdown's index meanings: 0 none, 1 standard, 2 random.
        Ui.Text("Options", create.BoardTypeDropDown.transform, "0 Kies soort bord | 1 Standaard | 2 Willekeurig");

        // Invitees: child 0 of the list is a fixed label the scripts keep.
        create.AddedParticipantsCount = Ui.Text("Participants", t, AllString.PARTICIPANTS + " (0)");
        RectTransform invited;
        Ui.Scroll("Invited", t, out invited);
        Ui.Text("Label", invited, "Uitgenodigd:");
        create.InvitedContent = invited;
        // Invited rows show name, e-mail and photo only, with no toggle or delete button.
        create.friendAddedPrefab = PlayerRowPrefab("InvitedPlayer", false, false);

        // Opens the friend list with true, the create-game mode of ShowFriendListScreen.
        Ui.On(Ui.Button("Friends", t, "Vrienden uitnodigen").onClick, Drawer.ShowFriendListScreen, true);
        Ui.Button("Search", t, "Spelers zoeken", Drawer.ShowSearchFriendScreen);
        Ui.Button("Random", t, "Willekeurige tegenstander", create.AddRandomPlayer);
        // Holding the info icon shows the player's own e-mail (what others search for).
        GameObject info = Ui.Image("SearchInfo", t).gameObject;
        // Pointer gives the icon separate down and up events, which show and hide the tooltip
        // while held.
        PointerEvents infoEvents = Ui.Pointer(info);
        Ui.On(infoEvents.onDown, create.OnPointerDown);
        Ui.On(infoEvents.onUp, create.OnPointerUp);
        create.FriendSearchTooltip = Ui.Obj("SearchTooltip", t);
        Ui.Text("Text", create.FriendSearchTooltip.transform);
        // Hidden until the icon is pressed.
        create.FriendSearchTooltip.SetActive(false);

        Ui.Button("Info", t, "Uitleg spelsoorten", create.OnInfoClick);
        Ui.Button("Create", t, "Spel maken", create.CheckValidation);
        Ui.Button("Back", t, "Terug", create.HideCreateGameMenu);

        SoloGamePopup solo = Root<SoloGamePopup>("SoloGamePopup");
        solo.Title = Ui.Text("Title", solo.transform, AllString.POPUPTITLE);
        solo.message = Ui.Text("Message", solo.transform, AllString.PLAYALONE);
        solo.buttonOk = Ui.Button("Ok", solo.transform, AllString.BUTTONJaa, solo.OnButtonOk);
        // Yes runs the popup's own handler and then creates the game.
        Ui.On(solo.buttonOk.onClick, create.CreateNewGame);
        solo.buttonCancel = Ui.Button("Cancel", solo.transform, AllString.BUTTONNee, solo.OnButtonCancel);
        // The create panel shows this popup by activating its object.
        create.soloGamePopup = solo.gameObject;
    }

    /// <summary>
    /// A player row (PlayerInfo): name, e-mail, photo; with a select toggle (create-game and search
    /// lists) or a delete button (the menu's friend list). The scripts add their listeners.
    /// </summary>
    static GameObject PlayerRowPrefab(string name, bool toggle, bool delete)
    {
        // Each call makes a separate prefab; both friend-list prefabs are named "Friend".
        PlayerInfo row = Ui.Prefab<PlayerInfo>(name);
        Transform t = row.transform;
        row.UserPhoto = Ui.Image("Photo", t);
        row.playerNameTxt = Ui.Text("Name", t);
        row.email = Ui.Text("Email", t);
        if (toggle)
        {
            // The toggle is created without a listener; the list script adds it.
            row.PlayerSelectToggle = Ui.Toggle("Select", t, null, false);
        }
        if (delete)
        {
            // Likewise the delete button starts without a listener.
            row.DeleteFriendBtn = Ui.Button("Delete", t, "Verwijderen");
        }
        return row.gameObject;
    }

    // ---- friends ----

    static void BuildFriendList()
    {
        FriendListScreen friends = Root<FriendListScreen>("FriendList");
        Drawer.FriendListMenu = (RectTransform)friends.transform;
        Transform t = friends.transform;
        Ui.Text("Title", t, "Vrienden");
        RectTransform content;
        Ui.Scroll("List", t, out content);
        friends.Parent = content;
        NameChildren(content, "Friend");
        // allowSwitchOff lets every friend row be unselected at once.
        friends.toggleGroup = content.gameObject.AddComponent<ToggleGroup>();
        friends.toggleGroup.allowSwitchOff = true;
        // Player is the selectable row, PlayerForMenu the row with a delete button.
        friends.Player = PlayerRowPrefab("Friend", true, false);
        friends.PlayerForMenu = PlayerRowPrefab("Friend", false, true);
        friends.SearchFriendBtn = Ui.Button("Search", t, "Spelers zoeken", friends.OnFriendSearch).gameObject;
        friends.SaveSelectedBtn = Ui.Button("Save", t, "Opslaan", friends.refreshFriendSelected).gameObject;
        Ui.Button("Back", t, "Terug", Drawer.HideFriendListScreen);
    }

    static void BuildSearchFriend()
    {
        SearchFriendScreen search = Root<SearchFriendScreen>("SearchFriend");
        Drawer.SearchFriendMenu = (RectTransform)search.transform;
        Transform t = search.transform;
        Ui.Text("Title", t, "Spelers zoeken");
        search.searchInputField = Ui.Input("SearchInput", t);
        Ui.Button("Search", t, AllString.BUTTONSearch, search.OnButtonSearch);
        RectTransform content;
        Ui.Scroll("List", t, out content);
        search.Parent = content;
        NameChildren(content, "Player");
        search.Player = PlayerRowPrefab("Player", true, false);
        // Starts as an empty array, so no player counts as an existing friend before data arrives.
        search.friendsId = new int[0];
        Ui.Button("Done", t, "Klaar", search.OnDone);
        // Back hides the search screen through its own Hide.
        Ui.Button("Back", t, "Terug", search.Hide);
    }

    // ---- chat ----

    static void BuildChat()
    {
        ChatPopup chat = Root<ChatPopup>("Chat");
        Drawer.ChatList = (RectTransform)chat.transform;
        Transform t = chat.transform;
        Ui.Text("Title", t, "Chat");
        RectTransform content;
        Ui.Scroll("Messages", t, out content);
        chat.content = content;
        // A message is a single Text prefab.
        chat.MessagePrefab = Ui.Prefab<Text>("Message").gameObject;
        chat.MessageInput = Ui.Input("MessageInput", t);
        chat.MessageInput.gameObject.AddComponent<InputFieldFocus>();
        // Same keyboard handling as the login fields.
        chat.MessageInput.shouldHideMobileInput = true;
        Ui.Button("Send", t, "Verstuur", chat.OnSendClick);
        Ui.Button("Close", t, "Sluiten", chat.OnCloseClick);
    }

    // ---- statistics and achievements ----

    static void BuildStatistics()
    {
        StatisticsPopup stats = Root<StatisticsPopup>("Statistics");
        Drawer.StatisticsList = (RectTransform)stats.transform;
        Transform t = stats.transform;
        // StatisticsTitle sits on the screen's own object and fills the title text.
        stats.gameObject.AddComponent<StatisticsTitle>().title = Ui.Text("Title", t);
        RectTransform content;
        Ui.Scroll("List", t, out content);
        stats.parent = content;

        StatisticsLabelText label = Ui.Prefab<StatisticsLabelText>("Label");
        // The label prefab's Text is on the prefab root itself, not on a child.
        label.labelTxt = label.gameObject.AddComponent<Text>();
        stats.LabelTextPrefab = label.gameObject;
        StatisticsLabelText group = Ui.Prefab<StatisticsLabelText>("Group");
        group.labelTxt = group.gameObject.AddComponent<Text>();
        stats.ParentTextPrefab = group.gameObject;
        // The grid and line prefabs carry only their single component.
        stats.GridLayoutPrefab = Ui.Prefab<GridLayoutGroup>("Grid").gameObject;
        stats.LinePrefab = Ui.Prefab<Image>("Line").gameObject;
        Ui.Button("Back", t, "Terug", stats.Hide);

        achievementScreen achievements = Root<achievementScreen>("Achievements");
        Drawer.Achievements = (RectTransform)achievements.transform;
        t = achievements.transform;
        Ui.Text("Title", t, "Prestaties");
        Ui.Scroll("List", t, out content);
        achievements.parent = content;
        // One achievement row prefab with six texts.
        Achievement row = Ui.Prefab<Achievement>("Achievement");
        row.GametypeTxt = Ui.Text("GameType", row.transform);
        row.categoryTxt = Ui.Text("Category", row.transform);
        row.AverageScoreTxt = Ui.Text("Average", row.transform);
        row.wordScoreTxt = Ui.Text("HighWord", row.transform);
        row.RoundScoreTxt = Ui.Text("HighRound", row.transform);
        row.TotalScoreTxt = Ui.Text("HighScore", row.transform);
        achievements.achievementPrefab = row.gameObject;
        achievements.dividerPrefab = Ui.Prefab<Image>("Divider").gameObject;
        // Back only deactivates the achievements root.
        Ui.On(Ui.Button("Back", t, "Terug").onClick, achievements.gameObject.SetActive, false);
    }

    // ---- contests ----

    static void BuildContests()
    {
        ContestDescription detail = Root<ContestDescription>("ContestDescription");
        // Kept in a static so the contest list below can open the same detail popup.
        ContestDetail = detail.gameObject;
        Transform t = detail.transform;
        detail.NameTxt = Ui.Text("Name", t);
        detail.DateTxt = Ui.Text("Dates", t);
        detail.DescriptionTxt = Ui.Text("Description", t);
        detail.GameTypeTxt = Ui.Text("GameType", t);
        RectTransform rounds;
        Ui.Scroll("Rounds", t, out rounds);
        detail.RoundContent = rounds;
        ContestRoundInfo round = Ui.Prefab<ContestRoundInfo>("Round");
        round.roundName = Ui.Text("Name", round.transform);
        round.roundStartDate = Ui.Text("Date", round.transform);
        round.roundStartTime = Ui.Text("Time", round.transform);
        // Round rows show name, start date and start time.
        detail.RoundPrefab = round.gameObject;
        detail.JoinBtn = Ui.Button("Join", t, "Meedoen", detail.OnJoinClick).gameObject;
        Ui.Button("Close", t, "Sluiten", detail.OnCloseClick);

        ContestPopup contests = Root<ContestPopup>("Contests");
        Drawer.ContestList = (RectTransform)contests.transform;
        t = contests.transform;
        Ui.Text("Title", t, "Wedstrijden");
        RectTransform content;
        Ui.Scroll("List", t, out content);
        contests.content = content;
        NameChildren(content, "Contest");
        // Root: a Text and a Button (details); child 0: the join Button.
        GameObject row = Ui.Prefab("Contest");
        // The join button is added before the root's own Text and Button, so it becomes child 0.
        Ui.Button("Join", row.transform, "Meedoen");
        row.AddComponent<Text>();
        row.AddComponent<Button>();
        contests.ContestRowPrefab = row;
        // The list opens this shared detail popup for a row.
        contests.ContestDetailPopup = ContestDetail;
        Ui.Button("Back", t, "Terug", contests.OnCloseClick);
    }

    // ---- information, terms, explain games ----

    static void BuildInformation()
    {
        InfomationMenu info = Root<InfomationMenu>("Information");
        // A BaseScreen lets ScreenManager address it as ScreenType.Information.
        info.gameObject.AddComponent<BaseScreen>().screen = ScreenType.Information;
        Drawer.InformationPopup = (RectTransform)info.transform;
        Transform t = info.transform;
        Ui.Text("Title", t, "Informatie");
        GameObject items = Ui.Obj("Items", t);
        info.InformationMenu = items;
        Ui.Button("ExplainGames", items.transform, "Spelsoorten", info.ExplainGamesClick);
        Ui.Button("Terms", items.transform, "Voorwaarden", Drawer.ShowTermsAndCons);
        Ui.On(Ui.Button("Tutorial", items.transform, "Uitleg").onClick, Drawer.ShowTutorial, true);
        GameObject types = Ui.Obj("GameTypes", t);
        types.SetActive(false);
        // Game-type items are added under this hidden object.
        info.Content = types.transform;
        GameObject typeItem = Ui.Prefab("GameType");
        typeItem.AddComponent<Text>();
        typeItem.AddComponent<Button>();
        info.GameTypePrefab = typeItem;
        Ui.Button("Back", t, "Terug", Drawer.HideInformation);

        GameObject terms = Root("Terms");
        Drawer.TermsAndConsPopup = (RectTransform)terms.transform;
        Ui.Text("Title", terms.transform, "Voorwaarden");
        Ui.Text("Text", terms.transform, "Op het gebruik van dit spel zijn de algemene voorwaarden van toepassing.");
        // Uses Upgrade, so BuildProfile must have run first.
        Ui.Button("GeneralTerms", terms.transform, "Algemene voorwaarden", Upgrade.OnGeneralTermsClick);
        // Back only hides the terms root.
        Ui.On(Ui.Button("Back", terms.transform, "Terug").onClick, terms.SetActive, false);

        ExplainGames explain = Root<ExplainGames>("ExplainGames");
        Drawer.ExplainGamesPopup = (RectTransform)explain.transform;
        explain.TitleTxt = Ui.Text("Title", explain.transform);
        explain.DescriptionTxt = Ui.Text("Description", explain.transform);
        Ui.On(Ui.Button("Back", explain.transform, "Terug").onClick, explain.gameObject.SetActive, false);
    }

    /// <summary>
    /// What Unity's serializer does for the scripts' fields in a loaded scene or prefab: a
    /// serialized string is never null but "", a serialized array or list is never null but empty
    /// (e.g. Cell.type of a plain cell, GameManager.boardId before any game).
    /// </summary>
    static void SerializedDefaults()
    {
        // Prefabs are included because they are kept apart from the scene roots.
        List<GameObject> objects = new List<GameObject>(Host.Roots);
        objects.AddRange(Ui.Prefabs);
        foreach (GameObject go in objects)
        {
            // true includes inactive objects, which most roots and all prefabs are at this point.
            foreach (MonoBehaviour m in go.GetComponentsInChildren<MonoBehaviour>(true))
            {
                // Walks the script's class and its base classes up to the engine's own assembly,
                // so only game-script fields are touched.
                for (Type type = m.GetType(); type != null && type.Assembly != typeof(MonoBehaviour).Assembly; type = type.BaseType)
                {
                    // DeclaredOnly keeps each class level to its own public instance fields, so
                    // nothing is visited twice.
                    foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    {
                        // Readonly and [NonSerialized] fields are not serialized and are left as
                        // they are; non-public fields are not visited.
                        bool serialized = !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false);
                        // A field the builders already set is kept; only null fields get a
                        // default.
                        if (!serialized || f.GetValue(m) != null)
                        {
                            continue;
                        }
                        if (f.FieldType == typeof(string))
                        {
                            f.SetValue(m, string.Empty);
                        }
                        else if (f.FieldType.IsArray && Serializable(f.FieldType.GetElementType()))
                        {
                            // An array of serializable elements becomes an empty array, e.g. int[]
                            // gets int[0].
                            f.SetValue(m, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                        }
                        else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) && Serializable(f.FieldType.GetGenericArguments()[0]))
                        {
                            // A List<T> of serializable elements becomes a new empty list; other
                            // null fields stay null.
                            f.SetValue(m, Activator.CreateInstance(f.FieldType));
                        }
                    }
                }
            }
        }
    }

    /// <summary>Every button of the scene also plays the tap sound (AudioManager.PlayButtonTapSound).</summary>
    static void ButtonSounds()
    {
        // Only buttons under scene roots get the sound; prefabs are not visited.
        foreach (GameObject root in Host.Roots)
        {
            foreach (Button b in root.GetComponentsInChildren<Button>(true))
            {
                // Added after every builder, so the tap sound is appended to each button's
                // listeners.
                Ui.On(b.onClick, audioManager.PlayButtonTapSound);
            }
        }
    }

    static bool Serializable(Type t)
    {
        // Counts as serializable: primitives, enums, strings, engine objects and types marked
        // [Serializable]; e.g. Toggle[] qualifies as an engine-object array.
        return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(UnityEngine.Object).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false);
    }

    // ---- what crosses the parts ----

    static void WireShared()
    {
        // Any of these parts not built in this scene is still null from Begin and is assigned as
        // null.
        Game.ruleValidator = Rules;
        Game.jokerPopup = Joker;
        Game.board = ClassicBoard;
        // Drag is an active root that dragged tiles can be parented to.
        Game.DragParent = Root("Drag", true).transform;
        Drawer.CurrentGameMenu = CurrentGamePanel;
        Drawer.Tutorial = TutorialPanel;
        List<BaseScreen> screens = new List<BaseScreen>();
        foreach (GameObject root in Host.Roots)
        {
            // Inactive screens are included, so ScreenManager knows every screen, including menu
            // and panels that carry a BaseScreen.
            screens.AddRange(root.GetComponentsInChildren<BaseScreen>(true));
        }
        // The array follows root order, then child order within each root.
        Screens.ScreenObjects = screens.ToArray();
    }
}
