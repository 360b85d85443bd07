/*
 * Drives one board-game screen. It builds a square grid of cells and a tray of slots from a server
 * board payload, then places tray, pending, confirmed and earlier-round letters. When the player
 * checks a move, it validates where the new letters sit, checks each resulting word locally or
 * through the API, scores the turn and reports it back. OnAPIGetBoard is the main entry: it wipes
 * state through plusGameCleanup and refills tiles, grid, tray and letter lists in that order.
 * Check runs validateRound, whose word answers end in checkedWords, then calculateTotalScore and
 * saveLettersInPreferences. Nearly every method shares alphabet, grid and tray, and a letter's
 * state (plate, board, Laterchecked) decides how each step treats it.
 */
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// Expects to sit on the object carrying the GridLayoutGroup that lays out the board cells, since
/// placeBoard sizes that component from the canvas width.
/// </summary>
public class RuleValidator : MonoBehaviour {

    /// <summary>
    /// Assigned in Awake, so other scripts and OnAPISubmitRound reach the live screen through it; a
    /// second instance replaces the first.
    /// </summary>
    public static RuleValidator Instance;
    public RectTransform screen;
    public GameObject CellPrefab;
    public Transform cellParent;

    /// <summary>
    /// placeBoard picks one of the first six sprites per cell by tile code; charSprite marks
    /// confirmed letters and tileSprite restores a letter sent back to the tray.
    /// </summary>
    public Sprite dw, dl, tw, tl, st, __, charSprite,tileSprite;
    public RectTransform scrollRect;
    public GameObject TilePrefab;
    public Transform TileParent;
    public GameObject BlankTile;
    public RectTransform CanvasRectTransform;
    /// <summary>
    /// grid[i] is the cell whose Value is i, stored row by row, so row = i / CONTAINERS and column
    /// = i % CONTAINERS; it is rebuilt on each board load.
    /// </summary>
    [HideInInspector]
    // List of all letter containers on the grid
    public LetterContainer[] grid;
    /// <summary>
    /// Letters created for the tray and the board; a letter's State decides whether scoring,
    /// saving, reverse and submission handle it.
    /// </summary>
    [HideInInspector]
    public List<Letter> alphabet = new List<Letter>();
    /// <summary>
    /// Filled lazily by getScoreForLetter the first time a score is asked for.
    /// </summary>
    [HideInInspector]
    public List<LetterScoreModel> latersScore = new List<LetterScoreModel>();

    /// <summary>
    /// Maps a cell index, written as a decimal string, to its tile code from the board layout;
    /// cells missing here are plain.
    /// </summary>
    public Dictionary<string, string> tiles = new Dictionary<string, string>();
    // Lists of letters of the current word
    public string[] letterList;
    // Trays letters which are pass from server
    public string[] trayLetterList;
    public string[] players;
    // Stores the name of the game type
    private string gameType=string.Empty;
    
    // Current round
    private int currentRound;
    // Total number of words on board
    private int numberOfWords;
    /// <summary>
    /// Number of scored turns in the current round; it is stamped on each turn's letters and forms
    /// the scoreN keys of both score dictionaries.
    /// </summary>
    public int currentOrder;
    // Number of rounds are calculate according to current round plus starting round
    private int numRounds;
    // Stores the total of all rounds points
    private int prevScore;
    //for store total last word score
    private int lastWordScore;
    //Stores the score of prev round,if user does not play new round score is on default prev score.
    private int prevRoundScore;

    private string gameTypeId=string.Empty;
    private bool hasGameID;
    // stored all x-1 ,y,x+1 and x,y-1,x,y+1 letter 
    public List<LetterContainer> oldWords;
    /// <summary>
    /// scoreN holds the running total right after turn N; reverse reads it to restore the total of
    /// the turn before the one it removes.
    /// </summary>
    public Dictionary<string, string> scoresDictionary = new Dictionary<string, string>();
    /// <summary>
    /// scoreN holds the points of turn N alone; it is sent to the server as N's points_order pair
    /// and read back from RoundScore.
    /// </summary>
    public Dictionary<string, string> wordScoresDictionary = new Dictionary<string, string>();
    /// <summary>
    /// Reloaded from and cleared in PlayerPrefs under the unchecked_ key plus the game id.
    /// </summary>
    public Dictionary<string, string> uncheckedLettersDictionary = new Dictionary<string, string>();
    /// <summary>
    /// One list of containers per word found by validateRound; calculateTotalScore walks the same
    /// lists to score the turn.
    /// </summary>
    public List<List<LetterContainer>> wordArray;

    // Checks if all of the words are correct
    private bool allWordsAreCorrect;
    // Checks if the word is valid
    private bool validRound;
    // Checks if user can refresh board
    private bool shouldRefresh;
    // Checks if the user has finished the game
    private bool readOnly;
    private bool openScoreMenu;
    // if turn shows text
    private bool isVisible;
    // made for performance issues
    private bool busyWithTheJoker;
    private bool readChat;
    // is the game a contest?
    private bool isContest;
    //check it's contest winner or not
    private bool isWinnerView;
    /// <summary>
    /// Copy of the game id used to build the per-game PlayerPrefs keys.
    /// </summary>
    private string gameID;
    // handles the state of the board
    private string boardState;
    // Let's us know the board type
    private string boardType;
    // Let's us know the current player
    private string currentPlayer;
    // handles the state of the contest on the server
    private string contestGameState;
    // Our Game View
    public GameView gameView;
    // gameboard for refresh
    public GameObject RoundBoardBlocker;
    public bool IsPushGame;
    private string boardId = string.Empty;
    // List of letters which are already check.it use for store and getting from server
    public List<string> savedLetterList; 
    // List of Position of already check letter which has position.it use for store and getting from server
    public List<string> checkedPositionList;
    // List of Position of not check letter.it use for store and getting from server
    public List<string> savedPositionList;
    // checkedOrderList
    public List<string> checkedOrderList;
    // checkedLetterList
    public List<string> checkedLetterList;
    public GameObject WaitingLabelText;
    // tray
    public List<LetterContainer> tray;
    /// <summary>
    /// Holds the word form the server confirmed, which is cached so the same word skips the server
    /// next time.
    /// </summary>
    string wordStringChecked = string.Empty;
    /// <summary>
    /// Best word score reported by the server; calculateTotalScore stores a new high score only
    /// when the turn's points exceed it.
    /// </summary>
    int HighScoreFromServer;
    /// <summary>
    /// One-shot switch: saveLettersInPreferences sets it, and OnAPIUpDateBoard skips the board
    /// reload once when it is false, then sets it back to true.
    /// </summary>
    bool isWantCallBackFromUpdateBoard = true;
    /// <summary>
    /// State 2 leaves RoundBoardBlocker active after a board load.
    /// </summary>
    public int PlayerStateId;
    /// <summary>
    /// Count of earlier-round letter positions from the last board load; it drives the X+
    /// remaining-letters counter.
    /// </summary>
    public int TotalLettersOnBoard;
    public Text RemainingLettersTxt;
    public GameObject RemainingLettersObj;
    /// <summary>
    /// Slot transforms created by placeBoard; index i is the slot that placeLetters fills with the
    /// i-th tray letter.
    /// </summary>
    private Transform[] TileParents = new Transform[GameManager.TOTAL_PLACES];

    #region Awake & Click Events
    /// <summary>
    /// Registers the singleton during Awake, which Unity runs before any Start, so later callbacks
    /// find Instance set.
    /// </summary>
    private void Awake()
    {
        Instance = this;
    }
    #endregion

    #region Tray Methods
    /// <summary>
    /// Rebuilds tray from the current child order of TileParent, so list indexes match the
    /// on-screen slot order after any re-parenting; each slot is re-marked as a tray slot with the
    /// plank tile, so scoring never treats it as a board square.
    /// </summary>
    public void OnTrayReordered()
    {
        tray = new List<LetterContainer>();

        for (int i = 0; i < TileParent.childCount; i++)
        {
            LetterContainer letterContainer = TileParent.GetChild(i).gameObject.GetComponent<LetterContainer>();
            letterContainer.IsBoardLetterContainer = false;
            letterContainer.Tile = GameManager.Plank;
            tray.Add(letterContainer);
        }
    }
    /// <summary>
    /// Pushes each slot with no child tile to the end, then rebuilds the list; e.g. slots holding
    /// A, nothing, B become A, B, empty. Emptiness is judged by child count here, not by the
    /// Occupied flag.
    /// </summary>
    public void RepackTray()
    {
        foreach (LetterContainer letter in tray)
        {
            if (letter.transform.childCount == 0)
            {
                letter.transform.SetAsLastSibling();
            }
        }
        OnTrayReordered();
    }
    #endregion

    #region Board Cell and Tray Generator
    /// <summary>
    /// Rebuilds board and tray from scratch. It reads tiles, so the layout must be parsed first,
    /// and it fills grid, tray and TileParents, which placeLetters and the other placement methods
    /// index afterwards.
    /// </summary>
    private void placeBoard()
    {
        Utilitties.Clear(TileParent);
        Utilitties.Clear(cellParent);

        // plusGameCleanup nulls grid, so each board load allocates a new array here before the
        // loop fills CONTAINERS squared entries.
        if (grid == null || grid.Length == 0)
            grid = new LetterContainer[225];

        int count = 0;
        //Create Cells.
        for (int i = 0, length = GameManager.CONTAINERS * GameManager.CONTAINERS; i < length; i++)
        {
            GameObject container = Instantiate(CellPrefab);
            LetterContainer letterContainer = container.GetComponent<LetterContainer>();

            // Name and Value both hold the cell's index as text; later methods recover row and
            // column by parsing Value, so it must stay numeric.
            letterContainer.name = letterContainer.Value = string.Empty + count;

            // Cells without an entry in tiles get an empty tile code and fall through to the plain
            // sprite below.
            string tile = getCorrectTile(count + "");

            letterContainer.IsBoardLetterContainer = true;
            letterContainer.Tile = tile;
            grid[i] = letterContainer;
            count++;
            container.transform.SetParent(cellParent, false);

            // Any code other than the five listed, including the empty one, gets the plain __
            // sprite.
            if (tile.Equals(GameManager.DL))
                container.GetComponent<Image>().sprite = dl;
            else if (tile.Equals(GameManager.TL))
                container.GetComponent<Image>().sprite = tl;
            else if (tile.Equals(GameManager.DW))
                container.GetComponent<Image>().sprite = dw;
            else if (tile.Equals(GameManager.TW))
                container.GetComponent<Image>().sprite = tw;
            else if (tile.Equals(GameManager.ST))
                container.GetComponent<Image>().sprite = st;
            else
                container.GetComponent<Image>().sprite = __;
        }

        //make center tile star  
        grid[GameManager.BOARDCENTER].GetComponent<Image>().sprite = st;

        // Tray slots are created fresh, so TileParents[i] and tray[i] name the same slot;
        // placeLetters relies on this when it drops letter i into slot i.
        tray = new List<LetterContainer>();

        // Create Tray
        for (int i = 0; i < GameManager.TOTAL_PLACES; i++)
        {
            GameObject slotObject = Instantiate(BlankTile);
            TileParents[i] = slotObject.transform;
            slotObject.transform.SetParent(TileParent, false);
            LetterContainer slot = slotObject.GetComponent<LetterContainer>();
            slot.IsBoardLetterContainer = false;
            slot.Tile = GameManager.Plank;
            tray.Add(slot);
        }

        // Cells are square: the canvas width less a fixed 50 units, split evenly across the
        // columns; e.g. a width of 800 with CONTAINERS at 10 would give 75 by 75 cells.
        GridLayoutGroup gridLayout = GetComponent<GridLayoutGroup>();
        float width = (CanvasRectTransform.rect.width - 50) / GameManager.CONTAINERS;
        gridLayout.cellSize = new Vector2(width ,width);
        gridLayout.constraintCount = GameManager.CONTAINERS;
        // The scrolled content is sized to fit all columns and rows exactly.
        scrollRect.sizeDelta = new Vector2(gridLayout.cellSize.x * GameManager.CONTAINERS, gridLayout.cellSize.y * GameManager.CONTAINERS);
    }
    #endregion

