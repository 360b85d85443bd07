// The game's board screens, built in code as the Unity scene and prefab files would hold them: the
// game screen with RuleValidator's board and tray, the joker popup, the scores screen
// (InterMediatePopup) and the classic Board scene.
//
// Names for commands (paths from a scene root):
//   board cells     GameScreen/BoardView/Board/0 .. /224   (RuleValidator names each cell by its index;
//                   row-major, 15 a row: 112 is the star; the classic board's cells get the same names
//                   from the builder: Board/Grid/0 .. /224)
//   tray slots      GameScreen/Tray/Slot0 .. /Slot19        (named by their place in the tray, left to
//                   right, renamed after every reorder; Board/Rack/Slot0.. in the classic scene)
//   tiles           a tile is the child of a cell or slot, named after its letter by Letter.Start
//                   (e.g. GameScreen/Tray/Slot3/K); `drag` takes the tile under the FROM object, so
//                   `drag GameScreen/Tray/Slot3 GameScreen/BoardView/Board/112` lays it on the star
//   joker letters   JokerPopup/Letters/A .. /Z
//   score rows      CurrentGame/Scroll/Content/Row0.. (by place), each round Row0/Rounds/Round1..
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public partial class SceneBuilder
{
    // What BuildGamePanels makes, for the builders of the managers, the drawer and the tutorial.
    public static RectTransform CurrentGamePanel;
    public static RuleValidator Rules;
    public static JokerPopup Joker;
    public static Board ClassicBoard;

    // Scene objects whose runtime-made children are named by their place (see NameChildren).
    static readonly List<KeyValuePair<Transform, string>> namedParents = new List<KeyValuePair<Transform, string>>();

    static readonly string[] JokerLetters = "A B C D E F G H I J K L M N O P Q R S T U V W X Y Z".Split(' ');

    /// <summary>
    /// The game screen, the joker popup and the scores screen (NavigationDrawer.CurrentGameMenu):
    /// scene roots, inactive until a script shows them.
    /// </summary>
    static void BuildGamePanels()
    {
        Joker = BuildJokerPopup();
        BuildGameScreen();
        CurrentGamePanel = BuildCurrentGame();
    }

    /// <summary>A panel: a scene root (see Root), inactive while it is built.</summary>
    static RectTransform PanelRoot(string name, bool active = false)
    {
        return (RectTransform)Root(name, active).transform;
    }

    // ---- game screen ----

    static void BuildGameScreen()
    {
        RectTransform panel = PanelRoot("GameScreen");
        GameScreen screen = panel.gameObject.AddComponent<GameScreen>();
        screen.screen = ScreenType.GameScreen;

        // Header: menu, photo, title, turn, chat and the scores screen.
        GameObject header = Ui.Obj("Header", panel);
        screen.HeaderBar = header;
        Ui.Button("MenuButton", header.transform, "Menu", () => NavigationDrawer.Instance.ShowGameList());
        screen.UserPhoto = Ui.Image("Photo", header.transform);
        screen.GameTypeTxt = Ui.Text("GameType", header.transform);
        // Held shows the opponents, released hides them (as a game-list row does).
        PointerEvents players = Ui.Pointer(Ui.Button("PlayersButton", header.transform, "Spelers").gameObject);
        Ui.On(players.onDown, screen.ShowOpponentPopup);
        Ui.On(players.onUp, Screens.BoardOpponentPopup.gameObject.SetActive, false);
        screen.Turntxt = Ui.Text("Turn", header.transform);
        Button chat = Ui.Button("ChatButton", header.transform, "Chat", () => NavigationDrawer.Instance.ShowChatPopup());
        screen.ChatCountMenu = Ui.Text("ChatCount", chat.transform);
        // The new-messages mark on the chat button (GameDataManager.ChatBtnIcon).
        GameObject badge = Ui.Image("Badge", chat.transform).gameObject;
        badge.SetActive(false);
        Data.ChatBtnIcon = badge;
        Ui.Button("ScoresButton", header.transform, "Stand", () => NavigationDrawer.Instance.ShowCurrentGame(GameManager.Instance.IsFinished));

        // Scores with their tool tips while held (GameScreen.OnPointerDown/OnpointerUp flags 1-4).
        GameObject scores = Ui.Obj("Scores", panel);
        screen.WordScoretxt = ScoreText(screen, scores.transform, "Word", 1);
        screen.NoDiceText = ScoreText(screen, scores.transform, "Round", 2);
        screen.Scoretxt = ScoreText(screen, scores.transform, "Total", 3);
        ScoreText(screen, scores.transform, "Opponents", 4).text = "Tegenstanders";
        screen.WordToolTip = ToolTip(scores.transform, "WordToolTip", "Punten van je laatste woord");
        screen.DiceToolTip = ToolTip(scores.transform, "RoundToolTip", "Punten in deze ronde");
        screen.TotalToolTip = ToolTip(scores.transform, "TotalToolTip", "Je totale score");
        screen.OScoreToolTip = ToolTip(scores.transform, "OpponentsToolTip", "Scores van je tegenstanders");

        // The board: a scroll view (double tap zooms: GameView; pinch: ScrollRectZoom) around the
        // grid that RuleValidator fills with LetterContainer cells.
        ScrollRect scroll;
        GameObject boardObject = BoardView(panel, out scroll);
        GameObject view = scroll.gameObject;
        RectTransform boardRect = (RectTransform)boardObject.transform;
        RuleValidator rules = boardObject.AddComponent<RuleValidator>();
        Rules = rules;
        GameView gameView = view.AddComponent<GameView>();
        gameView.layout = boardObject;
        gameView.scrollRect = scroll;
        ScrollRectZoom zoom = view.AddComponent<ScrollRectZoom>();
        zoom.rect = scroll;
        zoom.pictureTransform = boardRect;
        screen.gameView = gameView;

        rules.screen = panel;
        rules.CanvasRectTransform = panel;
        rules.cellParent = boardObject.transform;
        rules.scrollRect = boardRect;
        rules.gameView = gameView;
        Sprite blank = Ui.BlankSprite();
        rules.dw = rules.dl = rules.tw = rules.tl = rules.st = rules.__ = rules.charSprite = rules.tileSprite = blank;
        rules.CellPrefab = CellPrefab("Cell");
        rules.BlankTile = SlotPrefab("Slot");
        rules.TilePrefab = LetterPrefab();

        // Read-only views (a round's board, a waiting player) lie under this blocker; its button
        // brings the scores screen back.
        GameObject blocker = Ui.Obj("Blocker", panel);
        blocker.AddComponent<Image>();
        Ui.Button("CloseRoundBoard", blocker.transform, "Terug naar de stand", () => InterMediatePopup.Instance.OnCloseIntermediateBoard());
        blocker.SetActive(false);
        rules.RoundBoardBlocker = blocker;

        rules.WaitingLabelText = Ui.Text("WaitingLabel", panel, "Wachten op je tegenstanders").gameObject;
        rules.WaitingLabelText.SetActive(false);
        GameObject remaining = Ui.Obj("RemainingLetters", panel);
        Ui.Text("Label", remaining.transform, "Letters over:");
        rules.RemainingLettersTxt = Ui.Text("Count", remaining.transform);
        remaining.SetActive(false);
        rules.RemainingLettersObj = remaining;

        // The tray: 20 slots made by RuleValidator from BlankTile; LetterContainer animates them
        // through the tray's GridLayoutGroup.
        rules.TileParent = Tray(panel);

        screen.BottomBar = BoardButtons(panel, rules.Check, rules.OnSubmitRoundClick, rules.reverse, rules.deleteSingleLetter, rules.shuffle);

        // The switch handle: dragged sideways, each release flips the toggle.
        Toggle toggle = Ui.Toggle("Switch", panel, null, false);
        RectTransform handle = Ui.Panel("Handle", toggle.transform, 60, 60);
        GizmosController gizmos = handle.gameObject.AddComponent<GizmosController>();
        gizmos.parentTransform = (RectTransform)toggle.transform;
        ((RectTransform)toggle.transform).sizeDelta = new Vector2(200, 60);
        gizmos.switchToggle = toggle;

        GameObject animation = Ui.Image("Animation", panel).gameObject;
        animation.SetActive(false);
        screen.animation = animation;
        screen.OpponentsPopup = Ui.Obj("OpponentsPopup", panel);
        screen.OpponentsPopup.SetActive(false);
    }

    /// <summary>The board "BoardView" (a ScrollRect) around the cell grid "Board", which it returns.</summary>
    static GameObject BoardView(Transform parent, out ScrollRect scroll)
    {
        GameObject view = Ui.Obj("BoardView", parent);
        scroll = view.AddComponent<ScrollRect>();
        GameObject board = Ui.Obj("Board", view.transform);
        scroll.content = (RectTransform)board.transform;
        board.AddComponent<GridLayoutGroup>();
        return board;
    }

    /// <summary>The tray "Tray" whose slots the board makes (named Slot0, Slot1 ...).</summary>
    static Transform Tray(Transform parent)
    {
        GameObject tray = Ui.Obj("Tray", parent);
        tray.AddComponent<GridLayoutGroup>();
        NameChildren(tray.transform, "Slot");
        return tray.transform;
    }

    /// <summary>The board's buttons under "Bottom": check, submit, undo, delete and shuffle.</summary>
    static GameObject BoardButtons(Transform parent, UnityAction check, UnityAction submit, UnityAction undo, UnityAction delete, UnityAction shuffle)
    {
        GameObject bottom = Ui.Obj("Bottom", parent);
        Ui.Button("CheckButton", bottom.transform, "Controleer", check);
        Ui.Button("SubmitButton", bottom.transform, "Inzenden", submit);
        Ui.Button("UndoButton", bottom.transform, "Ongedaan maken", undo);
        Ui.Button("DeleteButton", bottom.transform, "Wissen", delete);
        Ui.Button("ShuffleButton", bottom.transform, "Schudden", shuffle);
        return bottom;
    }

    static Text ScoreText(GameScreen screen, Transform parent, string name, int flag)
    {
        Text text = Ui.Text(name, parent);
        PointerEvents pointer = Ui.Pointer(text.gameObject);
        Ui.On(pointer.onDown, () => screen.OnPointerDown(flag));
        Ui.On(pointer.onUp, () => screen.OnpointerUp(flag));
        return text;
    }

    static GameObject ToolTip(Transform parent, string name, string text)
    {
        GameObject tip = Ui.Obj(name, parent);
        Ui.Text("Text", tip.transform, text);
        tip.SetActive(false);
        return tip;
    }

    /// <summary>A board cell: an Image and a LetterContainer (RuleValidator names and types it).</summary>
    static GameObject CellPrefab(string name)
    {
        GameObject cell = Ui.Prefab(name);
        cell.AddComponent<Image>().sprite = Ui.BlankSprite();
        cell.AddComponent<LetterContainer>();
        return cell;
    }

    /// <summary>A tray slot: a LetterContainer that holds one tile.</summary>
    static GameObject SlotPrefab(string name)
    {
        GameObject slot = RuntimePrefab(name);
        slot.AddComponent<Image>().sprite = Ui.BlankSprite();
        slot.AddComponent<LetterContainer>();
        return slot;
    }

    /// <summary>The draggable tile of the game and the tutorial: Letter with its letter and score.</summary>
    static GameObject LetterPrefab()
    {
        GameObject tile = RuntimePrefab("Tile");
        tile.AddComponent<Image>().sprite = Ui.BlankSprite();
        tile.AddComponent<CanvasGroup>();
        Letter letter = tile.AddComponent<Letter>();
        letter.latterText = Ui.Text("Letter", tile.transform);
        letter.ScoreText = Ui.Text("Score", tile.transform);
        return tile;
    }

    // ---- joker popup ----

    static JokerPopup BuildJokerPopup()
    {
        GameObject go = PanelRoot("JokerPopup").gameObject;
        JokerPopup popup = go.AddComponent<JokerPopup>();
        Ui.Text("Title", go.transform, "Kies een letter voor je joker");
        popup.Alphabets = JokerLetters;
        popup.Parent = Ui.Obj("Letters", go.transform).transform;
        NameChildren(popup.Parent, null);
        GameObject letter = RuntimePrefab("Letter");
        Aphabet aphabet = letter.AddComponent<Aphabet>();
        aphabet.alphabet = string.Empty;
        aphabet.alphabetText = Ui.Text("Text", letter.transform);
        letter.AddComponent<Image>();
        aphabet.OnSelect = letter.AddComponent<Button>();
        popup.AlphabestObject = letter;
        popup.Okbutton = Ui.Button("CancelButton", go.transform, "Annuleren", popup.OnCancelButton);
        return popup;
    }

    // ---- scores screen (NavigationDrawer.CurrentGameMenu) ----

    static RectTransform BuildCurrentGame()
    {
        RectTransform panel = PanelRoot("CurrentGame");
        InterMediatePopup popup = panel.gameObject.AddComponent<InterMediatePopup>();
        popup.ContestDetailPopup = ContestDetail;
        popup.titleTxt = Ui.Text("Title", panel);
        Ui.Button("BackButton", panel, "Terug", popup.HideCurrentGameMenu);
        popup.Profilepic = Ui.Image("Photo", panel);
        popup.chatIconBtn = Ui.Button("ChatButton", panel, "Chat", () => NavigationDrawer.Instance.ShowChatPopup()).gameObject;
        popup.chatCountText = Ui.Text("ChatCount", popup.chatIconBtn.transform);
        popup.ContestDetailBtn = Ui.Button("ContestButton", panel, "Wedstrijd", popup.OnContestInfoClick).gameObject;

        RectTransform content;
        Ui.On(Ui.Scroll("Scroll", panel, out content).onValueChanged, popup.OnScrollChange);
        popup.content = content;
        NameChildren(content, "Row");
        popup.sampleCurrentGameButton = ScoreRowPrefab();

        popup.WaitingText = Ui.Text("Waiting", panel).gameObject;
        popup.RefreshingText = Ui.Text("Refreshing", panel).gameObject;
        popup.NoRoundFound = Ui.Text("NoRound", panel, "Nog geen rondes gespeeld").gameObject;
        popup.NextRoundButton = Ui.Button("NextRoundButton", panel, "Volgende ronde", popup.NextRoundClick).gameObject;
        popup.RematchButton = Ui.Button("RematchButton", panel, "Revanche", popup.Rematch).gameObject;
        foreach (GameObject go in new GameObject[] { popup.chatIconBtn, popup.ContestDetailBtn, popup.WaitingText, popup.RefreshingText, popup.NoRoundFound, popup.NextRoundButton, popup.RematchButton })
        {
            go.SetActive(false);
        }
        return panel;
    }

    /// <summary>One player's row on the scores screen (childexpandable) with its round rows.</summary>
    static GameObject ScoreRowPrefab()
    {
        GameObject row = RuntimePrefab("Row");
        childexpandable child = row.AddComponent<childexpandable>();
        child.photoURl = string.Empty;
        child.ProfilePic = Ui.Image("Photo", row.transform);
        child.gameList = Ui.Text("Name", row.transform);
        child.TotalScoreTxt = Ui.Text("Total", row.transform);
        child.RoundContent = Ui.Obj("Rounds", row.transform).transform;
        GameObject round = Ui.Prefab("Round");
        round.AddComponent<Text>();
        round.AddComponent<Button>();
        child.RoundPrefab = round;
        return row;
    }

    // ---- the classic Board scene ----

    /// <summary>
    /// The Board scene's own objects: Board on the cell grid (Board/Grid, cells named by index), the
    /// rack (Board/Rack/Slot0..), the Tile prefab, the joker popup, the buttons, and the GameScreen
    /// whose texts Board writes. The managers come from BuildBoard.
    /// </summary>
    static void BuildBoardScene()
    {
        Joker = BuildJokerPopup();
        BuildBoardGameScreen();

        RectTransform panel = PanelRoot("Board", true);
        GameObject grid = Ui.Obj("Grid", panel);
        grid.AddComponent<GridLayoutGroup>();
        Board board = grid.AddComponent<Board>();
        ClassicBoard = board;
        board.CanvasRectTransform = panel;
        board.screen = panel;
        board.scrollRect = (RectTransform)grid.transform;
        board.cellParent = grid.transform;
        NameChildren(grid.transform, string.Empty);
        Sprite blank = Ui.BlankSprite();
        board.dw = board.dl = board.tw = board.tl = board.st = board.__ = board.charSprite = blank;
        board.jokerPopup = Joker;

        GameObject cell = Ui.Prefab("Cell");
        Cell c = cell.AddComponent<Cell>();
        // As Unity serializes it: a plain cell's type is "" (CreateBoard sets the others).
        c.type = string.Empty;
        c.image = cell.AddComponent<Image>();
        c.CharTxt = Ui.Text("Text", cell.transform);
        board.CellPrefab = cell;

        GameObject slot = RuntimePrefab("Slot");
        slot.AddComponent<Image>();
        board.SimpleTile = slot;
        GameObject rack = Ui.Obj("Rack", panel);
        board.TileParent = rack.transform;
        NameChildren(rack.transform, "Slot");

        GameObject tile = RuntimePrefab("Tile");
        tile.AddComponent<Image>();
        tile.AddComponent<CanvasGroup>();
        Tile t = tile.AddComponent<Tile>();
        t.alphabet = string.Empty;
        t.t = Ui.Text("Letter", tile.transform);
        t.ScoreText = Ui.Text("Score", tile.transform);
        board.TilePrefab = tile;

        Ui.Button("ClearButton", panel, "Wissen", board.OnButtonClear);
        Ui.Button("ShuffleButton", panel, "Schudden", board.OnButtonShuffle);
        Ui.Button("SubmitButton", panel, "Inzenden", board.OnButtonSubmit);
    }

    /// <summary>The Board scene's GameScreen: only the texts Board writes (turn, score, tiles left).</summary>
    static void BuildBoardGameScreen()
    {
        RectTransform panel = PanelRoot("GameScreen");
        GameScreen screen = panel.gameObject.AddComponent<GameScreen>();
        screen.screen = ScreenType.GameScreen;
        screen.Turntxt = Ui.Text("Turn", panel);
        screen.Scoretxt = Ui.Text("Score", panel);
        screen.NoDiceText = Ui.Text("Tiles", panel);
        screen.WordScoretxt = Ui.Text("WordScore", panel);
        screen.GameTypeTxt = Ui.Text("GameType", panel);
        screen.ChatCountMenu = Ui.Text("ChatCount", panel);
        screen.UserPhoto = Ui.Image("Photo", panel);
    }

    // ---- names of runtime-made children ----

    /// <summary>A prefab whose copies the driver lets settle for a frame (StartPending).</summary>
    static GameObject RuntimePrefab(string name)
    {
        GameObject go = Ui.Prefab(name);
        go.AddComponent<StartPending>();
        return go;
    }

    /// <summary>
    /// Objects the scripts Instantiate get "Name(Clone)"; children of a registered parent are renamed
    /// every frame (after coroutines, so in the frame they are made) to prefix + place, or to the
    /// joker letter they show when prefix is null; a score row's rounds become Round1, Round2...; a
    /// classic Tile takes its letter's name (Letter does that itself in Start).
    /// </summary>
    static void NameChildren(Transform parent, string prefix)
    {
        if (!Host.Ticks.Contains(RenameChildren))
        {
            // A new scene (Host.Reset cleared the ticks).
            namedParents.Clear();
            StartPending.Waiting.Clear();
            Host.Ticks.Add(RenameChildren);
            Host.BusyChecks.Add(StartPending.Any);
        }
        namedParents.Add(new KeyValuePair<Transform, string>(parent, prefix));
    }

    static void RenameChildren()
    {
        StartPending.Frame++;
        foreach (KeyValuePair<Transform, string> entry in namedParents)
        {
            int i = 0;
            foreach (Transform child in entry.Key)
            {
                if (entry.Value != null)
                {
                    child.name = entry.Value + i;
                }
                else if (child.GetComponent<Aphabet>() != null)
                {
                    child.name = child.GetComponent<Aphabet>().alphabet;
                }
                i++;
                int j = 0;
                foreach (Transform grandChild in child)
                {
                    Tile tile = grandChild.GetComponent<Tile>();
                    if (tile != null && !string.IsNullOrEmpty(tile.alphabet))
                    {
                        grandChild.name = tile.alphabet;
                    }
                    if (grandChild.name == "Rounds")
                    {
                        foreach (Transform round in grandChild)
                        {
                            j++;
                            round.name = "Round" + j;
                        }
                    }
                }
            }
        }
    }
}

/// <summary>
/// On the prefabs the scripts Instantiate: the start's driver waits (Host.BusyChecks) until such a
/// copy has had its first frame and one more, so its Start has run (a tile's Letter.Start sets what a
/// drag needs) and the objects it replaced are gone (Destroy ends with the frame) before the next
/// command, as a player could not touch it earlier either.
/// </summary>
public class StartPending : MonoBehaviour
{
    public static readonly List<StartPending> Waiting = new List<StartPending>();
    // Frames counted by the builder's tick (SceneBuilder.RenameChildren).
    public static int Frame;

    int startFrame = -1;

    void Awake()
    {
        Waiting.Add(this);
    }

    void Start()
    {
        startFrame = Frame;
    }

    public static bool Any()
    {
        Waiting.RemoveAll(p => p == null || (p.startFrame >= 0 && p.startFrame < Frame - 1));
        return Waiting.Exists(p => p.gameObject.activeInHierarchy);
    }
}
