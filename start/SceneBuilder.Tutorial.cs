// The tutorial, built in code as the Unity scene would hold it: TutorialManager and its slides, the
// tutorial's popup (VariablePopup) with its button prefab, TutorialPopup, TutorialFailureMsgPopup,
// the practice board (TutorialRuleValidator, same cell/slot/tile prefabs as the game board) and the
// tutorial's score screen (TutorialIntermediateScreen). The TextAsset fields get the data files in
// Resources/ next to the program (copied there from src/Resources).
//
// Names for commands:
//   Tutorial/Slide0 .. /Slide7         the steps; Slide5 is the practice board:
//   Tutorial/Slide5/BoardView/Board/0 .. /224, Tutorial/Slide5/Tray/Slot0 .. /Slot19,
//   Tutorial/Slide5/Bottom/CheckButton, SubmitButton, UndoButton, DeleteButton, ShuffleButton
//   VariablePopup/Box/Buttons/Button0 ..  the step's buttons; VariablePopup/MaximizeButton,
//   VariablePopup/CloseButton (close the tutorial), VariablePopup/Box/OkButton
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public partial class SceneBuilder
{
    public static RectTransform TutorialPanel;

    // Each slide's hint text, and the sub-slides of the practice board (slide 5): one after each
    // right word, shuffle, delete and undo (BaseTutorialSlide.NextSubSlide), then submit.
    static readonly string[] SlideHints =
    {
        "Welkom",
        "Je spellen",
        "Een spel maken",
        "Vrienden uitnodigen",
        "Het bord",
        "Oefenbord",
        "De stand",
        "Klaar",
    };

    static readonly string[] BoardSubSlides =
    {
        "Leg MAKEN met de N op de ster",
        "Leg V, E en R voor MAKEN",
        "Leg de D achter VERMAKEN en de E rechtsonder de ster",
        "Tik op Schudden",
        "Leg een letter op het bord en tik op Wissen",
        "Tik op Ongedaan maken",
        "Lever de ronde in",
    };

    const int BoardSlide = 5;
    const int ScoresSlide = 6;

    /// <summary>
    /// TutorialManager (root "TutorialManager", active so NavigationDrawer.ShowTutorial finds it),
    /// the tutorial screen (root "Tutorial"), VariablePopup, TutorialPopup and
    /// TutorialFailureMsgPopup. Needs BuildGamePanels first (the tile prefab, the drawer's panels).
    /// </summary>
    static void BuildTutorial()
    {
        TutorialManager manager = PanelRoot("TutorialManager", true).gameObject.AddComponent<TutorialManager>();
        manager.StepTextsJson = TextResource("TutorialSteps.json");

        RectTransform screen = PanelRoot("Tutorial");
        TutorialPanel = screen;
        manager.tutorialScreen = screen.gameObject;
        manager.gameList = FindRoot("Menu");
        manager.createGame = FindRoot("CreateGame");
        manager.SearcFriend = FindRoot("SearchFriend");
        manager.InterMediate = CurrentGamePanel.gameObject;

        VariablePopup popup = BuildVariablePopup();
        manager.tutorialPopup = popup;
        manager.failurePopup = BuildFailurePopup();
        BuildTutorialPopup();

        BaseTutorialSlide[] slides = new BaseTutorialSlide[SlideHints.Length];
        for (int i = 0; i < slides.Length; i++)
        {
            BaseTutorialSlide slide = Ui.Add<BaseTutorialSlide>("Slide" + i, screen);
            Ui.Text("Hint", slide.transform, SlideHints[i]);
            slides[i] = slide;
            if (i == SlideHints.Length - 1)
            {
                // Past the last slide TutorialManager returns to the game.
                slide.buttons = new VariablePopupButtonModel[] { PopupButton("Klaar", manager.OnContinue) };
            }
            else if (i != BoardSlide && i != ScoresSlide)
            {
                slide.buttons = new VariablePopupButtonModel[]
                {
                    PopupButton("Verder", manager.OnContinue),
                    PopupButton("Stoppen", popup.OnCloseTutorialClick),
                };
            }
        }
        manager.slides = slides;

        // Step 5: the practice board; its popup button folds the popup away so the board can be used.
        BaseTutorialSlide boardSlide = slides[BoardSlide];
        boardSlide.buttons = new VariablePopupButtonModel[] { PopupButton("Aan de slag", popup.Close) };
        GameObject[] subslides = new GameObject[BoardSubSlides.Length];
        for (int i = 0; i < subslides.Length; i++)
        {
            subslides[i] = Ui.Text("Sub" + i, boardSlide.transform, BoardSubSlides[i]).gameObject;
            subslides[i].SetActive(false);
        }
        boardSlide.subslides = subslides;
        TutorialRuleValidator rules = BuildPracticeBoard(boardSlide.transform);
        rules.slide6 = boardSlide;

        // Step 6: the practice round's score.
        BaseTutorialSlide scoresSlide = slides[ScoresSlide];
        GameObject scores = Ui.Obj("Scores", scoresSlide.transform);
        TutorialIntermediateScreen intermediate = scores.AddComponent<TutorialIntermediateScreen>();
        intermediate.totalScoreText = Ui.Text("Total", scores.transform);
        Ui.Button("ContinueButton", scores.transform, "Verder", intermediate.OnContinue);
        scores.SetActive(false);
        rules.tutorialIntermediate = intermediate;
        scoresSlide.buttons = new VariablePopupButtonModel[] { PopupButton("Verder", intermediate.OnContinue) };

        manager.dragParent = Ui.Obj("Drag", screen).transform;
    }

    /// <summary>The practice board with its texts, tray and buttons (TutorialRuleValidator).</summary>
    static TutorialRuleValidator BuildPracticeBoard(Transform slide)
    {
        GameObject header = Ui.Obj("Header", slide);
        ScrollRect scroll;
        GameObject boardObject = BoardView(slide, out scroll);
        TutorialRuleValidator rules = boardObject.AddComponent<TutorialRuleValidator>();

        rules.GameTypeTxt = Ui.Text("GameType", header.transform, "Oefenspel");
        rules.Turntxt = Ui.Text("Turn", header.transform);
        rules.WordScoretxt = Ui.Text("Word", header.transform);
        rules.NoDiceText = Ui.Text("Round", header.transform);
        rules.Scoretxt = Ui.Text("Total", header.transform);

        rules.cellParent = boardObject.transform;
        rules.scrollRect = (RectTransform)boardObject.transform;
        rules.CanvasRectTransform = TutorialPanel;
        // The game screen's view: one GameView in the scene (it keeps GameView.Instance).
        rules.gameView = Rules.gameView;
        Sprite blank = Ui.BlankSprite();
        rules.dw = rules.dl = rules.tw = rules.tl = rules.st = rules.__ = rules.charSprite = rules.tileSprite = blank;
        rules.CellPrefab = Rules.CellPrefab;
        rules.BlankTile = Rules.BlankTile;
        rules.TilePrefab = Rules.TilePrefab;
        rules.SubmitRoundJson = TextResource("TutorialBoard.json");

        rules.WaitingLabelText = Ui.Obj("WaitingLabel", slide);
        rules.WaitingLabelText.SetActive(false);
        GameObject remaining = Ui.Obj("RemainingLetters", slide);
        rules.RemainingLettersTxt = Ui.Text("Count", remaining.transform);
        remaining.SetActive(false);
        rules.RemainingLettersObj = remaining;

        rules.TileParent = Tray(slide);

        BoardButtons(slide, rules.Check, rules.OnSubmitRoundClick, rules.reverse, rules.deleteSingleLetter, rules.shuffle);
        return rules;
    }

    /// <summary>
    /// The tutorial's text box: title, message and the step's buttons (made from the button prefab);
    /// minimized it leaves the maximize and close buttons.
    /// </summary>
    static VariablePopup BuildVariablePopup()
    {
        GameObject go = PanelRoot("VariablePopup").gameObject;
        VariablePopup popup = go.AddComponent<VariablePopup>();
        popup.bg = Ui.Image("Bg", go.transform).gameObject;
        popup.box = Ui.Obj("Box", go.transform);
        popup.title = Ui.Text("Title", popup.box.transform);
        popup.message = Ui.Text("Message", popup.box.transform);
        popup.buttonsParent = Ui.Obj("Buttons", popup.box.transform).transform;
        NameChildren(popup.buttonsParent, "Button");
        popup.OkBtn = Ui.Button("OkButton", popup.box.transform, "OK", popup.Close).gameObject;
        popup.buttonMaximize = Ui.Button("MaximizeButton", go.transform, "Uitleg", popup.Maximize).gameObject;
        popup.buttonClose = Ui.Button("CloseButton", go.transform, "Stoppen", popup.OnCloseTutorialClick).gameObject;
        popup.OkBtn.SetActive(false);
        popup.buttonMaximize.SetActive(false);
        popup.buttonClose.SetActive(false);

        GameObject prefab = RuntimePrefab("Button");
        prefab.AddComponent<Image>();
        Button button = prefab.AddComponent<Button>();
        VariablePopupButton popupButton = prefab.AddComponent<VariablePopupButton>();
        popupButton.text = Ui.Text("Text", prefab.transform);
        Ui.On(button.onClick, popupButton.OnClick);
        popup.buttonPrefab = popupButton;
        return popup;
    }

    static TutorialFailureMsgPopup BuildFailurePopup()
    {
        GameObject go = PanelRoot("TutorialFailureMsgPopup").gameObject;
        TutorialFailureMsgPopup popup = go.AddComponent<TutorialFailureMsgPopup>();
        popup.titleText = Ui.Text("Title", go.transform);
        popup.messageText = Ui.Text("Message", go.transform);
        Ui.Button("OkButton", go.transform, "OK", popup.OnClose);
        return popup;
    }

    /// <summary>
    /// The two-page "how to play" popup with its "don't show again" toggle; its buttons turn the page,
    /// start the tutorial or close it (persistent calls to SetActive in the scene).
    /// </summary>
    static void BuildTutorialPopup()
    {
        RectTransform panel = PanelRoot("TutorialPopup");
        TutorialPopup popup = panel.gameObject.AddComponent<TutorialPopup>();
        Screens.TutorialIntro = popup;
        popup.Page1 = Ui.Obj("Page1", panel);
        Ui.Text("Text", popup.Page1.transform, "Leg woorden op het bord en verdien punten.");
        popup.Page2 = Ui.Obj("Page2", panel);
        Ui.Text("Text", popup.Page2.transform, "Wil je een oefenronde spelen?");
        GameObject dontShow = Ui.Obj("DontShow", panel);
        popup.dontShowToggle = Ui.Toggle("Toggle", dontShow.transform, "Niet meer tonen", false);
        // The last page offers "don't show again"; closing the popup then stores the choice.
        GameObject page1 = popup.Page1, page2 = popup.Page2, self = panel.gameObject;
        Ui.Button("NextButton", page1.transform, "Verder", () => { page1.SetActive(false); page2.SetActive(true); dontShow.SetActive(true); });
        Ui.Button("StartButton", page2.transform, "Uitleg starten", () => { self.SetActive(false); NavigationDrawer.Instance.ShowTutorial(true); });
        Ui.Button("CloseButton", panel, "Sluiten", () => self.SetActive(false));
    }

    static VariablePopupButtonModel PopupButton(string text, UnityAction action)
    {
        UnityEvent click = new UnityEvent();
        Ui.On(click, action);
        return new VariablePopupButtonModel(text, click);
    }

    /// <summary>A data file from Resources/ next to the program, as a TextAsset.</summary>
    static TextAsset TextResource(string file)
    {
        return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", file)));
    }

    /// <summary>A scene root by name (inactive ones too), or null.</summary>
    static GameObject FindRoot(string name)
    {
        foreach (GameObject go in Host.Roots)
        {
            if (go.name == name)
            {
                return go;
            }
        }
        return null;
    }
}