    #region New Plus Game Token 
    /// <summary>
    /// Keeps the new game id in GameManager and in PlayerPrefs under GameId, the key CreateGame
    /// deletes, then requests the board; the reply comes back through OnAPIGetBoard.
    /// </summary>
    public void OnAPICreateGame(JSONNode data)
    {
        GameManager.Instance.gameId = data["gameId"].Value;
        Debug.Log("Game Id : " + GameManager.Instance.gameId);
        PlayerPrefs.SetString("GameId", GameManager.Instance.gameId);
        APIManager.Instance.GetBoard (GameManager.Instance.gameId, new APIManager.APIDelegate(OnAPIGetBoard));
    }
    #endregion
    /// <summary>
    /// Forwards the game type payload to GameDataManager, whose GameTypeData list the board loaders
    /// search to turn GameTypeId into gameType and gameTypeId.
    /// </summary>
    public void setGameTypeData(JSONNode data)
    {
        GameDataManager.Instance.OnAPIGetGameType(data);
    }

    #region validate round when user submit for round or upate board
    /// <summary>
    /// Returns true only when this turn's letters lie in one row or column without gaps, every
    /// occupied cell touches another, the words link to the centre and the cell with Value "112" is
    /// covered. It also fills wordArray and numberOfWords and starts a check for each word, so
    /// scoring happens later in checkedWords, not here.
    /// </summary>
    public bool validateRound()
    {

        List<LetterContainer> potentialWord = new List<LetterContainer>();
        bool foundTheStar = false;
        // handles the calculation for double word score
        int wordScoreFactor = 0;
        // Tracks new letters already credited to a word, so a letter shared by a horizontal and a
        // vertical word raises haveNewLettersThisWord only the first time.
        List<LetterContainer> lettersCalculated = new List<LetterContainer>();

        // check if word is connected to star 
        for (int i = 0; i < grid.Length; i++)
        {
            LetterContainer container = grid[i];

            // Covering this fixed cell sets foundTheStar, which the final result requires.
            if (container.Value.Equals("112") && container.Occupied)
                foundTheStar = true;

            // A cell with an empty Value is forced unoccupied before the Occupied test below.
            if (container.Value.Equals(string.Empty))
                container.Occupied = false;

            // Only letters placed this turn (board state) are tested here; one without an occupied
            // neighbour ends validation at once, and the rest land in potentialWord in grid order.
            if (container.Occupied && container.Letter.State == Letter.letterState.board)
            {
                if (isConnectedToOtherContainer(container))
                    potentialWord.Add(container);
                else
                    return false;

            }
        }

        //checking if word is connected to word on board***************************
        List<string> words = new List<string>();
        string word = string.Empty;
        List<LetterContainer> letters = new List<LetterContainer>();

        if (wordArray != null)
            wordArray.Clear();

        wordArray = new List<List<LetterContainer>>();
        int prevY = -1;
        int prevX = -1;

        bool isHorizontal = true;
        bool isVertical = true;

        // Decides whether the new letters share a row (isHorizontal) or a column (isVertical).
        // With one new letter both stay true; with letters at indexes 2*CONTAINERS+3 and
        // 2*CONTAINERS+5 only isHorizontal survives.
        for (int i = 0; i < potentialWord.Count; i++)
        {
            LetterContainer letter = potentialWord[i];
            // value is the index in the grid. And grid is a 1Dimensional array so we have to convert 1D to 2D
            int x = int.Parse(letter.Value) % GameManager.CONTAINERS;
            int y = int.Parse(letter.Value) / GameManager.CONTAINERS;

            if (y != prevY && prevY != -1)
                isHorizontal = false;

            if (x != prevX && prevX != -1)
                isVertical = false;

            prevY = y;
            prevX = x;
        }
        // New letters spread over more than one row and more than one column fail here.
        if (!isHorizontal && !isVertical)
            return false;

        // Now we're going on through the process again
        foreach (LetterContainer container in grid)
        {
            // Same adjacency rule as the first pass, so an isolated new letter still ends
            // validation with false.
            if (container.Value.Equals("112") && container.Occupied)
                foundTheStar = true;

            if (container.Value.Equals(string.Empty))
                container.Occupied = false;

            if (container.Occupied && container.Letter.State == Letter.letterState.board)
            {
                if (isConnectedToOtherContainer(container))
                    potentialWord.Add(container);
                else
                    return false;

            }
        }
        // Emptied so the next pass rebuilds the list from scratch.
        potentialWord.Clear();

        foreach (LetterContainer container in grid)
        {
            if (container.Value.Equals("112") && container.Occupied)
                foundTheStar = true;

            if (container.Value.Equals(string.Empty))
                container.Occupied = false;

            // Old letters count here too: an occupied cell without an occupied neighbour fails,
            // and potentialWord becomes every occupied cell in row-major order, the order the word
            // extraction below relies on.
            if (container.Occupied)
            {
                if (isConnectedToOtherContainer(container))
                    potentialWord.Add(container);
                else
                    return false;
            }
        }

        // Gap check: each cell from the leftmost to the rightmost new letter in their row must be
        // occupied, and old letters may fill the gaps. min starts high so the first new column
        // replaces it; y ends as the row of the last new letter, which is the shared row.
        if (isHorizontal)
        {
            int max = 0;
            int min = 200;
            int y = 0;

            for (int i = 0; i < potentialWord.Count; i++)
            {
                LetterContainer letter = potentialWord[i];
                if ((letter.Letter.State == Letter.letterState.board))
                {
                    int x = int.Parse(letter.Value) % GameManager.CONTAINERS;
                    y = int.Parse(letter.Value) / GameManager.CONTAINERS;
                    if (x < min)
                        min = x;

                    if (x > max)
                        max = x;
                }
            }

            for (int i = min; i <= max; i++)
            {
                LetterContainer letter = grid[i + GameManager.CONTAINERS * y];
                if (!letter.Occupied)
                    return false;
            }
        }

        // The same gap check down the shared column, from the topmost to the lowest new letter.
        if (isVertical)
        {
            int max = 0;
            int min = 200;
            int x = 0;

            for (int i = 0; i < potentialWord.Count; i++)
            {
                LetterContainer letter = potentialWord[i];

                if ((letter.Letter.State == Letter.letterState.board))
                {
                    x = int.Parse(letter.Value) % GameManager.CONTAINERS;
                    int y = int.Parse(letter.Value) / GameManager.CONTAINERS;

                    if (y < min)
                        min = y;

                    if (y > max)
                        max = y;
                }
            }

            for (int i = min; i <= max; i++)
            {
                LetterContainer container = grid[x + GameManager.CONTAINERS * i];
                if (!container.Occupied)
                    return false;
            }
        }
        //gotcha - need to know if any letters were put on in word Score Factors
        bool haveNewLettersThisWord = false;
        // Horizontal words: a cell extends the current run only when it is the next column in the
        // same row. Otherwise the run closes and is kept when it has more than one character once
        // ':' is removed. E.g. cells at columns 3, 4 and 5 of a row and then column 7 give one
        // three-letter word; the lone cell opens a run that is dropped unless it grows.
        for (int i = 0; i < potentialWord.Count; i++)
        {
            LetterContainer letter = potentialWord[i];

            int x = int.Parse(letter.Value) % GameManager.CONTAINERS;
            int y = int.Parse(letter.Value) / GameManager.CONTAINERS;

            if ((y == prevY) && (x == prevX + 1))
            {
                word += letter.Letter.Value;
                letters.Add(letter);


                // The problem is we need to keep track of both ones just checked and ones previously checked
                if (letter.Letter.State == Letter.letterState.board && !lettersCalculated.Contains(letter))
                {
                    haveNewLettersThisWord = true;
                    lettersCalculated.Add(letter);

                }
                else if (letter.Letter.State == Letter.letterState.board && lettersCalculated.Contains(letter))
                    haveNewLettersThisWord = false;

            }
            else
            {
                // Stored words get a copy of the run, so clearing the working list afterwards does
                // not empty them.
                if (!word.Equals(string.Empty) && word.Replace(":", string.Empty).Length > 1)
                {
                    words.Add(word);
                    wordArray.Add(new List<LetterContainer>(letters));
                    letters.Clear();
                    if (haveNewLettersThisWord)
                    {
                        wordScoreFactor++;
                        haveNewLettersThisWord = false;
                    }
                }
                word = letter.Letter.Value;
                letters.Clear();
                letters.Add(letter);
            }
            // The last cell has no successor to close its run, so the final run is stored here.
            if (i == potentialWord.Count - 1 && !word.Equals(string.Empty) && word.Replace(":", string.Empty).Length > 1)
            {
                words.Add(word);
                wordArray.Add(new List<LetterContainer>(letters));
                letters.Clear();
            }

            prevY = y;
            prevX = x;
        }

        // Resets the run, so the first vertical cell cannot extend a leftover horizontal word; the
        // word.Length > 0 test below depends on this.
        word = string.Empty;
        letters.Clear();
        //Now do the vertical, both sanity check and verticle
        for (int i = 0; i < grid.Length; i++)
        {
            // Walks the grid column by column: x is the column (i / CONTAINERS) and y the row (i %
            // CONTAINERS), so i = 0, 1, 2 visits rows 0, 1 and 2 of column 0. A cell extends the
            // run only when it sits right below the previous occupied cell in the same column.
            int x = i / GameManager.CONTAINERS;
            int y = i % GameManager.CONTAINERS;
            LetterContainer container = grid[x + GameManager.CONTAINERS * y];

            if (container.Occupied)
            {
                if ((y == prevY + 1) && (x == prevX) && word.Length > 0)
                {
                    word += container.Letter.Value;
                    letters.Add(container);

                    if (container.Letter.State == Letter.letterState.board && !lettersCalculated.Contains(container))
                    {
                        haveNewLettersThisWord = true;
                        lettersCalculated.Add(container);
                    }
                    else if (container.Letter.State == Letter.letterState.board && lettersCalculated.Contains(container))
                        haveNewLettersThisWord = false;
                }
                else
                {
                    if (!word.Equals(string.Empty) && word.Replace(":", string.Empty).Length > 1)
                    {
                        words.Add(word);
                        wordArray.Add(new List<LetterContainer>(letters));
                        if (haveNewLettersThisWord)
                        {
                            wordScoreFactor++;
                            haveNewLettersThisWord = false;
                        }

                    }

                    word = container.Letter.Value;
                    letters.Clear();
                    letters.Add(container);
                }
                // prevX and prevY move only on occupied cells, so an empty cell between two
                // letters breaks the run: the next letter is no longer at row prevY + 1.
                prevX = x;
                prevY = y;
            }

            // Closes the run still open when the walk reaches the last grid cell.
            if (i == grid.Length - 1 && !word.Equals(string.Empty) && (word.Replace(":", string.Empty).Length > 1))
            {
                words.Add(word);
                wordArray.Add(new List<LetterContainer>(letters));
                letters.Clear();
            }
        }
        letters.Clear();

        potentialWord.Clear();


        //Check if all words are connected to start
        if (isConnectedToStar(wordArray))
        {
            // Start Checking words!!!
            numberOfWords = wordArray.Count;
            // Starts from the star test; OnAPICheckWord clears it when the server rejects a word,
            // and checkedWords scores only while it holds.
            allWordsAreCorrect = foundTheStar;

            // Each word is answered from the local cache or by the server; numberOfWords counts
            // the answers still owed before scoring can start.
            foreach (string s in words)
            {
                checkWord(s);
            }

            if (oldWords != null)
                oldWords.Clear();

            oldWords = new List<LetterContainer>();
        }
        else
        {

            foundTheStar = false;
        }

        // A board with no word of two or more characters also yields false.
        foundTheStar = foundTheStar && words.Count > 0;
        words.Clear();
        lettersCalculated.Clear();

        return foundTheStar;
    }
    #endregion

