/*
 * Runs a square word-game board: at start it loads letter scores, builds grid cells and rack
 * slots, logs in, then creates or loads a game whose letters, layout and committed tiles arrive in
 * OnAPIGetBoard. A tile dropped on a cell must pass isCharConnectTedOrCenter; CheckLater then
 * gathers the row and column words through that cell into CheckWordList, and CheckWord and
 * OnAPICheckWord send them to the server one at a time. When all pass, WordCurrectUpdateBoard
 * scores the move, appends the tiles to GameManager's BoardData, drops used letters from its
 * Latter JSON string and locks the tiles. A successful submit reloads the board.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using UnityEngine.EventSystems;
public class Board : MonoBehaviour {

    public RectTransform CanvasRectTransform;
    /// <summary>
    /// Grid width and height in cells, both set from GameManager.CONTAINERS in CreateGameobjects
    /// and used there to size the cells and the scroll content.
    /// </summary>
    private int w;
    private int h;
    public TextAsset board;



    /// <summary>
    /// Words found by the latest drop, each with the cells that spell it; CheckLater refills it,
    /// OnAPICheckWord walks it, and a scored, cleared or reloaded move empties it.
    /// </summary>
    private List<CheckWordModel> CheckWordList = new List<CheckWordModel>();

    /// <summary>
    /// Letter-to-score table loaded by ReadCharPoint from AllString.STRJSON; every tile score is
    /// looked up here.
    /// </summary>
    public List<LaterScoreValue> latersScore = new List<LaterScoreValue>();


    /// <summary>
    /// Cell backgrounds that CreateBoard assigns from the layout's dw, dl, tw and tl lists and to
    /// the centre cell.
    /// </summary>
    public Sprite dw;
    public Sprite dl;
    public Sprite tw;
    public Sprite tl;
    public Sprite st;
    /// <summary>
    /// Background every cell gets when the grid is first built.
    /// </summary>
    public Sprite __;
    public Sprite charSprite;
    public RectTransform scrollRect;
    public RectTransform screen;
    public GameObject CellPrefab;
    public Transform cellParent;
    public GameObject TilePrefab;
    public Transform TileParent;

    /// <summary>
    /// Rack slots, one per GameManager.TOTAL_PLACES; dealt letter k is parented to slot k, and
    /// setDiceCount counts the slots that hold a tile.
    /// </summary>
    private Transform[] TileParents = new Transform[GameManager.TOTAL_PLACES];

    public GameObject SimpleTile;

    /// <summary>
    /// Scratch lists rebuilt on every CheckLater: the occupied cells found walking away from the
    /// drop on each side, then the whole run in reading order.
    /// </summary>
    private List<Cell> positionRight;
    private List<Cell> positionLeft;

    private List<Cell> positionUp;
    private List<Cell> positionDown;
    private List<Cell> positionRow;

    private List<Cell> positionColumn;

    public JokerPopup jokerPopup;

    /// <summary>
    /// Index into CheckWordList of the word currently awaiting the server's answer.
    /// </summary>
    int CheckWordPosition = 0;

    /// <summary>
    /// First cell accepted in the current move; later drops must share its row or column. Cleared
    /// when a move is scored, cleared or the board is rebuilt.
    /// </summary>
    public Cell previousCell = null;



    /// <summary>
    /// ReadCharPoint runs first so tile scores can be looked up once letters arrive, and the grid
    /// exists before login so OnAPIGetBoard has cells to fill.
    /// </summary>
    void Start()
    {
        ReadCharPoint();
        CreateGameobjects();
        string Email = PlayerPrefs.GetString("Email", string.Empty);
        string Pass = PlayerPrefs.GetString("Password", string.Empty);
        // Empty stored credentials are replaced with fixed defaults, which are also saved so the
        // next start logs in with the same values.
        if (Email.Equals(string.Empty))
        {
            PlayerPrefs.SetString("Email", "user@example.com");
            Email = "user@example.com";
        }
        if (Pass.Equals(string.Empty))
        {
            PlayerPrefs.SetString("Password", "123");
            Pass = "123";
        }
        Debug.Log("Email" + Email);
        APIManager.Instance.Login(Email, Pass, ScreenManager.Instance.OneSignalUserId, OnAPILogin);

    }
    /// <summary>
    /// Stores the login token before any game call. A missing stored game id reads as "0", which
    /// starts a new game; otherwise the saved game is fetched. Both paths end in OnAPIGetBoard.
    /// </summary>
    void OnAPILogin(JSONNode data)
    {
        GameDataManager.Instance.SaveLoginData(data);
        APIManager.Instance.token = data["LoginToken"].Value;
        GameManager.Instance.gameId = PlayerPrefs.GetString("GameId", "0");
        Debug.Log("Game Id : " + GameManager.Instance.gameId);
        if (GameManager.Instance.gameId.Equals("0"))
        {
            APIManager.Instance.CreateGame("1", "1", GameManager.BoardType.standard.ToString(), string.Empty, OnAPICreateGame);
        }
        else
        {
            APIManager.Instance.GetBoard(GameManager.Instance.gameId, OnAPIGetBoard);
        }
    }

    /// <summary>
    /// Builds the grid in row-major order, so a cell's child index equals Index - 1, which the rest
    /// of the class relies on when it addresses cells with GetChild. Calling it again first clears
    /// cellParent.
    /// </summary>
    void CreateGameobjects()
    {
        Utilitties.Clear(cellParent);
        h = GameManager.CONTAINERS;
        int index = 0;
        for (int i = 1; i <= h; i++)
        {
            w = GameManager.CONTAINERS;
            for (int j = 1; j <= w; j++)
            {

                index++;
                GameObject go = Instantiate(CellPrefab);
                go.transform.SetParent(cellParent, false);
                Cell goCell = go.GetComponent<Cell>();
                // x is the 1-based column and y the 1-based row; for example the third cell of the
                // second row of a 15-wide grid gets x 3, y 2 and Index 18.
                goCell.x = j;
                goCell.y = i;
                goCell.Index = index;
                goCell.image.sprite = __;
            }
        }
        for (int i = 0; i < TileParents.Length; i++)
        {
            GameObject slot = Instantiate(SimpleTile);
            TileParents[i] = slot.transform;
            slot.transform.SetParent(TileParent, false);
        }


        GridLayoutGroup glg = GetComponent<GridLayoutGroup>();
        // Cells are square and sized so one row spans the canvas width; the scroll content is
        // sized to hold all h rows at that size.
        float cellSide = CanvasRectTransform.rect.width / w;
        glg.cellSize = new Vector2(cellSide, cellSide);
        glg.constraintCount = w;
        scrollRect.sizeDelta = new Vector2(glg.cellSize.x * w, glg.cellSize.y * h);
    }

    /// <summary>
    /// Builds the horizontal and vertical words through the dropped cell and starts checking them.
    /// It reads each cell's tile, so the caller must have set cell.tile and parented the tile
    /// first, as Cell.OnDrop and OnPopupSelect do. SiblingIndex is the cell's child index, one less
    /// than cell.Index.
    /// </summary>
    public void CheckLater(Cell cell, int SiblingIndex)
    {
        // Each drop starts a fresh check: earlier words and progress are discarded.
        CheckWordPosition = 0;
        CheckWordList.Clear();
        string Word = string.Empty;
        string column = string.Empty;
        int i = 0;
        int cellCount = GameManager.CONTAINERS * GameManager.CONTAINERS;



        positionRight = new List<Cell>();
        positionLeft = new List<Cell>();

        positionUp = new List<Cell>();
        positionDown = new List<Cell>();

        // Because Index is 1-based, Index - x is the child index of the row's leftmost cell: x 3
        // in row 2 of a 15-wide grid gives Index 18 and limitStart 15, the first child of that
        // row.
        int limitStart = cell.Index - cell.x;                                //left cell   position
        int limitEnd = limitStart + 14;  // right Cell Position

        positionRow = new List<Cell>();



  
        i = SiblingIndex;

        // Walks left one child at a time and stops at the first empty cell or once the row's first
        // cell has been read; a drop on the first cell reads nothing to its left.
        while (limitStart != i)
        {
            i--;
            GameObject goLeft = this.transform.GetChild(i).gameObject;

            if (goLeft.transform.childCount != 0)
            {
                positionLeft.Add(goLeft.transform.GetComponent<Cell>());
            }
            else
            {
                break;
            }
        }
        i = SiblingIndex;
        while (limitEnd != i)
        {
            i++;
            GameObject goRight = this.transform.GetChild(i).gameObject;
            if (goRight.transform.childCount != 0)
            {
                positionRight.Add(goRight.transform.GetComponent<Cell>());
            }
            else
            {
                break;
            }
        }

        // Left cells were collected nearest-first, so they are added in reverse to keep reading
        // order.
        if (positionLeft != null && positionLeft.Count > 0)
        {
            for (int k1 = positionLeft.Count - 1; k1 >= 0; k1--)
            {
                positionRow.Add(positionLeft[k1]);
            }
        }

        positionRow.Add(this.transform.GetChild(SiblingIndex).GetComponent<Cell>());

        if (positionRight != null && positionRight.Count > 0)
        {
            for (int p = 0; p < positionRight.Count; p++)
            {
                positionRow.Add(positionRight[p]);
            }
        }

        // A lone letter is not a word, so only runs of two or more letters are queued.
        if (positionRow != null && positionRow.Count > 0)
        {
            for (int m = 0; m < positionRow.Count; m++)
            {
                Word = Word + positionRow[m].tile.alphabet;
            }
            if (Word != null && Word.Length > 1)
            {

                bool isNewWord = true;

                // An existing entry whose word contains the new one is overwritten with the new
                // word and its cells instead of adding another entry; otherwise the word is
                // appended.
                if (CheckWordList != null && CheckWordList.Count > 0)
                {
                    for (int i1 = 0; i1 < CheckWordList.Count; i1++)
                    {
                        if (CheckWordList[i1].word.Contains(Word))
                        {
                            CheckWordList[i1].word = Word;
                            CheckWordList[i1].WordList = positionRow;
                            isNewWord = false;
                        }
                    }
                    if (isNewWord)
                    {
                        CheckWordList.Add(new CheckWordModel(Word, false, positionRow));
                    }
                }
                else
                {
                    CheckWordList.Add(new CheckWordModel(Word, false, positionRow));
                }


            }

        }


        Debug.Log("positionRow : " + positionRow.Count + " rowWord : " + Word);





        // Column bounds are child indices of the column's top and bottom cells: with a 15-wide
        // grid and x 3, startLimitColumn is 2 and endlimitColumn is 225 - 12 - 1 = 212, the third
        // cell of the last row.
        int startLimitColumn = cell.x - 1;

        int endlimitColumn = cellCount - (GameManager.CONTAINERS - cell.x) - 1; 

        positionColumn = new List<Cell>();
        i = SiblingIndex;
        // Same walk as for the row, but each step moves a whole row, stopping at the first empty
        // cell or the edge.
        while (startLimitColumn != i)
        {
            // A stride of CONTAINERS child indices moves up or down one row.
            i = i - GameManager.CONTAINERS;
            GameObject goUp = this.transform.GetChild(i).gameObject;

            if (goUp.transform.childCount != 0)
            {

                positionUp.Add(goUp.transform.GetComponent<Cell>());
            }
            else
            {
                break;
            }
        }
        i = SiblingIndex;
        while (endlimitColumn != i)
        {
            i = i + GameManager.CONTAINERS;
            GameObject goDown = this.transform.GetChild(i).gameObject;

            if (goDown.transform.childCount != 0)
            {
                positionDown.Add(goDown.transform.GetComponent<Cell>());
            }
            else
            {
                break;
            }
        }

        if (positionUp != null && positionUp.Count > 0)
        {
            for (int k1 = positionUp.Count - 1; k1 >= 0; k1--)
            {
                positionColumn.Add(positionUp[k1]);
            }
        }

        positionColumn.Add(this.transform.GetChild(SiblingIndex).GetComponent<Cell>());

        if (positionDown != null && positionDown.Count > 0)
        {
            for (int p = 0; p < positionDown.Count; p++)
            {
                positionColumn.Add(positionDown[p]);
            }
        }
        // The column word goes through the same two-letter minimum and overwrite rule as the row
        // word, so it is compared against the row entry queued just before.
        if (positionColumn != null && positionColumn.Count > 0)
        {

            for (int m = 0; m < positionColumn.Count; m++)
            {
                column = column + positionColumn[m].tile.alphabet;
            }

            bool isNewWord = true;


            if (column != null && column.Length > 1)
            {
                if (CheckWordList != null && CheckWordList.Count > 0)
                {
                    for (int i1 = 0; i1 < CheckWordList.Count; i1++)
                    {

                        if (CheckWordList[i1].word.Contains(column))
                        {
                            CheckWordList[i1].word = column;
                            CheckWordList[i1].WordList = positionColumn;
                            isNewWord = false;
                        }
                    }
                    if (isNewWord)
                    {
                        CheckWordList.Add(new CheckWordModel(column, false, positionColumn));
                    }
                }
                else
                {
                    CheckWordList.Add(new CheckWordModel(column, false, positionColumn));
                }
            }

        }

        if (CheckWordList != null && CheckWordList.Count > 0)
        {
            for (int o = 0; o < CheckWordList.Count; o++)
            {
                Debug.Log("CheckWordList " + o + "Word is " + CheckWordList[o].word + "\n");
            }
        }

        // Checking starts at word 0; OnAPICheckWord asks for each next word only after the
        // previous one passed.
        if (CheckWordList != null && CheckWordList.Count > 0)
        {
            CheckWord(CheckWordPosition);
        }

        Debug.Log("positionColumn : " + positionColumn.Count + " columnWord : " + column);







    }


    /// <summary>
    /// Opens the joker letter picker for the cell at child index position; choices from an earlier
    /// opening are removed first so each letter appears once.
    /// </summary>
    public void showJokerPopup(int position)
    {
        // JokerPopup.Show writes the choice into a Letter, which a Tile is not, so the choices are
        // laid out here from the popup's letters and each one goes on in OnPopupSelect.
        Utilitties.Clear(jokerPopup.Parent);
        foreach (string Char in jokerPopup.Alphabets)
        {
            Aphabet choice = Instantiate(jokerPopup.AlphabestObject, jokerPopup.Parent, false).GetComponent<Aphabet>();
            choice.alphabet = choice.alphabetText.text = Char;
            // Each choice's listener captures its own letter and the same position; picking one
            // hides the popup before the letter is applied.
            choice.OnSelect.onClick.AddListener(() => { jokerPopup.gameObject.SetActive(false); OnPopupSelect(Char, position); });
        }
        jokerPopup.gameObject.SetActive(true);
    }

    /// <summary>
    /// position is the cell's child index; it is also stored on the tile, which
    /// WordCurrectUpdateBoard writes into BoardData.
    /// </summary>
    void OnPopupSelect(string SelectedChar, int position)
    {
        Cell goCell = this.transform.GetChild(position).GetComponent<Cell>();
        // The chosen letter replaces the joker's letter and score before the words are rebuilt.
        // OnButtonClear restores JOKERCHAR and its score if the tile is taken back.
        goCell.tile.alphabet = SelectedChar;
        goCell.tile.t.text = SelectedChar;
        goCell.tile.CharacterScore = GetTheSingleCharPoint(SelectedChar);
        goCell.tile.ScoreText.text = goCell.tile.CharacterScore.ToString();
        goCell.tile.position = position;
        CheckLater(goCell, position);

    }

    void OnPopupCancel()
    {
        Debug.Log("OnPopupCancel Joker Select");
    }




    /// <summary>
    /// Decides whether a drop on the cell at child index position is allowed. The first tile of a
    /// move must go on the centre cell or next to an occupied cell, and it becomes previousCell;
    /// every later tile only needs to share previousCell's row or column. The dropped cell is still
    /// empty when this runs, so only neighbours are counted.
    /// </summary>
    public bool isCharConnectTedOrCenter(Cell cell, int position)
    {
        // The anchor cell can only be dropped on once it is empty again, so the move restarts and
        // the drop is judged as a first tile.
        if (previousCell != null && cell.Index == previousCell.Index)
        {
            previousCell = null;
        }

        bool isCurrectPosition = false;
        if (previousCell == null)
        {
            if (position == GameManager.BOARDCENTER)
            {
                isCurrectPosition = true;
            }
            else
            {
                // Neighbours are found by sibling offsets: ±1 for left and right, ±15 for up and
                // down. A cell on the board's edge has no neighbour on that side, so ±1 never
                // reaches the adjacent row and ±15 never leaves the board.
                if (cell.x < GameManager.CONTAINERS && this.transform.GetChild(position + 1).transform.childCount > 0)  // Right
                {
                    isCurrectPosition = true;
                }
                else if (cell.y < GameManager.CONTAINERS && this.transform.GetChild(position + GameManager.CONTAINERS).transform.childCount > 0) // Down
                {
                    isCurrectPosition = true;
                }
                else if (cell.y > 1 && this.transform.GetChild(position - GameManager.CONTAINERS).transform.childCount > 0) // Up
                {
                    isCurrectPosition = true;
                }
                else if (cell.x > 1 && this.transform.GetChild(position - 1).transform.childCount > 0)  // Left
                {
                    isCurrectPosition = true;
                }
            }
            if (isCurrectPosition)
            {
                previousCell = cell;
            }
            Debug.Log("previousCell is Null and isCurrectPosition is : " + isCurrectPosition);
        }
        else if (previousCell.x == cell.x || previousCell.y == cell.y)
        {
            isCurrectPosition = true;
        }
        return isCurrectPosition;
    }


    /// <summary>
    /// Sends the word at wordIndex for validation against the current board and game type; the
    /// reply goes to OnAPICheckWord.
    /// </summary>
    void CheckWord(int wordIndex)
    {
        if (CheckWordList != null && CheckWordList.Count >= wordIndex)
        {
            string word = CheckWordList[wordIndex].word;
            if (word != null && word.Length > 0)
            {
                APIManager.Instance.CheckWord(word, true, GameManager.Instance.boardId, GameManager.Instance.GameType, OnAPICheckWord);
            }
        }
    }

    /// <summary>
    /// Continues or ends the check chain begun in CheckLater. CheckWordPosition and CheckWordList
    /// are shared with it, so a new drop during a pending check resets both.
    /// </summary>
    void OnAPICheckWord(JSONNode data)
    {

        if (CheckWordList == null)
        {
            return;
        }


        string Status = data["status"].Value;
        if (Status == "success")
        {
            if (CheckWordList != null && CheckWordList.Count > 0)
            {
                // For example, with a row and a column word queued, the first success moves to
                // index 1 and checks the column; the second reaches 2, equal to Count, and
                // commits.
                CheckWordPosition = CheckWordPosition + 1;
                Debug.Log("CheckWordPosition : " + CheckWordPosition + " CheckWordList.Count : " + CheckWordList.Count);
                if (CheckWordPosition < CheckWordList.Count)
                {
                    CheckWord(CheckWordPosition);
                }
                else
                {
                    // All words passed: their tiles take the accepted colour before scoring, and
                    // the list is emptied only afterwards because scoring reads it.
                    for (int i = 0; i < CheckWordList.Count; i++)
                    {
                        for (int j = 0; j < CheckWordList[i].WordList.Count; j++)
                        {
                            CheckWordList[i].WordList[j].tile.TileChangeColor();
                        }
                    }

                    WordCurrectUpdateBoard();
                    CheckWordList.Clear();
                }
            }
        }
        else
        {
            // A rejected word returns this move's tiles in every queued word to their original
            // colour, while committed tiles keep theirs; the tiles stay on the board.
            for (int i = 0; i < CheckWordList.Count; i++)
            {
                for (int j = 0; j < CheckWordList[i].WordList.Count; j++)
                {
                    var Tile = CheckWordList[i].WordList[j].tile;
                    if (!Tile.isWordChar)
                    {
                        Tile.TileOriginalColor();
                    }
                }
            }
        }
    }


    /// <summary>
    /// Letter multipliers (tl, dl) apply per tile laid in this move; word multipliers are applied
    /// to the sum afterwards. A tile committed in an earlier move counts without its cell's
    /// multiplier. For example, letters worth 1, 3 and 2 with tl on the 3 and one dw give (1 + 9 +
    /// 2) * 2 = 24.
    /// </summary>
    void WordCurrectUpdateBoard()
    {

        AudioManager.Instance.PlayCurrectWordSound();

        // Scoring ends the move, so the next drop needs a new anchor.
        previousCell = null;
        int TotalWordScore = 0;
        int doubleWordCount = 0;
        int tripleWordCount = 0;
        JSONNode letters = JSON.Parse(GameManager.Instance.Latter);
        List<Tile> placed = new List<Tile>();
        for (int k = 0; k < CheckWordList.Count; k++)
        {
            for (int j = 0; j < CheckWordList[k].WordList.Count; j++)
            {
                Tile Tile = CheckWordList[k].WordList[j].tile;
                // A committed tile scores at face value. A tile laid this move keeps its cell's
                // type in every word it is part of: after its first word it is marked isWordChar,
                // but it is in placed, so a crossing word still applies its multiplier.
                string cellType = Tile.isWordChar && !placed.Contains(Tile) ? string.Empty : CheckWordList[k].WordList[j].type;
                if (cellType.Equals("tl"))
                {
                    TotalWordScore = TotalWordScore + (Tile.CharacterScore * 3);
                    Tile.ScoreText.text = (Tile.CharacterScore * 3).ToString();
                }
                else if (cellType.Equals("dl"))
                {
                    TotalWordScore = TotalWordScore + (Tile.CharacterScore * 2);
                    Tile.ScoreText.text = (Tile.CharacterScore * 2).ToString();
                }
                else
                {
                    // Word multipliers are counted per cell here and applied after all words are
                    // summed; the centre's st type matches none of the four and scores at face
                    // value.
                    if (cellType.Equals("dw"))
                    {
                        doubleWordCount = doubleWordCount + 1;
                    }
                    if (cellType.Equals("tw"))
                    {
                        tripleWordCount = tripleWordCount + 1;
                    }
                    TotalWordScore = TotalWordScore + Tile.CharacterScore;
                }

                // Only tiles laid this move are recorded and taken off the dealt letters, and only
                // once each, since a tile met again in a crossing word is already isWordChar.
                if (!Tile.isWordChar)
                {
                    placed.Add(Tile);
                    // The tile is written as a new entry at index Count, after the board's
                    // existing entries.
                    if (GameManager.Instance.BoardData["BoardData"] != null && GameManager.Instance.BoardData["BoardData"].Count > 0)
                    {
                        int index = GameManager.Instance.BoardData["BoardData"].Count;
                        GameManager.Instance.BoardData["BoardData"][index]["Char"] = Tile.alphabet;
                        GameManager.Instance.BoardData["BoardData"][index]["position"].AsInt = Tile.position;
                    }
                    else
                    {
                        // With no entries yet, BoardData is replaced by a fresh object and the
                        // tile becomes entry 0.
                        GameManager.Instance.BoardData = new JSONClass();
                        GameManager.Instance.BoardData["BoardData"][0]["Char"] = Tile.alphabet;
                        GameManager.Instance.BoardData["BoardData"][0]["position"].AsInt = Tile.position;
                    }

                    // Indexes go stale once a letter has left the list, so the first entry with
                    // this tile's letter (a joker's "*") leaves it.
                    for (int n = 0; letters != null && n < letters.Count; n++)
                    {
                        if (letters[n].Value.Equals(Tile.isJoker ? GameManager.JOKERCHAR : Tile.alphabet))
                        {
                            letters.Remove(n);
                            GameManager.Instance.Latter = letters.ToString();
                            break;
                        }
                    }

                }

                // Like a loaded tile, a committed tile is locked, so it cannot be dragged off and
                // scored again.
                Tile.isWordChar = true;
                Tile.enabled = false;
            }
        }

        // Multipliers compound: one tw and one dw turn a sum of 10 into 10 * 3 * 2 = 60.
        for (int k = 0; k < tripleWordCount; k++)
        {
            TotalWordScore = TotalWordScore * 3;
        }
        for (int k = 0; k < doubleWordCount; k++)
        {
            TotalWordScore = TotalWordScore * 2;
        }

        // The move's score is added to the game total and shown at once.
        GameManager.Instance.GameScore = GameManager.Instance.GameScore + TotalWordScore;
        GameScreen.Instance.SetScoreText();
    }

    /// <summary>
    /// Takes back every tile laid this move, leaving committed tiles, and ends the move. Each cell
    /// holds at most one tile, since Cell.OnDrop refuses occupied cells, so child 0 is the tile.
    /// </summary>
    public void OnButtonClear()
    {
        previousCell = null;
        if (CheckWordList != null)
        {
            CheckWordList.Clear();
        }
        for (int i = 0; i < this.transform.childCount; i++)
        {
            GameObject goCell = this.transform.GetChild(i).gameObject;

            if (goCell.transform.childCount != 0)
            {
                GameObject go = goCell.transform.GetChild(0).gameObject;
                Tile Tile = go.GetComponent<Tile>();

                if (!Tile.isWordChar)
                {
                    go.transform.SetParent(Tile.originalParent, false);
                    go.transform.SetSiblingIndex(Tile.siblingIndex);
                    // A joker goes back to showing JOKERCHAR and its score, undoing the letter
                    // chosen in OnPopupSelect.
                    if (Tile.isJoker)
                    {
                        Tile.alphabet = GameManager.JOKERCHAR;
                        Tile.t.text = GameManager.JOKERCHAR;
                        Tile.CharacterScore = GetTheSingleCharPoint(GameManager.JOKERCHAR);
                        Tile.ScoreText.text = Tile.CharacterScore.ToString();
                    }

                }
            }

        }
        // The rack count is refreshed after tiles return.
        setDiceCount();
    }

    /// <summary>
    /// Sends the round: the BoardData array as a JSON string, or empty when there is none, with the
    /// turn, total score and remaining letters; the reply goes to OnAPISubmitRound.
    /// </summary>
    public void OnButtonSubmit()
    {
        string Data = string.Empty;
        if (GameManager.Instance.BoardData["BoardData"] != null)
        {
            Data = GameManager.Instance.BoardData["BoardData"].ToString();
        }
        APIManager.Instance.SubmitRound(GameManager.Instance.gameId, GameManager.Instance.GameType, GameManager.Instance.boardId, GameManager.Instance.GameTurn.ToString(), Data, GameManager.Instance.GameScore.ToString(), GameManager.Instance.Latter, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, true, OnAPISubmitRound);
    }


    public void OnButtonShuffle()
    {
        // Returning placed tiles first keeps the rack consistent before the slots are rebuilt from
        // the dealt letters, which are put in a random order (each swaps with one at or before it).
        OnButtonClear();
        JSONNode letters = JSON.Parse(GameManager.Instance.Latter);
        // When Latter does not parse, k starts at 0 and nothing is swapped.
        for (int k = letters != null ? letters.Count - 1 : 0; k > 0; k--)
        {
            int r = UnityEngine.Random.Range(0, k + 1);
            JSONNode Char = letters[r];
            letters[r] = letters[k];
            letters[k] = Char;
            GameManager.Instance.Latter = letters.ToString();
        }
        CreateTileObject();
    }


    /// <summary>
    /// A game-over message offers a new game through a popup; otherwise a success reloads the
    /// board, which rebuilds the rack and cells from the server.
    /// </summary>
    public void OnAPISubmitRound(JSONNode data)
    {
        string Status = data["status"].Value;
        string Message = data["message"].Value;
        if (Message.Equals(AllString.TITLEGAMEOVER))
        {
            ScreenManager.Instance.ShowPopup(Message + "\n Click Ok to create new Game.", AllString.BUTTONOK, OnGenricPopupClose);
            return;
        }
        if (Status == "success")
        {
            APIManager.Instance.GetBoard(GameManager.Instance.gameId, OnAPIGetBoard);
        }

    }
    public void CreateGame()
    {
        Debug.Log("create game");
        ScreenManager.Instance.Switch(ScreenType.CreateGame);
    }

    /// <summary>
    /// Closing the game-over popup starts a new standard game, whose id replaces the saved one in
    /// OnAPICreateGame.
    /// </summary>
    void OnGenricPopupClose()
    {
        APIManager.Instance.CreateGame("1", "1", GameManager.BoardType.standard.ToString(), string.Empty, OnAPICreateGame);
    }


    /// <summary>
    /// Saving the new id makes the next start load this game instead of creating one.
    /// </summary>
    void OnAPICreateGame(JSONNode data)
    {
        GameManager.Instance.gameId = data["gameId"].Value;
        PlayerPrefs.SetString("GameId", GameManager.Instance.gameId);
        APIManager.Instance.GetBoard(GameManager.Instance.gameId, OnAPIGetBoard);
    }

    /// <summary>
    /// Replaces local game state with the server's: the first element holds the dealt letters as a
    /// JSON string, the cell layout, the committed tiles, score, board id, turn and game type. The
    /// text fields are refreshed after score and turn are set.
    /// </summary>
    void OnAPIGetBoard(JSONNode data)
    {

        GameManager.Instance.Latter = null;
        GameManager.Instance.BoardLayout = null;
        GameManager.Instance.BoardData = null;


        string Letter = data[0]["LetterJson"].Value;   // Reading the JSON String
        string boardLayout = data[0]["BoardLayout"].Value;
        string boardData = data[0]["BoardJson"].Value;
        GameManager.Instance.GameScore = data[0]["Score"].AsInt;
        GameManager.Instance.boardId = data[0]["BoardId"].Value;
        GameManager.Instance.GameTurn = data[0]["Turn"].AsInt;
        GameManager.Instance.GameType = data[0]["GameTypeId"].Value;

        GameManager.Instance.Latter = Letter;
        GameManager.Instance.BoardLayout = JSON.Parse(boardLayout);
        JSONNode boardInfo = JSON.Parse(boardData);
        if (GameManager.Instance.BoardData == null)
        {
            GameManager.Instance.BoardData = new JSONClass();
        }
        Debug.Log("Board data set");
        GameScreen.Instance.SetTurnText();
        GameScreen.Instance.SetScoreText();

        // The committed tiles are kept under the key BoardData, which scoring, submitting and
        // CreateBoard all read.
        GameManager.Instance.BoardData.Add("BoardData", boardInfo);
        // The rack is rebuilt before the cells; CreateBoard then places the committed tiles and
        // multiplier cells and resets the move.
        CreateTileObject();

        CreateBoard();
    }

    /// <summary>
    /// Only empties GameManager's word list and logs the response.
    /// </summary>
    void OnAPIUpDateBoard(JSONNode data)
    {


        GameManager.Instance.CurrectWordList.Clear();

        Debug.Log("Data On Update API " + data.ToString());
    }


    /// <summary>
    /// Rebuilds the rack from the Latter JSON string and refreshes the rack count; when the parsed
    /// letters are null or empty the slots are left as they are.
    /// </summary>
    public void CreateTileObject()
    {
        JSONNode letters = JSON.Parse(GameManager.Instance.Latter);
        if (letters != null && letters.Count > 0)
        {
            // Every slot is emptied, as committed letters have left the list and the slots past
            // its end would keep their old tiles. Each dealt letter k goes into slot k; Tile.index
            // records k.
            foreach (Transform slot in TileParents)
            {
                Utilitties.Clear(slot);
            }
            for (int k = 0; k < letters.Count; k++)
            {
                GameObject newTile = Instantiate(TilePrefab);
                Tile Tile = newTile.GetComponent<Tile>();
                Tile.alphabet = letters[k];
                Tile.t.text = letters[k];
                Tile.CharacterScore = GetTheSingleCharPoint(letters[k]);
                Tile.ScoreText.text = Tile.CharacterScore.ToString();
                // A tile is a joker by its letter; Cell.OnDrop then opens the letter picker for
                // it.
                if (Tile.alphabet.Equals(GameManager.JOKERCHAR))
                {
                    Tile.isJoker = true;
                }
                Tile.index = k;
                newTile.transform.SetParent(TileParents[k], false);
            }
        }
        setDiceCount();
    }

    /// <summary>
    /// Fills latersScore from the score table's char and latterScore fields, clearing it first so a
    /// second call does not duplicate entries.
    /// </summary>
    void ReadCharPoint()
    {
        latersScore.Clear();
        JSONNode scoreTable = JSON.Parse(AllString.STRJSON);

        for (int i = 0; i < scoreTable["score"].Count; i++)
        {
            latersScore.Add(new LaterScoreValue(scoreTable["score"][i]["char"].Value, scoreTable["score"][i]["latterScore"].AsInt));
        }
    }

    /// <summary>
    /// Linear lookup of a letter's score; the first matching entry wins, and an unknown letter or
    /// an empty table scores 0.
    /// </summary>
    int GetTheSingleCharPoint(string Char)
    {
        if (latersScore != null && latersScore.Count > 0)
        {
            for (int p = 0; p < latersScore.Count; p++)
            {
                if (latersScore[p].later.Equals(Char))
                {
                    return latersScore[p].score;
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Rebuilds the cells from GameManager: committed tiles from BoardData, then multiplier types
    /// and sprites from BoardLayout, then resets the move.
    /// </summary>
    public void CreateBoard()
    {
        for (int i = 0; i < this.transform.childCount; i++)
        {
            GameObject goCell = this.transform.GetChild(i).gameObject;

            // Existing tiles are taken off their cells and destroyed before rebuilding. Destroy
            // takes effect at the end of the frame, so a tile left on its cell would keep the cell
            // from getting its committed letter below.
            if (goCell.transform.childCount != 0)
            {
                Transform oldTile = goCell.transform.GetChild(0);
                oldTile.SetParent(null);
                Destroy(oldTile.gameObject);
            }
        }
        if (GameManager.Instance.BoardData["BoardData"] != null && GameManager.Instance.BoardData["BoardData"].Count > 0)
        {
            // Entries name a child index and a letter. A cell already holding a tile is skipped,
            // so if two entries share a position the first one wins.
            for (int p = 0; p < GameManager.Instance.BoardData["BoardData"].Count; p++)
            {
                Transform cellTransform = this.transform.GetChild(GameManager.Instance.BoardData["BoardData"][p]["position"].AsInt);
                if (cellTransform.childCount == 0)
                {
                    GameObject newTile = Instantiate(TilePrefab);

                    Tile Tile = newTile.GetComponent<Tile>();
                    Cell goCell = cellTransform.GetComponent<Cell>();
                    goCell.tile = Tile;
                    Tile.cell = goCell;
                    Tile.alphabet = GameManager.Instance.BoardData["BoardData"][p]["Char"].Value;
                    Tile.t.text = Tile.alphabet;
                    Tile.CharacterScore = GetTheSingleCharPoint(Tile.alphabet);
                    Tile.ScoreText.text = Tile.CharacterScore.ToString();
                    // Loaded tiles are shown as accepted and locked so they cannot be dragged;
                    // isWordChar also makes scoring treat them as committed.
                    Tile.TileChangeColor();
                    Tile.isWordChar = true;
                    Tile.enabled = false;
                    newTile.transform.SetParent(cellTransform, false);
                }
            }
        }

        JSONNode BoardLayout = GameManager.Instance.BoardLayout;

        // Each layout list holds child indices as strings, and the cell types set here are what
        // WordCurrectUpdateBoard reads.
        if (BoardLayout != null && BoardLayout.Count > 0)
        {
            for (int i = 0; i < BoardLayout["dw"].Count; i++)
            {
                GameObject go = this.transform.GetChild(int.Parse(BoardLayout["dw"][i])).gameObject;
                go.GetComponent<Image>().sprite = dw;
                Cell Cell = go.GetComponent<Cell>();
                Cell.type = "dw";
            }
            for (int i = 0; i < BoardLayout["tw"].Count; i++)
            {
                GameObject go = this.transform.GetChild(int.Parse(BoardLayout["tw"][i])).gameObject;
                go.GetComponent<Image>().sprite = tw;
                Cell Cell = go.GetComponent<Cell>();
                Cell.type = "tw";
            }
            for (int i = 0; i < BoardLayout["tl"].Count; i++)
            {
                GameObject go = this.transform.GetChild(int.Parse(BoardLayout["tl"][i])).gameObject;
                go.GetComponent<Image>().sprite = tl;
                Cell Cell = go.GetComponent<Cell>();
                Cell.type = "tl";
                // A tile already on a triple-letter cell shows its score tripled; double-letter
                // cells below show theirs doubled.
                if (Cell.tile != null)
                {
                    Cell.tile.ScoreText.text = (Cell.tile.CharacterScore * 3).ToString();
                }
            }
            for (int i = 0; i < BoardLayout["dl"].Count; i++)
            {
                GameObject go = this.transform.GetChild(int.Parse(BoardLayout["dl"][i])).gameObject;
                go.GetComponent<Image>().sprite = dl;
                Cell Cell = go.GetComponent<Cell>();
                Cell.type = "dl";
                if (Cell.tile != null)
                {
                    Cell.tile.ScoreText.text = (Cell.tile.CharacterScore * 2).ToString();
                }
            }
            // The centre cell, which isCharConnectTedOrCenter accepts for a move's first tile,
            // gets the start sprite and type.
            GameObject goCenter = this.transform.GetChild(GameManager.BOARDCENTER).gameObject;
            goCenter.GetComponent<Image>().sprite = st;
            Cell CenterCell = goCenter.GetComponent<Cell>();
            CenterCell.type = "st";
        }

        ResetGame();
    }
    /// <summary>
    /// Clears the move: no anchor, no queued words, and checking back at the first word.
    /// </summary>
    void ResetGame()
    {
        previousCell = null;
        CheckWordPosition = 0;
        if (CheckWordList != null)
        {
            CheckWordList.Clear();
        }
    }

    /// <summary>
    /// Counts rack slots holding a tile and passes the count to GameScreen; called whenever the
    /// rack changes.
    /// </summary>
    public void setDiceCount()
    {
        int filledSlots = 0;
        for (int k = 0; k < TileParents.Length; k++)
        {
            if (TileParents[k].childCount > 0)
            {
                filledSlots = filledSlots + 1;
            }
        }

        GameScreen.Instance.SetDiceCount(filledSlots);
    }


}