    #region Check container is connect to other conatiner or not
    /// <summary>
    /// True when one of the four orthogonal neighbours is occupied. Indexes outside the grid are
    /// skipped. A left or right index that wraps into another row is rejected by the
    /// same-row-or-column test: for a cell in column 0, the index before it lies in the previous
    /// row's last column, which matches neither its row nor its column.
    /// </summary>
    private bool isConnectedToOtherContainer(LetterContainer container)
    {
        int size = GameManager.CONTAINERS * GameManager.CONTAINERS;
        int surroundsLimit = 4;

        // Which col is container in?
        int col = int.Parse(container.Value) % GameManager.CONTAINERS;
        // Which row is container in?
        int row = int.Parse(container.Value) / GameManager.CONTAINERS;
        int index = int.Parse(container.Value);
        // Index of left letter
        int l = index - 1;
        // Index of right letter
        int r = index + 1;
        // Index of upper letter
        int t = index - GameManager.CONTAINERS;
        // Index of down letter
        int b = index + GameManager.CONTAINERS;

        int[] surrounds = { l, r, t, b };

        for (int i = 0; i < surroundsLimit; i++)
        {
            int surroundIndex = surrounds[i];

            // Checks if surroundIndex has invalid condition
            if (surroundIndex < 0 || surroundIndex >= size)
                continue;

            LetterContainer surroundingContainer = grid[surroundIndex];

            // if surrounding container is disabled,
            // we want to check the next surrounding container
            if (!surroundingContainer.Occupied)
                continue;

            int neighbourCol = int.Parse(surroundingContainer.Value) % GameManager.CONTAINERS;
            int neighbourRow = int.Parse(surroundingContainer.Value) / GameManager.CONTAINERS;

            // is it in the same column or the same row
            if (neighbourCol == col || neighbourRow == row)
                return true;
        }
        return false;
    }
    #endregion

    #region Check Letter is Connect to Star or not
    /// <summary>
    /// True only when every word reaches the centre cell through a chain of occupied cells. From
    /// each word's first letter a breadth-first search runs over occupied neighbours, and reaching
    /// BOARDCENTER counts the word and stops its search. A single word passes without searching, so
    /// for one word the centre rule rests only on the "112" cell test in validateRound.
    /// </summary>
    private bool isConnectedToStar(List<List<LetterContainer>> wordsArray)
    {
        int size = GameManager.CONTAINERS * GameManager.CONTAINERS;
        int surroundsLimit = 4;
        int starConnections = 0;

        if (wordsArray.Count == 1)
            return true;

        for (int i = 0; i < wordsArray.Count; i++)
        {

            List<LetterContainer> letters = wordsArray[i];

            LetterContainer letter = letters[0];

            List<string> toCheck = new List<string>();
            toCheck.Add(letter.Value);

            List<string> checkedLabel = new List<string>();

            while (toCheck.Count > 0)
            {
                // toCheck works as the queue: its front entry is processed, and a cell already in
                // checkedLabel is dropped without expanding again.
                LetterContainer container = grid[int.Parse(toCheck[0])];

                if (checkedLabel.Contains(container.Value))
                {
                    toCheck.Remove(container.Value);
                    continue;
                }

                int index = int.Parse(container.Value);
                // The centre can only be reached if it is queued, which needs it occupied unless
                // the word itself starts there.
                if (index == GameManager.BOARDCENTER)
                {
                    toCheck.Remove(container.Value);
                    starConnections++;
                    break;
                }


                int l = index - 1;
                int r = index + 1;
                int t = index - GameManager.CONTAINERS;
                int b = index + GameManager.CONTAINERS;

                // Left and right neighbours are cut at row edges, so the search never wraps from
                // one row's last column to the next row's first; top and bottom drop out through
                // the range check.
                if ((index + 1) % GameManager.CONTAINERS == 0)
                    r = -1;
                if (index % GameManager.CONTAINERS == 0)
                    l = -1;

                int[] surrounds = {l,
                                    r,
                                    t,
                                    b};

                for (int j = 0; j < surroundsLimit; j++)
                {
                    int surroundsIndex = surrounds[j];

                    if (surroundsIndex < 0 || surroundsIndex >= size)
                        continue;

                    LetterContainer surroundingContainer = grid[surroundsIndex];

                    // Only occupied cells that are neither queued nor visited are added, so each
                    // cell is expanded at most once per word.
                    if (surroundingContainer.Occupied && !toCheck.Contains(surroundingContainer.Value) &&
                        !checkedLabel.Contains(surroundingContainer.Value))
                    {
                        toCheck.Add(surroundingContainer.Value);
                    }
                }

                toCheck.Remove(container.Value);
                checkedLabel.Add(container.Value);

            }

            if (toCheck != null)
                toCheck = null;

            if (checkedLabel != null)
                checkedLabel.Clear();

        }

        // if num of connect to star equal to num of total all word
        return (wordsArray.Count == starConnections);

    }
    #endregion

    #region Validate words from server
    /// <summary>
    /// Words the local cache knows count as confirmed at once; others go to the server with the
    /// board and game type ids, and the answer arrives in OnAPICheckWord.
    /// </summary>
    private void checkWord(string word)
    {
        Debug.Log("checkWord : " + word);
        if(PlayerPrefsManager.Instance.correctWord(word))
        {
            checkedWords(allWordsAreCorrect);
        }
        else
        {
            APIManager.Instance.CheckWord(word, true, GameManager.Instance.boardId, gameTypeId,new APIManager.APIDelegate(OnAPICheckWord));
        }
    }

    /// <summary>
    /// On success the server's word_found form is cached for later turns and HighWordScore becomes
    /// the high-score threshold. On failure allWordsAreCorrect is cleared and the method returns
    /// before checkedWords, so numberOfWords does not reach zero for this batch and the turn is not
    /// scored.
    /// </summary>
    private void OnAPICheckWord(JSONNode data)
    {
        string status = data["status"].Value;
        Debug.Log("valid : " + status);
        if (status.Equals("success"))
        {
            wordStringChecked= data["word_found"].Value;
            PlayerPrefsManager.Instance.addWord(wordStringChecked);
            HighScoreFromServer = data["HighWordScore"].AsInt;
             Debug.Log("HighScoreFromServer : " +HighScoreFromServer);
        }
        else {
            allWordsAreCorrect=false;
            ScreenManager.Instance.ShowPopup(data["message"].Value,AllString.POPUPTITLE);
            return;
        }
        // Once a word is accepted, the locally stored unchecked-letter dictionary is cleared.
        DeleteAllUnCheckLetter();
        checkedWords(allWordsAreCorrect);
    }

    /// <summary>
    /// Runs once per accepted word; only the answer that brings numberOfWords to zero while correct
    /// is true scores the turn. The new letters then become Laterchecked with the current order,
    /// the running total and turn points are recorded under scoreN, currentOrder moves on and the
    /// board is saved with a reload.
    /// </summary>
    void checkedWords(bool correct)
    {
        numberOfWords--;
        // numberOfWords respresent we are one check all words or not.if done it's last word then go on for score count	 
        if (numberOfWords == 0 && correct)
        {
            // Good word calculate score     
            calculateTotalScore();
            // Stays true when no letter was in board state; the turn then leaves the dictionaries
            // and currentOrder as they were, although calculateTotalScore has already run.
            bool noNewTiles=true;
            //make loop of all board letter and check state==board change state to check laterchecked and get sprite from server and color is selected by user in premium.	

            for (int i = 0; i < alphabet.Count; i++)
            {
                Letter letter = alphabet[i];
                if (letter.State == Letter.letterState.board)
                {
                    letter.State = Letter.letterState.Laterchecked;
                    letter.gameObject.GetComponent<Image>().sprite = charSprite;
                    letter.gameObject.GetComponent<Image>().color = GameDataManager.Instance.checkedLetter;
                    // This order stamp is what reverse later matches to take back exactly this
                    // turn's letters.
                    letter.Order = currentOrder;
                    noNewTiles=false;
                }
            }

            if(noNewTiles)
                return;

            //if the score list already has a key in it then update it's value
            if (scoresDictionary.ContainsKey("score" + currentOrder))
            {
                scoresDictionary["score" + currentOrder] = prevScore.ToString();
            }
            //if the score list doesn't have a key with the current order number
            //then (add) a new value
            else
            {
                scoresDictionary.Add("score" + currentOrder, prevScore.ToString());
            }


            if (wordScoresDictionary.ContainsKey("score" + currentOrder))
            {
                wordScoresDictionary["score" + currentOrder] = lastWordScore.ToString();
            }
            else
            {
                wordScoresDictionary.Add("score" + currentOrder, lastWordScore.ToString());
            }

            currentOrder++;

            saveLettersInPreferences(false);
        }
    }
    #endregion

    #region Calculate Scores
    /// <summary>
    /// Scores each word in wordArray that holds at least one letter placed this turn; words already
    /// on the board are skipped. Letter values add up, doubled or tripled only when a new letter
    /// sits on a DL or TL cell, and each new letter on a DW or TW cell doubles or triples the word.
    /// E.g. values 1, 3 and 2, with the 3 newly on DL and one new letter on DW, give (1+6+2)*2 =
    /// 18.
    /// </summary>
    private void calculateTotalScore()
    {
        // how many are on a Triple Word Landing Space 		
        int TWcount = 0;

        // how many are on a Double Word Landing Space 		
        int DWcount = 0;

        int wordScore = 0;

        //2. Get newly wordArray 
        lastWordScore = 0;

        for (int i = 0; i < wordArray.Count; i++)
        {
            bool isNewLetterOnBoardInCurrentWord = false;
            List<LetterContainer> letters = wordArray[i];

            if (letters != null && letters.Count > 0)
            {
                // Now loop through each set of letters														
                for (int j = 0; j < letters.Count; j++)
                {
                    LetterContainer container = letters[j];
                    if (container.Letter.State == Letter.letterState.board)
                    {
                        isNewLetterOnBoardInCurrentWord = true;
                        break;
                    }
                }
            }

            // need to check if any letters got placed during this turn in order to calculate Double and Triple Word Scores
            if (!isNewLetterOnBoardInCurrentWord)
                continue;

            int newTileCount = 0;
            //3. Calculate single word score
            for (int j = 0; j < letters.Count; j++)
            {
                LetterContainer letter = letters[j];
                if (letter.Letter.State == Letter.letterState.board)
                {
                    newTileCount++;
                }

                // Look up Letter Value in Script and reset wordScore					
                int letterVal = getScoreForLetter(letter.Letter.Value);

                //Gotcha jokers have no value
                if (!letter.Letter.TheJoker)
                {
                    if (letter.Tile.Equals(GameManager.DL) && letter.Letter.State == Letter.letterState.board)
                        wordScore = wordScore + (letterVal * 2);

                    //if it's a triple letter tile
                    else if (letter.Tile.Equals(GameManager.TL) && letter.Letter.State == Letter.letterState.board)
                        wordScore = wordScore + (letterVal * 3);

                    else
                        wordScore = wordScore + letterVal;
                }
                // if container has Other Fields ....
                if (letter.Tile.Equals(GameManager.TW) && letter.Letter.State == Letter.letterState.board)
                    TWcount++;

                else if (letter.Tile.Equals(GameManager.DW) && letter.Letter.State == Letter.letterState.board)
                    DWcount++;
            }
            Debug.Log("letetrscore : "+wordScore);
            for (int j = 0; j < DWcount; j++)
            {
                wordScore = wordScore * 2;
            }

            for (int j = 0; j < TWcount; j++)
            {
                wordScore = wordScore * 3;
            }
            Debug.Log("wordScore : "+wordScore);
            // A word holding seven or more new letters earns BONUS_EASY on top of its multiplied
            // score.
            if (newTileCount >= 7)
                wordScore += GameManager.BONUS_EASY;


            Debug.Log("newLettersPlaced : "+wordScore);

            // Multiplier counts and wordScore are reset for each word, so one word's squares
            // never affect another.
            TWcount = 0;
            DWcount = 0;
            prevScore += wordScore;
            lastWordScore += wordScore;
            wordScore = 0;

            // lastWordScore adds up over the words of this turn, so the high score can be stored
            // again for each later word once the sum passes the server's value.
            if (lastWordScore > HighScoreFromServer)
            {
                APIManager.Instance.StoreHighWordScore(lastWordScore.ToString(), GameManager.Instance.boardId, GameManager.Instance.GameTurn.ToString(), null);
            }

        }

        // Counts all occupied cells, old and new, and adds one board-completion bonus when the
        // count equals the value listed for the current game type; a type name matching none of
        // the branches gets no bonus.
        int lettersCount = 0;

        foreach (LetterContainer letter in grid)
        {
            if (letter.Occupied)
                ++lettersCount;
        }

        if (lettersCount == 102 && (gameType.Equals("X+") || gameType.Equals("X+ mini")))
        {
            prevScore += GameManager.BONUS_XPLUS;
            lastWordScore += GameManager.BONUS_XPLUS;
        }
        else if (lettersCount == 100 && (gameType.Equals("5x20") || gameType.Equals("10x10")
            || gameType.Equals("5x20+") ||gameType.Equals("10x10+") || gameType.Equals("5x20 mini") ||
            gameType.Equals("10x10 mini")))
        {
            prevScore += GameManager.BONUS;
            lastWordScore += GameManager.BONUS;
        }
        else if (lettersCount == 60 && gameType.Equals("3x20 mini"))
        {
            prevScore += GameManager.BONUS_EASY_100;
            lastWordScore += GameManager.BONUS_EASY_100;
        }
        else if (lettersCount == 30 && gameType.Equals("3x10 mini"))
        {
            prevScore += GameManager.BONUS_EASY_100;
            lastWordScore += GameManager.BONUS_EASY_100;
        }
        Debug.Log(" prevScore : " + prevScore + " lastWordScore : " + lastWordScore + " totalScore : " + prevScore);

        // The score texts are refreshed before checkedWords decides whether the turn had any new
        // tiles.
        SetScores();
    }

    #endregion

    #region Check Tile and Remove Tile
    /// <summary>
    /// Returns the tile code for a cell index string, or an empty code for cells not listed in the
    /// layout.
    /// </summary>
    private string getCorrectTile(string key)
    {
        if (tiles.ContainsKey(key))
        {
            return tiles[key];
        }
        else
        {
            return string.Empty;
        }
    }
    #endregion

    #region Clearing Everything
    /// <summary>
    /// Drops per-board state before a rebuild. grid is nulled so placeBoard allocates anew, and
    /// tiles is emptied, so callers must parse the layout after this call. The score dictionaries
    /// and letter lists are emptied in place; OnAPIGetBoard then replaces most of them.
    /// </summary>
    private void plusGameCleanup()
    {
        if (grid != null)
            grid = null;

        if (letterList != null)
            letterList = null;

        if (trayLetterList != null)
            trayLetterList = null;

        if (players != null)
            players = null;

        if (alphabet != null)
            alphabet.Clear();

        if (oldWords != null)
            oldWords.Clear();

        if (wordArray != null)
            wordArray.Clear();

        if (wordScoresDictionary != null)
            wordScoresDictionary.Clear();

        if (scoresDictionary != null)
            scoresDictionary.Clear();
        
        if (savedLetterList != null)
            savedLetterList.Clear();
        
        if (checkedPositionList != null)
            checkedPositionList.Clear();
     
       if (savedPositionList != null)
            savedPositionList.Clear();
      
        if (checkedOrderList != null)
            checkedOrderList.Clear();
    
        if (checkedLetterList != null)
            checkedLetterList.Clear();

        if (tray != null) {
            tray.Clear();
        }
        if (latersScore != null)
        {
            latersScore.Clear();
        }

        if (tiles != null)
        {
            tiles.Clear();
        }
        if (alphabet != null)
        {
            alphabet.Clear();
        }

        if (checkedLetterList != null)
        {
            checkedLetterList.Clear();
        }

        grid = null;
    }
    #endregion

    #region API Methods
    /// <summary>
    /// Rebuilds the whole screen from the first element of the board payload. The order matters:
    /// cleanup, game type and layout, placeBoard, the letter lists, and only then the three
    /// placement methods that read those lists and the new grid and tray. It also restores
    /// currentOrder and the score dictionaries, and OnAPIUpDateBoard reuses it to refresh after a
    /// save.
    /// </summary>
    public void OnAPIGetBoard(JSONNode data)
    {
        GameManager.Instance.IsForTutorial =false;
        Debug.Log("get board");
        RemainingLettersObj.SetActive(false);
        gameView.setIntialPos();

        // Read at the end to decide whether RoundBoardBlocker covers the board.
        PlayerStateId = data[0]["PlayerStateId"].AsInt;
        // Scores are zeroed before cleanup; prevScore is set again from the server score once the
        // dictionaries are loaded.
        prevScore = lastWordScore = 0;
        plusGameCleanup();

        // Boardletter Data which is grid Layout of game
        string letterJson = (data[0]["LetterJson"].Value);

        // getting dw,dl,tw,tl string value    
        string layoutJson = (data[0]["BoardLayout"].Value);

        // If no game type id matches, gameType and gameTypeId keep their previous values, and all
        // name-based rules (X+ limit, bonuses, remaining counter) follow that name.
        for (int i = 0; i < GameDataManager.Instance.GameTypeData.Count; i++)
        {
            GameType gt = GameDataManager.Instance.GameTypeData[i];
            if (gt.Id.Equals(data[0]["GameTypeId"].Value))
            {
                gameType = gt.Name;
                gameTypeId = gt.Id;
                break;
            }
        }

        Debug.Log("board Data : "+data.ToString());

        // Assign All Essential Variable on current values
        GameManager.Instance.GameType = data[0]["GameTypeId"].Value;
        PlayerPrefs.SetString("GameType", GameManager.Instance.GameType);

        GameManager.Instance.GameScore = data[0]["Score"].AsInt;

        GameManager.Instance.boardId = data[0]["BoardId"].Value;

        GameManager.Instance.GameTurn = data[0]["Turn"].AsInt;
        GameManager.Instance.Latter =letterJson;

        prevRoundScore = data[0]["PreviousScore"].AsInt;

        // gameID must be set here, before the PlayerPrefs keys below are built from it.
        gameID = GameManager.Instance.gameId;

        Debug.Log("Score : " + GameManager.Instance.GameScore + " boardId : " + GameManager.Instance.boardId +
           "turn : " + GameManager.Instance.GameTurn );

        GameScreen.Instance.SetTurnText();
        GameScreen.Instance.SetScoreText();

        //convert layout in to the dictionary
        JSONNode layout = JSON.Parse(layoutJson);

        // The layout lists cell indexes per tile kind, applied in the order dw, tw, tl, dl, so an
        // index that appears in two lists keeps the later kind.
        if (layout != null && layout.Count > 0)
        {
            for (int i = 0; i < layout["dw"].Count; i++)
                tiles[layout["dw"][i]] = GameManager.DW;


            for (int i = 0; i < layout["tw"].Count; i++)
                tiles[layout["tw"][i]] = GameManager.TW;


            for (int i = 0; i < layout["tl"].Count; i++)
                tiles[layout["tl"][i]] = GameManager.TL;

            for (int i = 0; i < layout["dl"].Count; i++)
                tiles[layout["dl"][i]] = GameManager.DL;

        }

        // placeBoard needs tiles filled, and everything below needs the grid and tray it creates.
        placeBoard();

        startRound();
       
       currentOrder = 0;

        // letters which are not check
        if (letterJson != null && letterJson.Length > 0)
        {
            if (letterList != null)
                letterList = null;

            JSONNode letters = JSON.Parse(letterJson);
            // letterJson entries become letterList, the fallback tray content for placeLetters.
            // Unless readOnly is set, each interimboardletters entry removes the first letter that
            // compares equal to its part before '_', so letters already on the board are not dealt
            // to the tray again.
            if (letters.Count <= GameManager.TOTAL_LETTERS)
            {
                if (!readOnly)
                {
                    foreach (string ch in data[0]["interimboardletters"].Value.Split(','))
                    {
                        for (int i = 0; i < letters.Count; i++)
                        {
                            if (letters[i].Equals(ch.Split('_')[0]))
                            {
                                letters.Remove(i);
                                break;
                            }
                        }
                    }
                }
                letterList = new string[letters.Count];
                for (int i = 0; i < letters.Count; i++)
                {
                    letterList[i] = letters[i];
                }
                letters = null;
            }
        }

        // clear letters which are already check
        if (savedLetterList != null)
            savedLetterList = null;

        // letters and positions are parallel comma lists of letters from earlier rounds, paired by
        // index in placeSavedLetters; the text null counts as empty.
        string lettersList = (data[0]["letters"].Value);

        savedLetterList = new List<string>();
        // already check letters
        if (lettersList != null && lettersList.Length > 0 && !lettersList.Equals("null"))
        {
            string[] ltrs = lettersList.Split(',');
            for (int i = 0; i < ltrs.Length; i++)
            {

                savedLetterList.Add(ltrs[i]);

            }
        }

        // clear letter position which are already check
        if (savedPositionList != null)
            savedPositionList = null;

        string positions = (data[0]["positions"].Value);

        savedPositionList = new List<string>();

        // answer 30,54,53,13,12,102,100
        if (positions != null && positions.Length > 0 && !positions.Equals("null"))
        {
            string[] ltrPos = positions.Split(',');
            // For X+ games the remaining counter shows a fixed total minus the saved positions, as
            // 0 rather than a negative number; with no positions it shows the full total.
            TotalLettersOnBoard = ltrPos.Length;
            if (gameType.Equals("X+") ||gameType.Equals("X+ mini"))
            {
                RemainingLettersObj.gameObject.SetActive(true);

                int Remaining = 94  - TotalLettersOnBoard;
                if (Remaining > 0)
                {
                    RemainingLettersTxt.text = Remaining+"";
                }
                else {
                    RemainingLettersTxt.text = "0";
                }
            }

            for (int i = 0; i < ltrPos.Length; i++)
            {

                savedPositionList.Add(ltrPos[i]);

            }
        }
        else if (gameType.Equals("X+") || gameType.Equals("X+ mini"))
        {
            RemainingLettersObj.gameObject.SetActive(true);
            RemainingLettersTxt.text = "94";
        }

        // clear order list
        if (checkedOrderList != null)
            checkedOrderList = null;

        string ltrOrders = (data[0]["interimboardorders"].Value);

        checkedOrderList = new List<string>();

        // currentOrder resumes one above the highest stored turn order, e.g. orders 0,0,1,1,2 give
        // 3; without orders it falls back to the value saved under currentorder_ plus the game id.
        int maxOrder = 0;
        // 0,0,0,0,0,0,0
        if (ltrOrders != null && ltrOrders.Length > 0 && !ltrOrders.Equals("null"))
        {
            string[] ltrorder = ltrOrders.Split(',');
            for (int i = 0; i < ltrorder.Length; i++)
            {

                checkedOrderList.Add(ltrorder[i]);

            }
            if (checkedOrderList != null && checkedOrderList.Count > 0)
            {
                for (int i = 0; i < checkedOrderList.Count; i++)
                {
                    if (maxOrder < int.Parse(checkedOrderList[i].Trim(',')) + 1)
                        maxOrder = int.Parse(checkedOrderList[i].Trim(',')) + 1;
                }
            }
            else {
                maxOrder = PlayerPrefsManager.Instance.GetIntPlayerPref("currentorder_" + gameID);
            }
        }
        else {
            maxOrder = PlayerPrefsManager.Instance.GetIntPlayerPref("currentorder_" + gameID);
        }
        currentOrder = maxOrder;
        Debug.Log("pref current order : " + currentOrder);

        if (uncheckedLettersDictionary != null)
            uncheckedLettersDictionary = null;

        // Local dictionaries are keyed by game id, so several games keep separate scores on one
        // device.
        uncheckedLettersDictionary = PlayerPrefsManager.Instance.GetDictionaryPlayerPref("unchecked_" + gameID);

        // for each round display score
        if (wordScoresDictionary != null)
            wordScoresDictionary = null;

        wordScoresDictionary = PlayerPrefsManager.Instance.GetDictionaryPlayerPref("wordscores_" + gameID);

        if (scoresDictionary != null)
            scoresDictionary = null;
        // 5_0,0_1,0_2,0_3,0_4,0_5,0_6 highest word_order
        scoresDictionary = PlayerPrefsManager.Instance.GetDictionaryPlayerPref("roundscores_" + gameID);

        // Round totals are kept only once a turn has been played; with currentOrder at 0 the
        // dictionary starts empty.
        if (scoresDictionary == null || currentOrder <= 0)
            scoresDictionary = new Dictionary<string, string>();

        // prevScore is the running total and starts from the server score.
        prevScore = GameManager.Instance.GameScore;

        if (wordScoresDictionary == null)
            wordScoresDictionary = new Dictionary<string, string>();


        if (wordScoresDictionary != null)
        {
            Debug.Log("currentOrder : " + currentOrder+ "prevScore : " + prevScore + " prevRoundScore : " + prevRoundScore);
            // RoundScore holds points_order entries, e.g. 12_0,8_1: currentOrder becomes one above
            // the highest order (2 here) and each missing scoreN key gets its points, giving
            // score0 = 12 and score1 = 8. Keys already loaded from PlayerPrefs keep their values.
            if (!data[0]["RoundScore"].Value.Equals("null") && data[0]["RoundScore"].Value != null && data[0]["RoundScore"].Value.Length > 0)
            {
                currentOrder = 0;
                string[] roundScore = data[0]["RoundScore"].Value.Split(',');
                for (int i = 0; i < roundScore.Length; i++)
                {
                    if (currentOrder <= int.Parse(roundScore[i].Split('_')[1].Trim()))
                        currentOrder = int.Parse(roundScore[i].Split('_')[1].Trim()) + 1;

                    if (!wordScoresDictionary.ContainsKey("score" + roundScore[i].Split('_')[1].Trim()))
                        wordScoresDictionary.Add("score" + roundScore[i].Split('_')[1].Trim(), roundScore[i].Split('_')[0].Trim());
                }

                Debug.Log("currentOrder : " + currentOrder);

                // get last word score for animation word score
                if (currentOrder != 0 && (prevScore - prevRoundScore) > 0)
                    lastWordScore = int.Parse(wordScoresDictionary["score" + (currentOrder - 1)]);
            }
            

        }
        validRound = true;

        boardState = string.Empty;
        if (boardState.Equals("waiting") || boardState.Equals("gameended") || boardState.Equals("ended"))
        {
            openScorelist();
        }

        // check letters which are check in previous round 
        if (checkedLetterList != null)
            checkedLetterList = null;
        // 0_1,0_0,Q_0,E_1,O_1,U_1,B_1 checked letters and 1_true,0_false
        string checkedletters = (data[0]["interimboardletters"].Value);

        // checkedLetterList, checkedPositionList and checkedOrderList are parallel: entry i of
        // each describes the same letter, and placeCheckedLetters reads all three with the same
        // index.
        checkedLetterList = new List<string>();
        // answer 30,54,53,13,12,102,100
        if (checkedletters != null && checkedletters.Length > 0 && !checkedletters.Equals("null"))
        {
            string[] ltrs = checkedletters.Split(',');
            for (int i = 0; i < ltrs.Length; i++)
            {

                checkedLetterList.Add(ltrs[i]);

            }
        }

        // Checked letters
        if (checkedPositionList != null)
            checkedPositionList = null;

        string checkedpositions = (data[0]["interimboardpositions"].Value);

        checkedPositionList = new List<string>();

        // answer 30,54,53,13,12,102,100
        if (checkedpositions != null && checkedpositions.Length > 0 && !checkedpositions.Equals("null"))
        {
            string[] ltrPos = checkedpositions.Split(',');
            for (int i = 0; i < ltrPos.Length; i++)
            {
                checkedPositionList.Add(ltrPos[i]);
            }
        }


        // tray letters  start
        if (trayLetterList != null)
            trayLetterList = null;

        // Tray entries keep their slot positions: an empty entry becomes "*", so A,,C gives A, *,
        // C. The list is built only when some entry is non-empty; otherwise placeLetters falls
        // back to letterList.
        string trayLetters = (data[0]["interimletters"].Value);

        if (trayLetters != null && trayLetters.Length > 0 && !trayLetters.Equals("null"))
        {
            string[] trayEntries = trayLetters.Split(',');

            int nonEmptyCount = 0;
            if (trayEntries != null && trayEntries.Length > 0)
            {
                foreach (string str in trayEntries)
                {
                    if (str.Length > 0) nonEmptyCount++;
                }
            }
            if (trayEntries != null && trayEntries.Length > 0 && nonEmptyCount > 0)
            {
                trayLetterList = new string[trayEntries.Length];

                for (int i = 0; i < trayEntries.Length; i++)
                {
                    if (trayEntries[i] == string.Empty)
                        trayLetterList[i] = "*";
                    else
                        trayLetterList[i] = trayEntries[i];
                }
            }
        }
        // trayLetterList end




        //Clear the Letters Plates on the mat
        placeLetters();

        // This round's pending and confirmed letters go onto the grid first; placeSavedLetters
        // then replaces any tile that shares a cell with a letter from an earlier round.
        placeCheckedLetters();

        placeSavedLetters();

        SetScores();
        // State 2 blocks the board and switches the drawer out of the current game view.
        if (PlayerStateId == 2)
        {
            RoundBoardBlocker.SetActive(true);
            NavigationDrawer.Instance.ShowCurrentGame(false);
        }
        else {
            RoundBoardBlocker.SetActive(false);
        }
        GameManager.Instance.IsFinished = false;
         
        Debug.Log("game id : " + GameManager.Instance.gameId);
        // all game users
        Debug.Log("cnt : " + data["AllUserofGame"].Count);
        // AllUserofGame is read from the top level of the payload, not from its first element.
        OnGetAllGameUsers(data["AllUserofGame"]);

        data = null;
    }

    /// <summary>
    /// Lighter reload between rounds: it resets state, redraws the grid from the layout, empties
    /// the tray tiles and shows only earlier-round letters, then leaves the board blocked. Tray
    /// letters, turn orders and score dictionaries are not restored here.
    /// </summary>
    public void OnAPIRoundBoard(JSONNode data)
    {

        RemainingLettersObj.SetActive(false);

        plusGameCleanup();
        // Assign All Essential Variable on current values
        GameManager.Instance.GameScore = data[0]["Score"].AsInt;
        GameManager.Instance.boardId = data[0]["BoardId"].Value;
        GameManager.Instance.GameTurn = data[0]["Turn"].AsInt;

        GameScreen.Instance.Scoretxt.text = string.Empty;
        // NoDiceText shows the server score here, while SetScores puts the round gain in the same
        // field.
        GameScreen.Instance.NoDiceText.text = string.Empty + GameManager.Instance.GameScore;

        for (int i = 0; i < GameDataManager.Instance.GameTypeData.Count; i++)
        {
            GameType gt = GameDataManager.Instance.GameTypeData[i];
            if (gt.Id.Equals(data[0]["GameTypeId"].Value))
            {
                gameType = gt.Name;
                gameTypeId = gt.Id;
                break;
            }
        }
        //convert layout in to the dictionary
        JSONNode layout = JSON.Parse(data[0]["BoardLayout"].Value);

        if (layout != null && layout.Count > 0)
        {
            for (int i = 0; i < layout["dw"].Count; i++)
                tiles[layout["dw"][i]] = GameManager.DW;


            for (int i = 0; i < layout["tw"].Count; i++)
                tiles[layout["tw"][i]] =GameManager.TW;


            for (int i = 0; i < layout["tl"].Count; i++)
                tiles[layout["tl"][i]] = GameManager.TL;

            for (int i = 0; i < layout["dl"].Count; i++)
                tiles[layout["dl"][i]] = GameManager.DL;

        }

        placeBoard();

        // placeBoard has rebuilt the tray slots; clearTray destroys any tiles under them.
        clearTray();
        // Getting Letters which are not check
        if (savedLetterList != null)
            savedLetterList = null;

        string letters = (data[0]["letters"].Value);

        Debug.Log("letters : " + letters);
        savedLetterList = new List<string>();
        // answer D_0,N_0
        if (letters != null && letters.Length > 0 && !letters.Equals("null"))
        {
            string[] ltrs = letters.Split(',');
            for (int i = 0; i < ltrs.Length; i++)
            {

                savedLetterList.Add(ltrs[i]);

            }
        }

        // Getting Letters which are not check position
        if (savedPositionList != null)
            savedPositionList = null;

        string positions = (data[0]["positions"].Value);
        Debug.Log("pos : " + positions);
        savedPositionList = new List<string>();
        // answer 30,54,53,13,12,102,100
        if (positions != null && positions.Length > 0 && !positions.Equals("null"))
        {
            string[] ltrPos = positions.Split(',');
            for (int i = 0; i < ltrPos.Length; i++)
            {

                savedPositionList.Add(ltrPos[i]);

            }
        }
        Debug.Log("cnt : " + savedPositionList.Count);

        placeSavedLetters();


        RoundBoardBlocker.SetActive(true);

        data = null;
    }

    // This is for getting all game user on game screen
    void OnGetAllGameUsers(JSONNode data)
    {
        // The header depends on the player count: two players show the other player's name and
        // avatar, more than two show an opponent count with a group picture, and one shows a solo
        // label with the player's own picture; contest games then override the label.
        GameManager.Instance.totalPlayers = data.Count;
        // The chat popup opens once while ScreenManager.IsPushGame is set; clearing the flag keeps
        // later board reloads from opening it again.
        if (ScreenManager.IsPushGame)
        {
            NavigationDrawer.Instance.ShowChatPopup();
            ScreenManager.IsPushGame = false;
        }
        if (data.Count == 2)
        {
            for (int i = 0; i < data.Count; i++)
            {
                if (data[i]["Id"].AsInt != APIManager.Instance.userId)
                {
                    GameScreen.Instance.GameTypeTxt.text = gameType + " - " + data[i]["FirstName"].Value;
                    if (!data[i]["Avatar"].Value.Equals(string.Empty) && !data[i]["Avatar"].Value.Equals("null"))
                    {
                        string avatarUrl = APIManager.Instance.imageURl + data[i]["Avatar"].Value;
                        LoadImageFromServer avatarLoader = new LoadImageFromServer();
                        // The download runs asynchronously; OnImageDownloadComplete sets the
                        // picture, or the default sprite when none arrives.
                        avatarLoader.GetImage(this, avatarUrl, OnImageDownloadComplete);
                    }
                    else
                    {
                        GameScreen.Instance.UserPhoto.sprite = GameDataManager.Instance.DefaultUserSprite;
                    }
                    break;
                }
            }
        }
        else if (data.Count > 2)
        {
            GameScreen.Instance.opponents = string.Empty;
            for (int i = 0; i < data.Count; i++)
            {

                if (data[i]["Id"].AsInt != APIManager.Instance.userId)
                {
                    GameScreen.Instance.opponents += data[i]["FirstName"].Value + ", ";
                }
            }
            if (GameScreen.Instance.opponents.Length > 0)
            {
                // Removes the trailing ", " left after the last name, e.g. "X, Y, " becomes "X,
                // Y".
                GameScreen.Instance.opponents = GameScreen.Instance.opponents.Substring(0, GameScreen.Instance.opponents.Length - 2);
            }

            GameScreen.Instance.GameTypeTxt.text = (gameType + " - " + (data.Count - 1) + " " + AllString.OPPONENTS);
            GameScreen.Instance.UserPhoto.sprite = GameDataManager.Instance.GroupUserSprite;
        }
        else
        {
            GameScreen.Instance.GameTypeTxt.text = gameType + " - " + AllString.SOLOGAME;
            if (GameDataManager.Instance.ProfileSprite != null)
            {
                GameScreen.Instance.UserPhoto.sprite = GameDataManager.Instance.ProfileSprite;
            }
            else
            {
                GameScreen.Instance.UserPhoto.sprite = GameDataManager.Instance.DefaultUserSprite;
            }
        }

        if (GameDataManager.Instance.isFromContestGame)
        {
            GameScreen.Instance.GameTypeTxt.text = gameType + " - " + AllString.CONTEST;
        }
        GameDataManager.Instance.OnGetAllGameUsers(data);
    }
    void OnImageDownloadComplete(Sprite sprite)
    {
        if (sprite != null)
        {
            GameScreen.Instance.UserPhoto.sprite = sprite;
        }
        else
        {
            GameScreen.Instance.UserPhoto.sprite = GameDataManager.Instance.DefaultUserSprite;
        }
    }
    #endregion

    #region Place Letters
    /// <summary>
    /// Joins the player names with ", " into a local string, e.g. two names give "X, Y"; no field
    /// changes.
    /// </summary>
    void startRound() {
        string players = string.Empty;
        if (this.players != null && this.players.Length > 0)
        {
            for (int i = 0; i < this.players.Length; i++)
            {
                string player = this.players[i];
                if (i > 0)
                    players += ", " + player;
                else
                    players += string.Empty + player;
            }
        }
    }

    /// <summary>
    /// Fills the tray with Letter tiles. The server tray snapshot wins when it has any non-empty
    /// entry; otherwise letterList is dealt in order. Letter i goes under TileParents[i] and binds
    /// to tray[i], so neither list may be longer than the tray. Each bound letter enters plate
    /// state and is added to alphabet.
    /// </summary>
    void placeLetters()
    {
        int count = 0;
        if (trayLetterList != null)
        {
            foreach (string s in trayLetterList)
            {
                if (s.Length > 0) count++;
            }
        }
        // Before Have No Instance Of TrayLetter List
        if (trayLetterList != null && count > 0)
        {

            for (int i = 0; i < trayLetterList.Length; i++)
            {
                // Skips the two-quote placeholder that saveLettersInPreferences writes for an
                // empty slot, so that slot stays empty.
                if (trayLetterList[i].Equals("\"\""))
                {
                    continue;
                }
                GameObject letter = Instantiate(TilePrefab);
                letter.transform.SetParent(TileParents[i], false);
                Letter newLetter = letter.GetComponent<Letter>();

                // Stores Value on Every Tile ... From Alphabet Dictionary Which Keep On Changing...
                string value = trayLetterList[i];
                newLetter.Value = value;

                // A "*" tile shows neither a letter nor points.
                if (value == "*")
                {
                    newLetter.latterText.text = string.Empty;
                    newLetter.ScoreText.text = string.Empty;
                }
                else
                {
                    newLetter.latterText.text = value;
                    newLetter.ScoreText.text = string.Empty + getScoreForLetter(value);
                }
                LetterContainer container = tray[i];

                // A slot that already holds a letter is not bound to the new tile.
                if (container.Occupied)
                    continue;

                if (container != null)
                {
                    container.Occupied = true;
                    newLetter.Container = container;
                    newLetter.Container.Letter = newLetter;
                    newLetter.State = Letter.letterState.plate;
                    this.alphabet.Add(newLetter);
                }
            }
        }
        else
        {

            for (int i = 0; letterList != null && i < letterList.Length; i++)
            {
                GameObject letter = Instantiate(TilePrefab);
                letter.transform.SetParent(TileParents[i], false);
                Letter newLetter = letter.GetComponent<Letter>();
                // Stores Value on Every Tile ... From Alphabet Dictionary Which Keep On Changing...
                string value = letterList[i];
                newLetter.Value = value;
                if (value == "*")
                {
                    newLetter.latterText.text = string.Empty;
                    newLetter.ScoreText.text = string.Empty;
                }
                else
                {
                    newLetter.latterText.text = value;
                    newLetter.ScoreText.text = string.Empty + getScoreForLetter(value);
                }
                LetterContainer container = tray[i];
                if (container != null)
                {
                    newLetter.Container = container;
                    newLetter.Container.Letter = newLetter;
                    container.Occupied = true;
                    newLetter.State = Letter.letterState.plate;
                    this.alphabet.Add(newLetter);
                }
            }
        }
    }
    /// <summary>
    /// Destroys every child; Unity carries out Destroy at the end of the frame, so childCount still
    /// counts those children until then.
    /// </summary>
    void Clear(Transform parent)
    {
        foreach (Transform child in parent)
        {
            Destroy(child.gameObject);
        }
    }
    /// <summary>
    /// Places this round's letters from the parallel checked lists. An entry like E_1 or E*_1 is
    /// split at '_' into letter and status; a '*' marks a joker whose value is the part before '*'
    /// and which shows no points. Status 1 with a non-negative order gives a confirmed Laterchecked
    /// tile; anything else returns as a pending board-state tile tinted with TrayColor, ready for
    /// validateRound.
    /// </summary>
    void placeCheckedLetters()
    {
        for (int i = 0; i < checkedLetterList.Count; i++)
        {
            if (checkedLetterList[i].Length > 0)
            {

                // Positions are cell indexes into grid, so checkedPositionList and
                // checkedOrderList need at least as many entries as checkedLetterList.
                LetterContainer container = grid[int.Parse(checkedPositionList[i])];

                if (container.transform.childCount > 0)
                {
                    Clear(container.transform);
                }

                GameObject letter = Instantiate(TilePrefab);
                letter.GetComponent<Image>().color = GameDataManager.Instance.checkedLetter;
                Letter newLetter = letter.GetComponent<Letter>();

                letter.transform.SetParent(container.gameObject.transform, false);

                string chkLetters = checkedLetterList[i];

                int jokerIndex = chkLetters.IndexOf("*");

                if (jokerIndex != -1)
                {
                    newLetter.Value = chkLetters.Split('*')[0];
                    newLetter.TheJoker = true;
                    newLetter.ScoreText.text = string.Empty;
                }
                else
                {
                    newLetter.Value = checkedLetterList[i].Split('_')[0];
                    newLetter.ScoreText.text = string.Empty + getScoreForLetter(newLetter.Value);
                }

                newLetter.latterText.text = newLetter.Value;

                if (container != null)
                {

                    container.Occupied = true;
                    newLetter.Container = container;
                    newLetter.Container.Letter = newLetter;
                    string status = chkLetters.Split('_')[1];
                    bool isConfirmed =status.Equals("1");

                    // E.g. Q_0 with order 0 becomes pending, while E_1 with order 2 becomes
                    // Laterchecked with Order 2, which reverse and saveLettersInPreferences use.
                    if (isConfirmed && int.Parse(checkedOrderList[i])>=0)
                    {
                        newLetter.State = Letter.letterState.Laterchecked;
                        newLetter.gameObject.GetComponent<Image>().sprite = charSprite;
                    }
                    else
                    {
                        newLetter.State = Letter.letterState.board;
                        newLetter.gameObject.GetComponent<Image>().color = GameDataManager.Instance.TrayColor;
                    }
                    newLetter.Order = int.Parse(checkedOrderList[i]);

                    alphabet.Add(newLetter);

                    int specialLetterIndex = chkLetters.IndexOf("*");

                    if (specialLetterIndex != -1)
                    {
                        newLetter.Value = chkLetters.Split('*')[0];
                        newLetter.TheJoker = true;
                    }
                }

            }

        }
    }

    void openScorelist()
    {
    }
    // Saved Letters Already Done...
    void placeSavedLetters()
    {
        // Places letters from earlier rounds, pairing savedLetterList and savedPositionList by
        // index and skipping entries with an empty position. A tile already on the cell is
        // destroyed and its alphabet entries removed first. The PrevRoundLetter tint set here is
        // what reverse checks to leave these letters on the board.
        Debug.Log("savedLetterList " + savedLetterList.Count);
        Debug.Log("savedPositionList " + savedPositionList.Count);
        for (int i = 0; i < savedLetterList.Count; i++)
        {
            if (savedPositionList[i].Equals(string.Empty))
            {
                continue;
            }
            LetterContainer container = grid[int.Parse(savedPositionList[i])];
            if (container.transform.childCount > 0)
            {
                for(int j=0;j<alphabet.Count;j++)
                {
                    Letter existingLetter = alphabet[j];
                    if(container.Value.Equals(existingLetter.gameObject.GetComponentInParent<LetterContainer>().Value))
                    {
                        alphabet.RemoveAt(j);
                    }
                }
               Clear(container.transform);
            }

            GameObject letter = Instantiate(TilePrefab);
            Letter newLetter = letter.GetComponent<Letter>();
            letter.GetComponent<Image>().sprite = charSprite;
            letter.GetComponent<Image>().color = GameDataManager.Instance.PrevRoundLetter;

            letter.transform.SetParent(container.gameObject.transform, false);
            string str = savedLetterList[i];
            newLetter.latterText.text = str;
            newLetter.ScoreText.text = string.Empty + getScoreForLetter(str);

            // A '*' anywhere in the saved text marks a joker: it is stripped, so "A*" becomes "A",
            // and the points text is blanked.
            string tmpVal = str.Replace("*", string.Empty);
            if (!str.Equals(tmpVal))
            {
                str = tmpVal;
                newLetter.latterText.text = str;
                newLetter.ScoreText.text = string.Empty;
                newLetter.TheJoker = true;
            }
            newLetter.Value = str;
            

            if (container != null)
            {
                container.Occupied = true;
                newLetter.Container = container;
                newLetter.Container.Letter = newLetter;
                newLetter.State = Letter.letterState.Laterchecked;
                alphabet.Add(newLetter);
            }
        }
    }

    /// <summary>
    /// Replaces tray with TOTAL_PLACES containers built with new and given the plank tile; they are
    /// separate from the slot objects under TileParent.
    /// </summary>
    void placeTray()
    {
        List<LetterContainer> fln = new List<LetterContainer>();
        for (int i = 0; i < GameManager.TOTAL_PLACES; i++)
        {
            LetterContainer b = new LetterContainer();
            b.Tile = GameManager.Plank;

            fln.Add(b);
        }
        
        tray = fln;

    }
#endregion

    #region Check Tray Container is Ocupied and validate the word.
    /// <summary>
    /// Acts only when some letter was placed this turn. X+ games allow one scored word per round,
    /// so the move is refused once lastWordScore is above zero; otherwise validateRound checks
    /// placement and starts the word checks. validRound records the outcome, while the score
    /// arrives later through checkedWords.
    /// </summary>
    public void Check()
    {
        //if there are letters still on the board 
        //(meaning the player has allocated some letters from the tray in this round).

        if (hasUncheckedLetters())
        {
            Debug.Log("currentorder : "+currentOrder);
            Debug.Log("game type : " + gameType + "lastWordScore : " + lastWordScore + "currentOrder : " + currentOrder);
            if (lastWordScore > 0 && (gameType.Equals("X+") || gameType.Equals("X+ mini")))
            {
                ScreenManager.Instance.ShowPopup(AllString.ONLYONEWORDINXPLUSGAME, AllString.POPUPTITLE);
                validRound = false;
                return;
            }
            if (validateRound())
            {
                validRound = true;
                Debug.Log("Connected ");
            }
            else
            {
                ScreenManager.Instance.ShowPopup(AllString.LETTERSPOSITIONSINCORRECT, AllString.POPUPTITLE);
                validRound = false;
            }
        }
    }
    /// <summary>
    /// True when a letter is in board state, that is, on the grid but not yet confirmed by a
    /// successful check.
    /// </summary>
    private bool hasUncheckedLetters()
    {
        bool found=false;
        foreach (Letter m in alphabet)
        {
            if (m.State == Letter.letterState.board)
            {
                found = true;
                break;
            }
        }
        return found;

    }
    #endregion

    #region Hit Test (check letter ocupied or nor)
    /// <summary>
    /// Returns the free container, tray slots first and then board cells, whose object is the
    /// letter's current parent; null when that parent is occupied or is no known container.
    /// </summary>
    public LetterContainer hitTest(Letter letter)
    {
        // Find places where the letter would affect all the words on the screen

        //Look to go through trays ...
        for(int j=0;j<tray.Count;j++)
        {
            LetterContainer container = tray[j];

            if (container.Occupied)
                continue;

            if (container.gameObject == letter.transform.parent.gameObject)
            {
                return container;
            }
        }

        foreach (LetterContainer container in grid)
        {
            if (container.Occupied)
                continue;

            if (container.gameObject == letter.transform.parent.gameObject)
            {
                return container;
            }
        }
        return null;
    }
#endregion

    #region getScoreForLatter
    /// <summary>
    /// Fills the score table from AllString.STRJSON on first use, then scans it for an exact,
    /// case-sensitive match; letters missing from the table, and a null table, give 0.
    /// </summary>
    public int getScoreForLetter(string letter)
    {
        if (latersScore != null && latersScore.Count ==0)
        {
            JSONNode lettersData = JSON.Parse(AllString.STRJSON);
            Debug.Log("letters :" + lettersData.ToString());

            for (int i = 0; i < lettersData["score"].Count; i++)
            {
                latersScore.Add(new LetterScoreModel(lettersData["score"][i]["char"].Value, lettersData["score"][i]["latterScore"].AsInt));
            }
        }

        if (latersScore != null && latersScore.Count  > 0)
        {
            for (int i = 0; i < latersScore.Count; i++)
            {
                if (latersScore[i].Letter.Equals(letter))
                {
                    return latersScore[i].Score;
                }
            }
        }

        return 0;
    }
    #endregion

    #region Save Letters In Local
    /// <summary>
    /// Persists the round locally and sends it to the server. Board letters become value_0
    /// (pending) or value_1 (confirmed), with '*' before the '_' for jokers as in E*_1, plus
    /// parallel position and order lists. Tray slots and per-turn scores are written in the formats
    /// OnAPIGetBoard reads back. needCallBack false tells OnAPIUpDateBoard not to reload the board.
    /// </summary>
    private void saveLettersInPreferences(bool isSubmitRound,bool needCallBack=true)
    {
        isWantCallBackFromUpdateBoard = needCallBack;

        //save scores to playerpref
        PlayerPrefsManager.Instance.SetDictionaryPlayerPref(scoresDictionary, "roundscores_" + gameID);
        PlayerPrefsManager.Instance.SetDictionaryPlayerPref(wordScoresDictionary, "wordscores_" + gameID);
        // Stored so OnAPIGetBoard can resume the turn count when the server sends no turn orders.
        PlayerPrefsManager.Instance.SetIntPlayerPref("currentorder_" + gameID, currentOrder);


        checkedLetterList = new List<string>();
        checkedPositionList = new List<string>();
        checkedOrderList = new List<string>();
        // Plate letters are left out here; their values travel only in the tray string built
        // below.
        foreach (Letter item in alphabet)
        {
            // book keeping for interimboardLetters, interimboardPositions, interimboardorders, interimletters that make sense in terms of the board letters in play and orders
            if (item.State == Letter.letterState.board)
            {
                if(item.TheJoker)
                {
                    checkedLetterList.Add(item.Value + "*_0");
                }
                else
                {
                    checkedLetterList.Add(item.Value + "_0");
                }
                

                checkedPositionList.Add(item.Container.Value);
                checkedOrderList.Add(item.Order.ToString());
            }
            else if (item.State == Letter.letterState.Laterchecked)
            {
                if (item.TheJoker)
                {
                    checkedLetterList.Add(item.Value + "*_1");
                }
                else
                {
                    checkedLetterList.Add(item.Value + "_1");
                }
                checkedPositionList.Add(item.Container.Value);
                checkedOrderList.Add(item.Order.ToString());
            }
        }
        string letters = string.Empty;
        foreach (string entry in checkedLetterList)
        {
            letters = letters + entry + ",";
        }

        if (letters.Length > 0)
        {
            letters = letters.Substring(0, letters.Length - 1);
        }

        string positions = string.Empty;
        foreach (string entry in checkedPositionList)
        {
            positions = positions + entry + ",";
        }

        if (positions.Length > 0)
        {
            positions = positions.Substring(0, positions.Length - 1);
        }

        string orders = string.Empty;
        foreach (string entry in checkedOrderList)
        {
            orders = orders + entry + ",";
        }

        if (orders.Length > 0)
        {
            orders = orders.Substring(0, orders.Length - 1);
        }

        string savedLetters = string.Empty;
        string savedPositions = string.Empty;
        foreach (string entry in savedLetterList)
        {
            savedLetters = savedLetters + entry + ",";
        }

        foreach (string entry in savedPositionList)
        {
            savedPositions = savedPositions + entry + ",";
        }
        
        if (savedLetters.Length > 0)
        {
            savedLetters = savedLetters.Substring(0, savedLetters.Length - 1);
        }

        if (savedPositions.Length > 0)
        {
            savedPositions= savedPositions.Substring(0, savedPositions.Length - 1);
        }

        // The checked lists are nulled after use; OnAPIGetBoard creates them again on the next
        // load.
        checkedLetterList = null;
        checkedPositionList = null;
        checkedOrderList = null;



        string trayLetters = string.Empty;

        // Example: slots holding A, nothing, C give A,"",C with the quotes written literally,
        // which placeLetters skips on reload.
        for (int i = 0; i < tray.Count; i++)
        {
            LetterContainer container = tray[i];
            if (container.Occupied)
            {
                trayLetters += container.Letter.Value;
            }
            else
            {
                trayLetters += "\"\"";
            }
            if (i != tray.Count - 1)
            {
                trayLetters += ',';
            }
        }

        Debug.Log("letters : " + letters + "\npositions : " + positions+ "\norders : " + orders
            + "\nletterstray : " + trayLetters+"\n"+ GameManager.Instance.Latter);

        string scores = string.Empty;

        // Only orders below currentOrder are written, e.g. score0 = 12 and score1 = 8 with
        // currentOrder 2 give 12_0,8_1; missing keys are skipped.
        if(currentOrder>=0)
        {
            for (int i=0;i<currentOrder;i++)
            {
                if (wordScoresDictionary.ContainsKey("score" + i))
                {
                    scores= scores + int.Parse(wordScoresDictionary["score" + i])+"_"+i+",";
                }
            }
            if(scores.Length>1)
            {
                scores = scores.Substring(0, scores.Length-1); 
            }else
            {
                scores = string.Empty;
            }
            Debug.Log("currentscore : " + scores);
        }
        
        // Api For Update Board
        if (isSubmitRound)
        {
            // Submitting sends letters, positions and tray; the update call also carries orders,
            // earlier-round letters and per-turn scores, so the board can be rebuilt in the middle
            // of a round.
            APIManager.Instance.SubmitRound(GameManager.Instance.gameId, GameManager.Instance.GameType, GameManager.Instance.boardId,
                GameManager.Instance.GameTurn.ToString(), string.Empty, prevScore.ToString(), GameManager.Instance.Latter.ToString(),
                 string.Empty, string.Empty, string.Empty, trayLetters, letters, positions, true, OnAPISubmitRound);
        }
        else {
            APIManager.Instance.UpDateBoard(GameManager.Instance.boardId, string.Empty, prevScore.ToString(), GameManager.Instance.Latter.ToString()
                , letters, orders, positions, trayLetters, savedLetters, savedPositions, scores, GameManager.Instance.GameTurn.ToString(), GameManager.Instance.gameId, OnAPIUpDateBoard);
        }
    }
    /// <summary>
    /// Hides the loading overlay, then either uses up the one-shot skip set by
    /// saveLettersInPreferences or rebuilds the screen from the returned board through
    /// OnAPIGetBoard.
    /// </summary>
    private void OnAPIUpDateBoard(JSONNode data)
    {
        if (ScreenManager.Instance.Loading.activeSelf)
        {
            ScreenManager.Instance.Loading.SetActive(false);
        }

        if (!isWantCallBackFromUpdateBoard)
        {
            isWantCallBackFromUpdateBoard = true;
            return;
        }

        if (data["data"] != null && data["data"].Count > 0)
        {
            OnAPIGetBoard(data["data"]);
        }
    }

    /// <summary>
    /// Finishes a submitted round: the game leaves the running list stored under RunningGameIds,
    /// the board is blocked, the turn score and stored unchecked letters are cleared, and the game
    /// counts as finished only when the server message equals the game-over title. The popup gets
    /// that flag and the returned score data; ads follow for users without a purchase.
    /// </summary>
    public void OnAPISubmitRound(JSONNode data)
    {
        if (GameDataManager.Instance.RunningGameIds.Contains(GameManager.Instance.gameId))
        {
            GameDataManager.Instance.RunningGameIds.Remove(GameManager.Instance.gameId);
        }

        PlayerPrefsManager.Instance.SetListPlayerPref(GameDataManager.Instance.RunningGameIds, "RunningGameIds");

        Instance.RoundBoardBlocker.SetActive(true);

        string message = data["message"].Value;


        lastWordScore = 0;

        DeleteAllUnCheckLetter();
        if (message.Equals(AllString.TITLEGAMEOVER))
        {
            GameManager.Instance.IsFinished = true;  
        }
        else
        {
            GameManager.Instance.IsFinished = false;
        }

         GameView.Instance.ZoomOutOnDisableGameScreen();
        NavigationDrawer.Instance.CurrentGameMenu.gameObject.SetActive(true);

         InterMediatePopup.Instance.showOnSubmitRound(GameManager.Instance.IsFinished,data["data"]["Score"]["data"]);

        if (AdsManager.Instance != null && GameDataManager.Instance.isPurchased==0)
        {
            AdsManager.Instance.ShowAds();
        }
    }
    #endregion

    #region Other Events OR Created
    /// <summary>
    /// Forgets the stored game id, blocks the board and opens the game list.
    /// </summary>
    public void CreateGame()
    {
        Debug.Log("create game");
        PlayerPrefs.DeleteKey("GameId");
        RoundBoardBlocker.SetActive(true);
        NavigationDrawer.Instance.ShowGameList();

    }
    #endregion

    #region Throw Letters To Tray 
    /// <summary>
    /// Takes back the latest scored turn of this round, only when a turn was scored and the total
    /// is above the round's starting score. Letters of order currentOrder - 1 without the
    /// PrevRoundLetter tint return to the first empty tray slot as plain plate tiles. If none
    /// match, the score drops to the round start; otherwise currentOrder steps back and the totals
    /// are restored, e.g. undoing order 1 sets prevScore to score0's total.
    /// </summary>
    public void reverse()
    {
        Debug.Log("curent order : " + currentOrder + "  prevScore : " + prevScore + "   prevRoundScore : " + prevRoundScore);
        if (currentOrder > 0 && prevScore > prevRoundScore)
        {

            bool isCurrentTurnChecked = false;
            for (int i = 0; i < alphabet.Count; i++)
            {
                Letter letter = alphabet[i];
                if (letter.State == Letter.letterState.Laterchecked && letter.Order == (currentOrder - 1)
                    && letter.gameObject.GetComponent<Image>().color!=GameDataManager.Instance.PrevRoundLetter)
                {
                    isCurrentTurnChecked = true;
                    foreach (LetterContainer container in tray)
                    {
                        if (!container.Occupied)
                        {
                            // A letter stays on the board when every tray slot is full.
                            letter.returnToTray(container);
                            letter.State = Letter.letterState.plate;
                            letter.Order = -1;
                            letter.gameObject.GetComponent<Image>().sprite = tileSprite;
                            letter.gameObject.GetComponent<Image>().color = Color.white;
                            break;
                        }
                            
                    }

                }


            }
            Debug.Log("curent order : " + currentOrder);
            if (!isCurrentTurnChecked)
            {
                prevScore = prevRoundScore;
                lastWordScore = 0;
            }
            else
            {
                currentOrder--;
                // With turns left, the totals stored for the new latest turn become current again.
                if (currentOrder != 0)
                {
                    if (scoresDictionary.ContainsKey("score" + (currentOrder - 1)))
                    {

                        prevScore = int.Parse(scoresDictionary["score" + (currentOrder - 1)]);
                    }

                    if (wordScoresDictionary.ContainsKey("score" + (currentOrder - 1)))
                    {
                        lastWordScore = int.Parse(wordScoresDictionary["score" + (currentOrder - 1)]);
                        //Here we will reset word score when all turns are lloked,and prev round score and prevscore are differnt there are any turns.
                        if ((prevScore - prevRoundScore) == 0)
                        {
                            lastWordScore = 0;
                        }
                        else if (prevRoundScore == 0 || prevScore == 0)//this will happen when we delete letter with zero score and previous socre is first turn score
                                                                       //if this condition not there then word score for previous lastword was displaying on animaiton
                        {
                            // In X+ games this case also falls back to the round's starting score.
                            if (gameType.Equals("X+") ||gameType.Equals("X+ mini"))
                            {
                                prevScore = prevRoundScore;
                                lastWordScore = 0;
                            }
                        }
                    }
                    else
                        lastWordScore = 0;

                    // Rechecks whether the now-latest turn still has letters from this round; if
                    // not, the totals fall back to the round start.
                    isCurrentTurnChecked = false;
                    //here we will check if there are any turns.if not present then prev round score display as it is.
                    for (int i = 0; i < alphabet.Count; i++)
                    {
                       
                        Letter letter = alphabet[i];
                        if (letter.State == Letter.letterState.Laterchecked && letter.Order == (currentOrder - 1)
                            && letter.gameObject.GetComponent<Image>().color != GameDataManager.Instance.PrevRoundLetter)
                        {
                            isCurrentTurnChecked = true;
                            break;
                        }
                    }
                    if (!isCurrentTurnChecked)
                    {
                        prevScore = prevRoundScore;
                        lastWordScore = 0;
                    }
                }
                else
                {
                    prevScore = prevRoundScore;
                    lastWordScore = 0;
                }
                // Saves with a reload, so OnAPIGetBoard redraws the board from the server's
                // answer.
                saveLettersInPreferences(false,true);
            }
        }
        SetScores();
    }
    #endregion

    #region Submit Round
    /// <summary>
    /// Refuses to submit while a letter is pending on the board, since it was never validated;
    /// otherwise asks for confirmation, with a different message for users without a purchase. The
    /// confirm callback leads through OnAddViewShow and OnSubmitRound to SubmitRound.
    /// </summary>
    public void OnSubmitRoundClick()
    {
        int check = 0;
        foreach (Letter m in alphabet)
        {
            if (m.State == Letter.letterState.board)
            {
                ScreenManager.Instance.ShowPopup(AllString.INDIVIDUALLETTERNOTALLOWED, AllString.POPUPTITLE);
                check = 1;
                break;
            }
        }
        if (check==0)
        {
            if(GameDataManager.Instance.isPurchased==0)
            {
                ScreenManager.Instance.ShowConfirm(AllString.POPUPTITLE, AllString.SUBMITROUNDINFONORMALUSER,AllString.BUTTONJaa,AllString.BUTTONNee,OnAddViewShow);
            }
            else
            {
                ScreenManager.Instance.ShowConfirm(AllString.POPUPTITLE, AllString.SUBMITROUNDINFO,AllString.BUTTONJaa,AllString.BUTTONNee,OnAddViewShow);
            }
        }
    }

    void OnAddViewShow()
    {
        OnSubmitRound();
    }

    public void OnSubmitRound()
    {
        SubmitRound();
    }
    /// <summary>
    /// Shows the running total, the latest turn's points and the gain since the round began,
    /// floored at 0; e.g. a total of 57 with a round start of 40 shows 17.
    /// </summary>
    public void SetScores()
    {
        GameScreen.Instance.Scoretxt.text = string.Empty + prevScore;
        GameScreen.Instance.WordScoretxt.text = string.Empty +lastWordScore;
        if (prevScore >= prevRoundScore)
        {
            GameScreen.Instance.NoDiceText.text = string.Empty + (prevScore - prevRoundScore);
        }
        else {
            GameScreen.Instance.NoDiceText.text = "0";
        }
       
        GameScreen.Instance.SetTurnText();
    }
    /// <summary>
    /// Number of occupied tray slots, returned as text.
    /// </summary>
    private string CountLatter()
    {
        int count=0;
        foreach (LetterContainer container in tray)
        {
            if(container.Occupied)
            count++;
        }
        return string.Empty+count;
    }

    /// <summary>
    /// Sends every Laterchecked letter in alphabet, earlier rounds included, with its cell index.
    /// Here a joker is written with '*' before the letter, as *E, unlike the E*_1 form of
    /// saveLettersInPreferences. Only X+ games send a tray, built from plate-state letters; other
    /// types send an empty tray string.
    /// </summary>
    void SubmitRound()
    {
        PlayerPrefsManager.Instance.SetDictionaryPlayerPref(scoresDictionary, "roundscores_" + gameID);
        PlayerPrefsManager.Instance.SetDictionaryPlayerPref(wordScoresDictionary, "wordscores_" + gameID);
        PlayerPrefsManager.Instance.SetIntPlayerPref("currentorder_" + gameID, currentOrder);

        string letters = string.Empty;
        string positions = string.Empty;
        foreach (Letter m in alphabet)
        {
            if (m.State == Letter.letterState.Laterchecked)
            {
                string star = m.TheJoker ? "*" : string.Empty;
                letters = letters + star+m.Value + ",";
                positions = positions + m.Container.Value + ",";

            }
        }

        if (letters.Length > 0)
        {
            letters = letters.Substring(0, letters.Length - 1);
        }

        if (positions.Length > 0)
        {
            positions = positions.Substring(0, positions.Length - 1);
        }
        string trayLetters = string.Empty;
        // For x+
        if (gameType.Equals("X+") ||gameType.Equals("X+ mini"))
        {
            string plateLetters = string.Empty;
            foreach (Letter m in alphabet)
            {
                if (m.State == Letter.letterState.plate)
                {
                    plateLetters = plateLetters + m.Value + ",";
                    
                }
            }

            if (plateLetters.Length > 0)
            {
                plateLetters = plateLetters.Substring(0, plateLetters.Length - 1);
            }
            trayLetters = plateLetters;
        }

        Debug.Log("pos : " + positions+ "letters : " + letters);

        // API For Submitting Round ...
        APIManager.Instance.SubmitRound(GameManager.Instance.gameId, GameManager.Instance.GameType,
            GameManager.Instance.boardId, GameManager.Instance.GameTurn.ToString(), string.Empty, prevScore.ToString(),
            GameManager.Instance.Latter.ToString(), string.Empty, string.Empty, string.Empty, trayLetters, letters, positions, true, OnAPISubmitRound);
        trayLetterList = null;
    }

    
    #endregion 

    #region shuffle and clear or delete letters from tray and  board
    /// <summary>
    /// Shuffles the tray list with a Fisher-Yates pass: slot i swaps with a random index from i to
    /// n - 1, e.g. n = 7, i = 2 and a draw of 0.5 give 2 + (int)2.5 = 4. RepackTray at the end
    /// rebuilds the list from the sibling order under TileParent, so the final order follows the
    /// scene.
    /// </summary>
    public void shuffle()
    {
        int n = tray.Count;
        System.Random rnd = new System.Random();
        for (var i = 0; i < n; i++)
        {
            int r = i + (int)(rnd.NextDouble() * (n - i));

            LetterContainer t = tray[r];
            tray[r] = tray[i];
            tray[i] = t;
        }

        foreach (LetterContainer container in tray)
        {
            if (container.Occupied)
            {
                container.Letter.shuffleOnTray();
            }
        }
        foreach (LetterContainer container in tray)
        {
            if (container.Occupied)
            {
                foreach (LetterContainer container1 in tray)
                {
                    // Handles slots whose children disagree with their state: a slot with more
                    // than one tile hands its first child over, and a slot marked empty but still
                    // holding a tile hands that tile over.
                    if (container1.Occupied && container1.transform.childCount > 1)
                    {
                        container1.transform.GetChild(0).GetComponent<Letter>().returnToTray(container);
                    }
                    else if (!container1.Occupied && container1.transform.childCount > 0)
                    {
                        container1.Letter.returnToTray(container);
                    }
                }
            }
        }
        RepackTray();
    }

    // move all letter particular plates left and right..if moving to right last plate remove and call the letter movement left overall
    public void trayMoveAllLetters(int indexOfContainer)
    {
        // Frees slot indexOfContainer by shifting letters one step toward the nearest empty slot.
        // down and up are the distances to the first empty slot on the left and on the right; the
        // right one wins only when strictly nearer, and 100 means none found. E.g. target 2 with
        // empties at 0 and 5 gives down 2 and up 3, so letters in 1 and 2 move to 0 and 1; an
        // empty target moves nothing.
        int index = 0;
        int up = 100;
        int down = 100;
        for (int i = indexOfContainer; i > -1; i--)
        {
            LetterContainer container = tray[i];
            if (null != container && !container.Occupied)
            {
                index = i;
                down = indexOfContainer - i;
                break;
            }
        }

        for (int i = indexOfContainer; i < tray.Count; i++)
        {
            LetterContainer container = tray[i];
            if (null != container && !container.Occupied)
            {
                up = i - indexOfContainer;
                if (up < down)
                {
                    index = i;
                    break;
                }
            }
        }

        if (index > indexOfContainer)
        {
            for (int i = index - 1; i >= indexOfContainer; i--)
            {
                if (i < 0) break;
                // Keeps i + 1 inside the tray when shifting right.
                if (i > -1 && i < GameManager.TOTAL_PLACES - 1)
                {
                    Letter a = tray[i].Letter;
                    a.returnToTray(tray[i + 1]);
                }
            }
        }
        else
        {
            for (int i = index + 1; i <= indexOfContainer; i++)
            {
                if (i > -1 && i < GameManager.TOTAL_PLACES)
                {
                    Debug.Log("i 1: " + i);
                    Letter a = tray[i].Letter;
                    a.returnToTray(tray[i - 1]);
                }
            }
        }
    }

    /// <summary>
    /// Sends every pending board-state letter back to the first free tray slot, clearing its order
    /// and restoring the tray look; confirmed letters stay. It then refreshes the score texts and
    /// clears the stored unchecked letters.
    /// </summary>
    public void deleteSingleLetter()
    {
        for (int i = 0; i < alphabet.Count; i++)
        {

            Letter letter = alphabet[i];

            if (letter.State == Letter.letterState.board)
            {
                foreach (LetterContainer container in tray)
                {
                    if (!container.Occupied)
                    {
                        letter.returnToTray(container);
                        letter.State = Letter.letterState.plate;
                        letter.Order = -1;
                        letter.gameObject.GetComponent<Image>().sprite = tileSprite;
                        letter.gameObject.GetComponent<Image>().color = Color.white;
                        break;
                    }

                }

            }
        }
        SetScores();
        DeleteAllUnCheckLetter();
    }

    // for clearing tray letter, tray letter move on board
    public void clearTray()
    {
        // Destroys the tiles under each tray slot recorded by placeBoard; entries never created
        // are skipped.
        for (int i = 0; i < TileParents.Length; i++)
        {
            if (TileParents[i] != null)
            {
                Clear(TileParents[i]);
            }
        }
    }
    /// <summary>
    /// Saves the current board with the loading overlay shown and no reload afterwards;
    /// OnAPIUpDateBoard hides the overlay and uses up the skip.
    /// </summary>
    public void StoreUnCheckedletters()
    {
        ScreenManager.Instance.Loading.SetActive(true);

        saveLettersInPreferences(false,false);
    }

    /// <summary>
    /// Empties the cached dictionary and deletes the unchecked_ key for this game, so the next load
    /// finds no stored unchecked letters.
    /// </summary>
    public void DeleteAllUnCheckLetter()
    {
        uncheckedLettersDictionary = PlayerPrefsManager.Instance.GetDictionaryPlayerPref("unchecked_" + gameID);
        if (uncheckedLettersDictionary != null)
        {
            uncheckedLettersDictionary.Clear();
        }
        PlayerPrefs.DeleteKey("unchecked_" + gameID);
    }
    #endregion
}
