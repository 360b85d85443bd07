/*
 * Runs the word-placement tutorial board. OnEnable feeds a JSON board description to
 * OnAPIGetBoard, which fills the tile map, builds the cell grid and the tray with placeBoard, and
 * puts letters on the tray with placeLetters. Check runs validateRound, which requires the new
 * board letters to form one gap-free line touching other letters, splits the board into horizontal
 * and vertical words, requires every word to link to the center cell, and passes each word to
 * checkWord. checkWord accepts only the scripted tutorial words in the order kept by
 * wordOrderCount, scores them through calculateTotalScore and locks the placed letters. Tray
 * helpers shuffle, shift, recall and undo letters, and several of them advance slide6 to its next
 * sub-slide. All methods share the grid, tray and alphabet lists, and each grid cell's Value is
 * its own index as a string, which every position calculation depends on.
 */
using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TutorialRuleValidator : MonoBehaviour
{
	#region Variables Initialized at editor
	public GameObject CellPrefab;
	public Transform cellParent;
	public Sprite dw;
	public Sprite dl;
	public Sprite tw;
	public Sprite tl;
	public Sprite st;
	public Sprite __;
	public Sprite charSprite;
	public Sprite tileSprite;
	public RectTransform scrollRect;
	public GameObject TilePrefab;
	public Transform TileParent;
	public GameObject BlankTile;
	public RectTransform CanvasRectTransform;
	#endregion

	#region Variables Initialized at Game

	/// <summary>
	/// One transform per tray slot, filled by placeBoard; placeLetters parents tray letters here by
	/// slot index and clearTray empties them.
	/// </summary>
	private Transform[] TileParents = new Transform[GameManager.TOTAL_PLACES];

	/// <summary>
	/// Board cells in row-major order. placeBoard sets each cell's Value to its own index as a
	/// string, so grid[i].Value parses back to i, column = i % CONTAINERS and row = i / CONTAINERS.
	/// plusGameCleanup sets it to null so that placeBoard allocates a fresh array.
	/// </summary>
	private LetterContainer[] grid;

	/// <summary>
	/// Letters from the board JSON's LetterJson array. It stays null when that array has more than
	/// TOTAL_LETTERS entries, and then placeLetters places nothing from it.
	/// </summary>
	private string[] letterList;

	private string[] trayLetterList;

	private string[] players;

	private List<LetterContainer> oldWords;

	/// <summary>
	/// Words found by the last validateRound, each as its list of cells in reading order.
	/// calculateTotalScore scores from this list, so it must be filled before checkWord runs.
	/// </summary>
	private List<List<LetterContainer>> wordArray;

	/// <summary>
	/// Tray slots in on-screen order. OnTrayReordered rebuilds it from TileParent's children, so
	/// after RepackTray the list order matches the hierarchy order.
	/// </summary>
	public List<LetterContainer> tray;

	/// <summary>
	/// Every letter object placed by placeLetters or placeUnCheckLetters. hasLetterOnBoard, the
	/// lock-in in checkWord, deleteSingleLetter and reverse all scan this list for letter states.
	/// </summary>
	private List<Letter> alphabet = new List<Letter>();

	/// <summary>
	/// Letter score table, loaded lazily by the first getScoreForLetter call.
	/// </summary>
	private List<LetterScoreModel> latersScore = new List<LetterScoreModel>();

	/// <summary>
	/// Maps a cell position string to its tile code (DW, TW, TL or DL). getCorrectTile reads it
	/// when placeBoard builds the cells.
	/// </summary>
	private Dictionary<string, string> tiles = new Dictionary<string, string>();

	private Dictionary<string, string> scoresDictionary = new Dictionary<string, string>();

	private Dictionary<string, string> wordScoresDictionary = new Dictionary<string, string>();

	private int currentRound;

	private int numberOfWords;

	/// <summary>
	/// Order stamp given to letters locked in by checkWord. It goes up by one after each accepted
	/// word that had letters to lock, and reverse uses currentOrder - 1 to find the latest batch.
	/// </summary>
	public int currentOrder;

	private int numRounds;

	/// <summary>
	/// Running total score shown by SetScores. calculateTotalScore adds to it and reverse resets it
	/// to zero.
	/// </summary>
	private int prevScore;

	/// <summary>
	/// Score of the most recent scoring pass only, shown in WordScoretxt.
	/// </summary>
	private int lastWordScore;

	private int prevRoundScore;

	private bool allWordsAreCorrect;

	private bool hasGameID;

	private bool validRound;

	private bool shouldRefresh;

	private bool readOnly;

	private bool openScoreMenu;

	private bool isVisible;

	private bool busyWithTheJoker;

	private bool readChat;

	private bool isContest;

	private bool isWinnerView;

	private string boardState;

	private string boardType;

	private string currentPlayer;

	private string contestGameState;

	private string gameType = string.Empty;
	#endregion

	#region Unity Editor Public Variables
	public GameView gameView;
	public bool IsPushGame;
	public GameObject WaitingLabelText;
	public int TotalLettersOnBoard;
	public Text RemainingLettersTxt;
	public GameObject RemainingLettersObj;
	public Text Turntxt;
	public Text Scoretxt;
	public Text NoDiceText;
	public Text WordScoretxt;
	public Text GameTypeTxt;
	public TextAsset SubmitRoundJson;
	public static TutorialRuleValidator Instance;
	#endregion

	public TutorialIntermediateScreen tutorialIntermediate;

	public BaseTutorialSlide slide6;
	/// <summary>
	/// Number of tutorial words accepted so far. checkWord uses it to demand the scripted words in
	/// sequence, and OnEnable sets it back to zero.
	/// </summary>
	private int wordOrderCount = 0;

	/// <summary>
	/// Each Awake overwrites the static Instance, so the most recently awakened copy is the one
	/// other code reaches through it.
	/// </summary>
	private void Awake()
	{
		Instance = this;
	}
	/// <summary>
	/// Runs every time the object is enabled, so re-enabling it restarts the tutorial board from
	/// the JSON asset and resets the word sequence.
	/// </summary>
	private void OnEnable()
	{
		wordOrderCount = 0;
		// SubmitRoundJson holds the practice board (Resources/TutorialBoard.json), in the getboard shape.
		OnAPIGetBoard(JSON.Parse(SubmitRoundJson.text));
	}

	/// <summary>
	/// Rebuilds tray from TileParent's children in their current sibling order and marks each one
	/// as a tray slot ("Plank"), so code that indexes tray[i] matches what is on screen.
	/// </summary>
	public void OnTrayReordered()
    {
        tray = new List<LetterContainer>();

        for (int i = 0; i < TileParent.childCount; i++)
        {
            var container = TileParent.GetChild(i).gameObject.GetComponent<LetterContainer>();
            container.IsBoardLetterContainer = false;
            container.Tile = "Plank";
            tray.Add(container);
        }
    }

    /// <summary>
    /// Moves each empty tray slot to the end of the sibling order, keeping the relative order of
    /// the others, then rebuilds tray so filled slots come first. Example: slots [A, empty, B]
    /// become [A, B, empty].
    /// </summary>
    public void RepackTray()
    {
        //start from right
        foreach (LetterContainer container in tray)
        {
            if (container.transform.childCount == 0)
            {
                container.transform.SetAsLastSibling();
            }
        }

        OnTrayReordered();
    }

    //Match the word to the board pattern
    public bool validateRound()
    {
        // Returns true only for a valid move that fills the cell whose Value is "112". The new
        // letters must lie in one row or one column with no gaps, every occupied cell must touch
        // another, and every word must link to the center. Along the way it rebuilds wordArray
        // and, when all words reach the center, runs checkWord for each word, which scores and
        // locks letters. Any rule that fails returns false early, and checkWord is then not
        // called.
        List<LetterContainer> occupiedTiles = new List<LetterContainer>();
        // Becomes true only when the cell with Value "112" holds a letter; it is the final gate on
        // the return value.
        bool newWords = false;
        List<LetterContainer> newWordPlaceholders = new List<LetterContainer>();

        for (int i = 0; i < grid.Length; i++)
        {
            LetterContainer letterContainer = grid[i];

            // The same test is repeated in the later loops; a hit in any of them is enough.
            if (letterContainer.Value.Equals("112") && letterContainer.Occupied)
            {
                newWords = true;
            }

			// A cell with no Value is treated as empty, whatever its Occupied flag says.
			if (letterContainer.Value.Equals(string.Empty))
			{
				letterContainer.Occupied = false;
			}

			//has tile placed on top
			if (letterContainer.Occupied && letterContainer.Letter.State == Letter.letterState.board)
            {
                //check for combination
                if (isConnectedToOtherContainer(letterContainer))
                {
                    occupiedTiles.Add(letterContainer);
                }
                else
                {
                    //invalid
                    return false;
                }
            }

        }

        // Text of each word found, kept in step with wordArray; single-letter runs are never
        // added.
        List<string> checkStrings = new List<string>();

        string wordString = string.Empty;

        List<LetterContainer> wordAr = new List<LetterContainer>();
        if(wordArray != null)
        	wordArray.Clear();
        wordArray = new List<List<LetterContainer>>();

        // Seeds of -1 mean there is no previous tile yet, so the first tile never breaks the row
        // or column match.
        int prevRowValue = -1;
        int prevColValue = -1;

        bool isSameRow = true;
        bool isSameCol = true;

        // Checks whether all new letters share one row or one column. Example with 15 columns:
        // Values 31 and 33 are both in row 2, so isSameRow stays true while isSameCol turns false.
        // With one new letter, or none, both stay true.
        for (int i = 0; i < occupiedTiles.Count; i++)
        {
            LetterContainer letterContainer = occupiedTiles[i];

            int colValue = int.Parse(letterContainer.Value) % GameManager.CONTAINERS;
            int rowValue = int.Parse(letterContainer.Value) / GameManager.CONTAINERS;

            if (rowValue != prevRowValue && prevRowValue != -1)
            {
                isSameRow = false;
            }

            if (colValue != prevColValue && prevColValue != -1)
            {
                isSameCol = false;
            }

            prevRowValue = rowValue;
            prevColValue = colValue;
        }

        // Letters spread over two rows and two columns cannot form a single word.
        if (!isSameRow && !isSameCol)
        {
            return false;
        }

        foreach (LetterContainer letterContainer in grid)
        {
            if (letterContainer.Value.Equals("112") && letterContainer.Occupied)
            {
                newWords = true;
            }

			if (letterContainer.Value.Equals(string.Empty))
			{
				letterContainer.Occupied = false;
			}

			//has tile placed on top
			if (letterContainer.Occupied && letterContainer.Letter.State == Letter.letterState.board)
            {
                //check for combination
                if (isConnectedToOtherContainer(letterContainer))
                {
                    occupiedTiles.Add(letterContainer);
                }
                else
                {
                    //invalid
                    return false;
                }
            }
        }

        // Empties the list. The next loop refills it with every occupied cell in grid index order,
        // old letters included, and fails if any occupied cell has no occupied neighbour.
        occupiedTiles.Clear();

        foreach (LetterContainer letterContainer in grid)
        {
            if (letterContainer.Value.Equals("112") && letterContainer.Occupied)
            {
                newWords = true;
            }

			if (letterContainer.Value.Equals(string.Empty))
			{
				letterContainer.Occupied = false;
			}

			//has tile placed on top
			if (letterContainer.Occupied)
            {
                //check for combination
                if (isConnectedToOtherContainer(letterContainer))
                {
                    occupiedTiles.Add(letterContainer);
                }
                else
                {
                    //invalid
                    return false;
                }
            }
        }

        //we have a horizontal word row
        if (isSameRow)
        {
            // minCol ends as the smallest new column and maxCol as the largest. 200 and 0 are
            // seeds outside any column.
            int maxCol = 0;
            int minCol = 200;
            // relevantIndex ends as the row of the last new letter. All new letters share that row
            // in this branch, so any of them would give the same row.
            int relevantIndex = 0;

            //sort on x axis and glue words together
            //if there are gaps we will not find a part of the word
            for (int i = 0; i < occupiedTiles.Count; i++)
            {
                LetterContainer letterContainer = occupiedTiles[i];

                if (letterContainer.Letter.State != Letter.letterState.board)
                    continue;

                int colValue = int.Parse(letterContainer.Value) % GameManager.CONTAINERS;
                relevantIndex = int.Parse(letterContainer.Value) / GameManager.CONTAINERS;

                if (colValue < minCol)
                {
                    minCol = colValue;
                }

                if (colValue > maxCol)
                {
                    maxCol = colValue;
                }
            }

            // Every cell between the leftmost and the rightmost new letter must be filled, by new
            // or old letters. Example: new letters in columns 3 and 6 of one row need columns 4
            // and 5 occupied, otherwise the method returns false.
            for (int i = minCol; i <= maxCol; i++)
            {
                LetterContainer letterContainer = grid[i + GameManager.CONTAINERS * relevantIndex];

                if (!letterContainer.Occupied)
                {
                    return false;
                }
            }
        }

        //check one column
        if (isSameCol)
        {
            // The same span check down a column: relevantIndex ends as the shared column, and rows
            // minRow through maxRow must all be occupied.
            int maxRow = 0;
            int minRow = 200;
            int relevantIndex = 0;

            //sort on x axis and glue words together
            //if there are gaps we will not find a part of the word
            for (int i = 0; i < occupiedTiles.Count; i++)
            {
                LetterContainer letterContainer = occupiedTiles[i];

                if (letterContainer.Letter.State != Letter.letterState.board)
                    continue;

                relevantIndex = int.Parse(letterContainer.Value) % GameManager.CONTAINERS;
                int rowValue = int.Parse(letterContainer.Value) / GameManager.CONTAINERS;

                if (rowValue < minRow)
                {
                    minRow = rowValue;
                }

                if (rowValue > maxRow)
                {
                    maxRow = rowValue;
                }
            }

            // When no letter is in board state, minRow stays at 200, above maxRow at 0, so this
            // loop does not run.
            for (int i = minRow; i <= maxRow; i++)
            {
                LetterContainer letterContainer = grid[relevantIndex + GameManager.CONTAINERS * i];

                if (!letterContainer.Occupied)
                {
                    return false;
                }
            }
        }

        bool containsNewWord = false;

        //run this for loop We need to find the main horizontal word
        //We want to add it to the list to check words
        for (int i = 0; i < occupiedTiles.Count; i++)
        {
            // Horizontal pass. occupiedTiles is in grid index order, so a run of cells in the same
            // row whose columns rise by one is one word. Example with 15 columns: Values 31, 32,
            // 33 and then 47 give one run of three letters, and 47 starts a new run. prevRowValue
            // and prevColValue still hold the last new letter from the row and column check, not
            // -1.
            LetterContainer letterContainer = occupiedTiles[i];

            int colValue = int.Parse(letterContainer.Value) % GameManager.CONTAINERS;
            int rowValue = int.Parse(letterContainer.Value) / GameManager.CONTAINERS;

            //this is main horizontal word
            if (rowValue == prevRowValue && colValue == prevColValue + 1)
            {
                wordString += letterContainer.Letter.Value;
                wordAr.Add(letterContainer);

                // newWordPlaceholders records the new letters already seen, so each letter is
                // counted only once as making a word new.
                if(letterContainer.Letter.State == Letter.letterState.board && !newWordPlaceholders.Contains(letterContainer))
				{
					containsNewWord = true;
					newWordPlaceholders.Add(letterContainer);
				}

				else if (letterContainer.Letter.State == Letter.letterState.board && newWordPlaceholders.Contains(letterContainer))
				{
					containsNewWord = false;
				}
            }

            else
            {
                // A run is kept only if it has more than one character once colons are removed, so
                // a lone letter is not a word. The run ends here and the current cell starts the
                // next one.
                if (!wordString.Equals(string.Empty) && wordString.Replace(":", string.Empty).Length > 1)
                {
                    checkStrings.Add(wordString);
                    wordArray.Add(new List<LetterContainer>(wordAr));
                    wordAr.Clear();

					if(containsNewWord)
					{
						containsNewWord = false;	
					}
                }


                wordString = letterContainer.Letter.Value;
                wordAr.Clear();
                wordAr.Add(letterContainer);
            }

            // The last cell has no successor to end its run, so the final run is stored here.
            if (i == occupiedTiles.Count - 1 && !wordString.Equals(string.Empty) && wordString.Replace(":", string.Empty).Length > 1)
            {
                checkStrings.Add(wordString);
                wordArray.Add(new List<LetterContainer>(wordAr));
                wordAr.Clear();
            }

            prevRowValue = rowValue;
            prevColValue = colValue;
        }

        // Resets the run buffers before the vertical pass.
        wordString = string.Empty;
        wordAr.Clear();

        //loop through word containers
        for (int i = 0; i < grid.Length; i++)
        {

            //330/15
            int col = i / GameManager.CONTAINERS;
            //330%15
            int row = i % GameManager.CONTAINERS;

            // col is i / CONTAINERS and row is i % CONTAINERS, so the grid is walked column by
            // column. With 15 columns, i = 17 reads grid[1 + 15*2] = 31, which is row 2, column 1.
            var container = grid[col + GameManager.CONTAINERS * row];

            // Vertical pass. The grid is visited column by column, so a cell directly below the
            // previous occupied one (row + 1, same column) extends the word. Empty cells do not
            // update prevRowValue, so a gap makes row differ from prevRowValue + 1 and ends the
            // word; so does moving from the bottom of one column to the top of the next.
            if (container.Occupied)
            {
                if (row == prevRowValue + 1 && col == prevColValue && wordString.Length > 0)
                {
                    wordString += container.Letter.Value;
                    wordAr.Add(container);

                    if(container.Letter.State == Letter.letterState.board && !newWordPlaceholders.Contains(container))
				    {
					    containsNewWord = true;
					    newWordPlaceholders.Add(container);
				    }

				    else if (container.Letter.State == Letter.letterState.board && newWordPlaceholders.Contains(container))
				    {
					    containsNewWord = false;
				    }
                }

                else
                {
                    if (!wordString.Equals(string.Empty) && wordString.Replace(":", string.Empty).Length > 1)
                    {
                        checkStrings.Add(wordString);
                        wordArray.Add(new List<LetterContainer>(wordAr));
					

                        if(containsNewWord)
					    {
						    containsNewWord = false;	
					    }
                    }

                    wordString = container.Letter.Value;
                    wordAr.Clear();
                    wordAr.Add(container);
                }

                prevRowValue = row;
                prevColValue = col;
            }

            // Stores the run that is still open when the walk reaches the last index.
            if (i == grid.Length - 1 && wordString != null && !wordString.Equals(string.Empty) && wordString.Replace(":", string.Empty).Length > 1)
            {
                checkStrings.Add(wordString);
                wordArray.Add(new List<LetterContainer>(wordAr));
                wordAr.Clear();
            }
        }

        wordAr.Clear();
        occupiedTiles.Clear();

        // Scoring happens only when every word reaches the center. Each word goes to checkWord,
        // which may accept it, reject it with a message, or lock letters.
        if (isConnectedToStar(wordArray))
        {
            numberOfWords = wordArray.Count;
            allWordsAreCorrect = newWords;

            foreach (String word in checkStrings)
            {
                checkWord(word);
            }

            if(oldWords != null)
            	oldWords.Clear();
            oldWords = new List<LetterContainer>();
        }
        else
        {
            // A set of words that is not linked to the center makes the move invalid even when the
            // "112" cell is filled.
            newWords = false;
        }

        // A move that formed no word of two or more letters returns false.
        newWords = newWords && checkStrings.Count > 0;
        checkStrings.Clear();
        newWordPlaceholders.Clear();

        return newWords;
    
    }

    //Check if the current position is direct connected to another container
    //Call this for a single container not for a word
    private bool isConnectedToOtherContainer(LetterContainer container)
    {
        // Returns true when any of the four orthogonal neighbours is occupied. Neighbour indexes
        // come from Value: left and right are ±1, above and below are ±CONTAINERS, and indexes out
        // of range are skipped. Stepping left from column 0 lands on the last cell of the row
        // above, so the row-or-column test rejects such wrapped cells. Example with 15 columns:
        // Value 30 is row 2, column 0; index 29 is row 1, column 14, matches neither, and is
        // ignored.
        int cellCount = GameManager.CONTAINERS * GameManager.CONTAINERS;

        int availableSpots = 4;

        int colValue = int.Parse(container.Value) % GameManager.CONTAINERS;
        int rowValue = int.Parse(container.Value) / GameManager.CONTAINERS;


        // positions to search
        int containerValue = int.Parse(container.Value);

        int leftPosition = containerValue - 1;

        int rightPosition = containerValue + 1;

        int topPosition = containerValue - GameManager.CONTAINERS;

        int bottomPosition = containerValue + GameManager.CONTAINERS;

        int[] searchPositions = { leftPosition, rightPosition, topPosition, bottomPosition };

        for (int i = 0; i < availableSpots; i++)
        {
            //check bounds
            int lPosition = searchPositions[i];
            if (lPosition < 0 || lPosition >= cellCount)
            {
                continue;
            }

            //get occupied container if there is one
            LetterContainer newContainer = grid[lPosition];

            if (!newContainer.Occupied)
                continue;

            //combination of position of current container
            int neighbourCol = int.Parse(newContainer.Value) % GameManager.CONTAINERS;
            // neighbourCol holds the neighbour's column and neighbourRow its row, so each is
            // compared with the matching coordinate of the cell.
            int neighbourRow = int.Parse(newContainer.Value) / GameManager.CONTAINERS;

            if (neighbourCol == colValue || neighbourRow == rowValue)
            {
                return true;
            }

        }

        return false;
    }

    //method to check if the current list of words are directly connected to the star
    //star value is stored in tile number (map) 
    private bool isConnectedToStar(List<List<LetterContainer>> wordsArray)
    {
        // For each word, runs a breadth-first search over occupied cells starting at the word's
        // first cell and stopping when it reaches GameManager.BOARDCENTER. A word counts as found
        // only if the search gets there, and the method returns true when every word is found. A
        // single word returns true without searching, and an empty list gives 0 == 0, which is
        // also true.
        int cellCount = GameManager.CONTAINERS * GameManager.CONTAINERS;

        int availableSpots = 4;

        int foundWords = 0;

        //for the first word
        if (wordsArray.Count == 1)
        {
            return true;
        }

        // for each word we have we need to check whether we can find p112 and move to the next word
        // if there are unreachable words the count of found words will differ
        for (int i = 0; i < wordsArray.Count; i++)
        {
            List<LetterContainer> word = wordsArray[i];

            LetterContainer container = word[0];
            List<string> toBeChecked = new List<string>();
            toBeChecked.Add(container.Value);
            List<string> checkedContainers = new List<string>();


            while (toBeChecked.Count > 0)
            {
                //get a container
                LetterContainer currentContainer = grid[int.Parse(toBeChecked[0])];

                // Cells already expanded are dropped without being expanded again, so the search
                // ends on any connected shape.
                if (checkedContainers.Contains(currentContainer.Value))
                {
                    toBeChecked.Remove(currentContainer.Value);
                    continue;
                }

                //check if we are at p112
                int containerValue = int.Parse(currentContainer.Value);

                if (containerValue == GameManager.BOARDCENTER)
                {
                    toBeChecked.Remove(currentContainer.Value);
                    foundWords++;
                    break;
                }

                // positions to search for a connection
                int leftPosition = containerValue - 1;

                int rightPosition = containerValue + 1;

                int topPosition = containerValue - GameManager.CONTAINERS;

                int bottomPosition = containerValue + GameManager.CONTAINERS;

                int[] searchPositions = { leftPosition, rightPosition, topPosition, bottomPosition };

                for (int j = 0; j < availableSpots; j++)
                {
                    //check bounds
                    int lPosition = searchPositions[j];
                    if (lPosition < 0 || lPosition >= cellCount)
                    {
                        continue;
                    }

                    //get occupied container if there is one
                    LetterContainer newContainer = grid[lPosition];

                    // Skips empty cells and cells already queued or already done, so each cell
                    // enters the queue at most once.
                    if (!newContainer.Occupied || toBeChecked.Contains(newContainer.Value) || checkedContainers.Contains(newContainer.Value))
                    {
                        continue;
                    }

                    toBeChecked.Add(newContainer.Value);
                }

                // Removes the entry by value. Values in the queue are unique, so this removes the
                // cell just expanded.
                toBeChecked.Remove(currentContainer.Value);
                checkedContainers.Add(currentContainer.Value);
            }

            if (checkedContainers != null)
            {
                checkedContainers.Clear();
            }


        }

        //we found all words
        return wordsArray.Count == foundWords;
    }

    //check word with server should be done at the end when points are calculated
    private void checkWord(String word)
    {
    	// Accepts only the scripted tutorial words, in the order set by wordOrderCount: first
    	// MAKEN with an N on the center cell, then VERMAKEN, then DE with an E in cell 114 or cell
    	// 128. VERMAKEND is let through at step 2 without counting. Any other word shows the
    	// failure message for the current step and returns. An accepted word increments
    	// wordOrderCount, scores the board and locks every board-state letter.
    	UnityEngine.Debug.Log("word : "+word);
        if (!word.Equals("MAKEN") && !word.Equals("VERMAKEN") && !word.Equals("VERMAKEND") && !word.Equals("DE"))
        {
           ShowErrorMsg();
           return;
        }

        if (wordOrderCount == 0)
        {
            if (!word.Equals("MAKEN") || grid[GameManager.BOARDCENTER].Letter == null || !grid[GameManager.BOARDCENTER].Letter.latterText.text.Equals("N"))
            {
                ShowErrorMsg();
                return;
            }
        }

        // && binds tighter than ||, so the check for an N on the center cell applies at every step
        // count, while the VERMAKEN requirement is limited to step 1.
        if (wordOrderCount == 1 && !word.Equals("VERMAKEN") || grid[GameManager.BOARDCENTER].Letter == null || !grid[GameManager.BOARDCENTER].Letter.latterText.text.Equals("N"))
        {
            ShowErrorMsg();
            return;
        }

        if (wordOrderCount == 2)
        {
            // At step 2, VERMAKEND returns before the counter and the scoring, so it neither
            // advances the sequence nor adds points.
            if (word.Equals("VERMAKEND"))
            {
                return;
            }

            // Requires the word DE and an E in at least one of cells 114 and 128. The inner &&
            // joins the two cell tests, so an E in either cell is enough.
            if (!word.Equals("DE") || (grid[114].Letter == null || !grid[114].Letter.latterText.text.Equals("E")) && (grid[128].Letter == null || !grid[128].Letter.latterText.text.Equals("E")))
            {
                ShowErrorMsg();
                return;
            }
        }

        wordOrderCount += 1;
        // Scores every word in wordArray that still holds a board-state letter. Later words
        // accepted in the same validateRound pass find those letters already locked, so they add
        // only board bonuses.
        calculateTotalScore();
  
        bool noLettersOnTop = true;
        // Locks in every letter placed this turn: it becomes Laterchecked with the checked look
        // and gets currentOrder, so reverse can find this batch.
        for (int i = 0; i < alphabet.Count; i++)
        {
            Letter letter = alphabet[i];
            if (letter.State == Letter.letterState.board)
            {
                letter.State = Letter.letterState.Laterchecked;
                letter.GetComponent<Image>().sprite = charSprite;
                letter.GetComponent<Image>().color = GameDataManager.Instance.checkedLetter;
                letter.Order = currentOrder;
                noLettersOnTop = false;
            }
        }

        //if we have letters on top move directly to the next round
        if (noLettersOnTop)
        {
            // With nothing to lock, neither currentOrder nor the slide advances.
            return;
        }

        currentOrder += 1;
		slide6.NextSubSlide();
    }

    private void ShowErrorMsg()
    {
    	// On tutorial step 5 the message index is offset by slide6's current sub-slide, so it
    	// moves with the sub-slide; on other steps the step number is used directly.
    	if(TutorialManager.Instance.currentStep == 5)
    	{
    		TutorialManager.Instance.ShowFailureMsg(TutorialManager.Instance.currentStep + slide6.currentSubSlide);
		}

		else
		{
			TutorialManager.Instance.ShowFailureMsg(TutorialManager.Instance.currentStep);
		}
	}

    //calculate points after validation
    //remember this only counts points for new words
    void calculateTotalScore()
    {
        // Adds a score for each word in wordArray that has at least one board-state letter. Letter
        // values come from getScoreForLetter; DL and TL double or triple a letter only if it was
        // just placed, and jokers add nothing. Each just-placed letter on DW or TW doubles or
        // triples the whole word once. Example: letters worth 1, 2 and 3, with the 2 new on DL and
        // the 3 new on DW, give (1 + 4 + 3) × 2 = 16. Seven or more new letters add BONUS_EASY.
        int doubleWordCount = 0;
        int tripleWordCount = 0;
        int wordScore = 0;
        lastWordScore = 0;

        for (int i = 0; i < wordArray.Count; i++)
        {
            bool containsMainLetter = false;

            List<LetterContainer> wordAr = wordArray[i];

            if (wordAr != null && wordAr.Count > 0)
            {
                for (int j = 0; j < wordAr.Count; j++)
                {

                    var cell = wordAr[j];

                    if (cell.Letter.State == Letter.letterState.board)
                    {
                        containsMainLetter = true;
                        break;
                    }
                }
            }


            if (!containsMainLetter)
                continue;

            int newLettersPlaced = 0;

            for (int j = 0; j < wordAr.Count; j++)
            {
                var cell = wordAr[j];


                if (cell.Letter.State == Letter.letterState.board)
                {
                    newLettersPlaced += 1;
                }

                int letterScore = getScoreForLetter(cell.Letter.Value);


                if (!cell.Letter.TheJoker)
                {
                    if (cell.Tile.Equals("DL") && cell.Letter.State == Letter.letterState.board)
                    {
                        wordScore = wordScore + letterScore * 2;
                    }
                    else if (cell.Tile.Equals("TL") && cell.Letter.State == Letter.letterState.board)
                    {
                        wordScore = wordScore + letterScore * 3;
                    }
                    else
                    {
                        wordScore = wordScore + letterScore;
                    }
                }

                if (cell.Tile.Equals("TW") && cell.Letter.State == Letter.letterState.board)
                {
                    tripleWordCount += 1;
                }
                else if (cell.Tile.Equals("DW") && cell.Letter.State == Letter.letterState.board)
                {
                    doubleWordCount += 1;
                }
            }

            UnityEngine.Debug.Log("letetrscore : "+ wordScore);
            for (int j = 0; j < doubleWordCount; j++)
            {
                wordScore *= 2;
            }

            for (int j = 0; j < tripleWordCount; j++)
            {
                wordScore *= 3;
            }

            UnityEngine.Debug.Log("wordScore : "+ wordScore);
            //check for big words
            if (newLettersPlaced >= 7)
            {
                wordScore += GameManager.BONUS_EASY;
            }

            UnityEngine.Debug.Log("newLettersPlaced : "+ wordScore);

            // The multiplier counts reset for each word, so a DW in one word does not double the
            // next one.
            doubleWordCount = 0;
            tripleWordCount = 0;

            // Each word's score goes into both the running total and the score for this pass.
            prevScore += wordScore;
            lastWordScore += wordScore;
            wordScore = 0;
        }

        //5gesloten , full board
        int occupiedCells = 0;
        // Counts the occupied cells for a full-board bonus. The count needed depends on gameType:
        // 102 for the X+ types, 100 for the 5x20 and 10x10 families, 60 for 3x20 mini and 30 for
        // 3x10 mini.
        foreach (var container in grid)
        {
            if (container.Occupied)
            {
                occupiedCells += 1;
            }
        }

        if (occupiedCells == 102)
        {
            if (gameType.Equals("X+") || gameType.Equals("X+ mini"))
            {
                prevScore += GameManager.BONUS_XPLUS;
                lastWordScore += GameManager.BONUS_XPLUS;
            }
        }

        else if (occupiedCells == 100)
        {
            if (gameType.Equals("5x20") || gameType.Equals("10x10") || gameType.Equals("5x20+") || gameType.Equals("10x10+") || gameType.Equals("5x20 mini") || gameType.Equals("10x10 mini"))
            {
                prevScore += GameManager.BONUS;
                lastWordScore += GameManager.BONUS;
            }
        }

        else if (occupiedCells == 60 && gameType.Equals("3x20 mini"))
        {
            prevScore += GameManager.BONUS_EASY_100;
            lastWordScore += GameManager.BONUS_EASY_100;
        }

        else if (occupiedCells == 30 && gameType.Equals("3x10 mini"))
        {
            prevScore += GameManager.BONUS_EASY_100;
            lastWordScore += GameManager.BONUS_EASY_100;
        }

        Debug.Log(" prevScore : "+prevScore + " lastWordScore : "+lastWordScore + " totalScore : "+prevScore);
        SetScores();
    }

    string getCorrectTile(string key)
    {
        // Returns the tile code for a position string, or empty for a plain cell, which placeBoard
        // then shows with the __ sprite.
        string tile = string.Empty;
        if (tiles.ContainsKey(key))
        {
            tile = tiles[key];
        }

        return tile;
    }

    void placeBoard()
    {
        // Builds the board and the tray from scratch. It clears the old slots and cells, creates
        // CONTAINERS × CONTAINERS cells whose Value and name are their index, styles each by its
        // tile code, forces the center cell to the st sprite, then creates TOTAL_PLACES tray slots
        // and sizes the grid to the canvas. It must run after tiles is filled, because
        // getCorrectTile reads it.
        Utilitties.Clear(TileParent);
        Utilitties.Clear(cellParent);

        if (grid == null || grid.Length == 0)
        {
            // Allocated only when no grid exists. plusGameCleanup sets grid to null first, so
            // OnAPIGetBoard always gets fresh cells.
            grid = new LetterContainer[225];
        }

        int position = 0;

        int totalContainerSize = GameManager.CONTAINERS * GameManager.CONTAINERS;

        for (int i = 0; i < totalContainerSize; i++)
        {

            GameObject cell = Instantiate(CellPrefab);
            LetterContainer letterContainer = cell.GetComponent<LetterContainer>();
            // Value is the cell's index as a string. Every row and column calculation parses it
            // back, so grid[i].Value must equal i.
            letterContainer.gameObject.name = letterContainer.Value = string.Empty + position;

            string tile = getCorrectTile(position + string.Empty);

            letterContainer.IsBoardLetterContainer = true;
            letterContainer.Tile = tile;
            grid[i] = letterContainer;

            //next turn
            position++;

            cell.transform.SetParent(cellParent, false);
            if (tile.Equals("DL"))
            {
                cell.GetComponent<Image>().sprite = dl;
            }
            else if (tile.Equals("TL"))
            {
                cell.GetComponent<Image>().sprite = tl;
            }
            else if (tile.Equals("DW"))
            {
                cell.GetComponent<Image>().sprite = dw;
            }
            else if (tile.Equals("TW"))
            {
                cell.GetComponent<Image>().sprite = tw;
            }
            else if (tile.Equals("ST"))
            {
                cell.GetComponent<Image>().sprite = st;
            }
            else
            {
                cell.GetComponent<Image>().sprite = __;
            }
        }

        // Overrides whatever tile code the center has, so it always shows the st sprite.
        grid[GameManager.BOARDCENTER].GetComponent<Image>().sprite = st;


        tray = new List<LetterContainer>();

        for (int i = 0; i < GameManager.TOTAL_PLACES; i++)
        {
            var parent = GameObject.Instantiate(BlankTile);
            TileParents[i] = parent.transform;

            parent.transform.SetParent(TileParent, false);
            LetterContainer containerplate = parent.GetComponent<LetterContainer>();
            containerplate.IsBoardLetterContainer = false;
            containerplate.Tile = "Plank";

            tray.Add(containerplate);
        }

        GridLayoutGroup layoutGroup = GetComponent<GridLayoutGroup>();

        // Fits the square board inside the canvas with 50 units to spare. Example: a canvas 800
        // wide and 15 columns give cells 50 wide and a board of 750 × 750.
        float width = (CanvasRectTransform.rect.width - 50) / GameManager.CONTAINERS;
        layoutGroup.cellSize = new Vector2(width, width);
        layoutGroup.constraintCount = GameManager.CONTAINERS;
        scrollRect.sizeDelta = new Vector2(layoutGroup.cellSize.x * GameManager.CONTAINERS, layoutGroup.cellSize.y * GameManager.CONTAINERS);

    }

    void plusGameCleanup()
    {
        // Drops the grid and the letter arrays and empties the lists and dictionaries, so a new
        // board starts without old tiles, letters or scores. GameObjects are left to placeBoard's
        // Clear calls.
        if (grid != null)
        {
            //clear grid
            grid = null;
        }

        if (letterList != null)
        {
            letterList = null;
        }

        if (trayLetterList != null)
        {
            trayLetterList = null;
        }

        if (players != null)
        {
            players = null;
        }


        if (alphabet != null)
        {
            alphabet.Clear();
        }

        if (oldWords != null)
        {
            oldWords.Clear();
        }

        if (wordArray != null)
        {
            wordArray.Clear();
        }

        if (wordScoresDictionary != null)
        {
            wordScoresDictionary.Clear();
        }

        if (scoresDictionary != null)
        {
            scoresDictionary.Clear();
        }

        if (tray != null)
        {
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

        grid = null;
    }

    public void OnAPIGetBoard(JSONNode data)
    {
        // Sets up a board from JSON. It resets labels and scores, clears state, reads the tile
        // layout, builds the board, then places the tray letters. LetterJson and BoardLayout are
        // themselves JSON text stored in string fields, so each is parsed a second time.
        Scoretxt.text = string.Empty + 0;
        WordScoretxt.text = string.Empty + 0;
        NoDiceText.text = string.Empty + 0;
        Turntxt.text = AllString.TURN + 1;
        RemainingLettersObj.SetActive(false);

        gameView.setIntialPos();
        prevScore = lastWordScore = 0;

        plusGameCleanup();
        string letter_json = data["LetterJson"].Value;
        string board_layout = data["BoardLayout"].Value;

        prevRoundScore = data["PreviousScore"].AsInt;

        //set the correct colors
        JSONNode parsedBoardLayout = JSON.Parse(board_layout);
        //Check for colored tiles
        if (parsedBoardLayout != null && parsedBoardLayout.Count > 0)
        {
            // tiles must be filled before placeBoard reads it. Each array lists positions, and a
            // position that appears in several arrays keeps the last code written, so DL overrides
            // TL, TW and DW.
            for (int i = 0; i < parsedBoardLayout["dw"].Count; i++)
            {
                tiles[parsedBoardLayout["dw"][i]] = "DW";
            }

            for (int i = 0; i < parsedBoardLayout["tw"].Count; i++)
            {
                tiles[parsedBoardLayout["tw"][i]] = "TW";
            }
            for (int i = 0; i < parsedBoardLayout["tl"].Count; i++)
            {
                tiles[parsedBoardLayout["tl"][i]] = "TL";
            }
            for (int i = 0; i < parsedBoardLayout["dl"].Count; i++)
            {
                tiles[parsedBoardLayout["dl"][i]] = "DL";
            }
        }
        placeBoard();

        startRound();
        currentOrder = 0;
        if (letter_json != null && letter_json.Length > 0)
        {
            if (letterList != null)
            {
                letterList = null;
            }
            JSONNode letter_list = JSON.Parse(letter_json);
            // A letter list longer than TOTAL_LETTERS is ignored. letterList then stays null and
            // no letters are placed from it.
            if (letter_list.Count <= GameManager.TOTAL_LETTERS)
            {
                letterList = new string[letter_list.Count];
                for (int i = 0; i < letter_list.Count; i++)
                {
                    letterList[i] = letter_list[i];
                }
                letter_list = null;
            }

        }

        validRound = true;

        placeLetters();
    }

    void startRound()
    {
        // Joins the player names with ", ": for example A and B give "A, B". players is null after
        // plusGameCleanup, so the result is empty when OnAPIGetBoard calls this.
        string player = string.Empty;

        if (players != null && players.Length > 0)
        {
            for (int k = 0; k < players.Length; k++)
            {
                string current = players[k];
                if (k > 0)
                {
                    player = player + ", " + current;
                }
                else
                {
                    player = player + string.Empty + current;
                }
            }
        }


    }

    void placeLetters()
    {
        //check if we only have trays left

        int totalTiles = 0;

        // Counts the non-empty entries in trayLetterList. When there is at least one, tray letters
        // come from that list; otherwise they come from letterList.
        if (trayLetterList != null)
        {
            foreach (string containerPosition in trayLetterList)
            {
                if (containerPosition.Length > 0)
                {
                    totalTiles += 1;
                }
            }
        }

        if (trayLetterList != null && totalTiles > 0)
        {
            for (int i = 0; i < trayLetterList.Length; i++)
            {
                // An entry made of two quote characters marks an empty slot and gets no tile.
                if (trayLetterList[i].Equals("\"\""))
                {
                    continue;
                }

                //place tile on tray
                GameObject tileToTray = Instantiate(TilePrefab);
                // Slot index i is shared by TileParents, tray and the letter list, so the list
                // must be no longer than TOTAL_PLACES.
                tileToTray.transform.SetParent(TileParents[i], false);

                Letter letter = tileToTray.GetComponent<Letter>();
                string value = trayLetterList[i];
                letter.Value = value;


                // A "*" letter shows no text and no score.
                if (value == "*")
                {
                    letter.latterText.text = string.Empty;
                    letter.ScoreText.text = string.Empty;
                }
                else
                {
                    letter.latterText.text = value;
                    letter.ScoreText.text = string.Empty + getScoreForLetter(value);
                }

                LetterContainer container = tray[i];
                if (container.Occupied)
                {
                    continue;
                }

                // Links the letter and its slot both ways, so each can find the other; plate state
                // marks a letter that sits on the tray.
                if (container != null)
                {
                    container.Occupied = true;
                    letter.Container = container;
                    letter.Container.Letter = letter;
                    letter.State = Letter.letterState.plate;
                    alphabet.Add(letter);
                }
            }

        }
        else
        {
            for (int i = 0; letterList != null && i < letterList.Length; i++)
            {

                //place tile on tray
                GameObject tileToTray = Instantiate(TilePrefab);
                tileToTray.transform.SetParent(TileParents[i], false);

                Letter letter = tileToTray.GetComponent<Letter>();

                string value = letterList[i];
                letter.Value = value;


                if (value == "*")
                {
                    letter.latterText.text = string.Empty;
                    letter.ScoreText.text = string.Empty;
                }
                else
                {
                    letter.latterText.text = value;
                    letter.ScoreText.text = string.Empty + getScoreForLetter(value);
                }

                LetterContainer container = tray[i];
                if (container != null)
                {
                    letter.Container = container;
                    letter.Container.Letter = letter;
                    container.Occupied = true;
                    letter.State = Letter.letterState.plate;
                    alphabet.Add(letter);
                }

            }
        }
    }

    void Clear(Transform parent)
    {
        // Destroy takes effect at the end of the frame, so childCount still includes these
        // children until then.
        foreach (Transform child in parent)
        {
            GameObject.Destroy(child.gameObject);
        }
    }

    void placeTray()
    {
        //create empty containers
        List<LetterContainer> trayContainers = new List<LetterContainer>();

        // Replaces tray with TOTAL_PLACES new slot objects marked "Plank", which are not attached
        // to TileParent.
        for (int i = 0; i < GameManager.TOTAL_PLACES; i++)
        {
            LetterContainer container = new LetterContainer();
            container.Tile = "Plank";

            trayContainers.Add(container);
        }

        tray = trayContainers;
    }

    public void Check()
    {
        // Runs validation only when some letter is in board state; otherwise it shows the failure
        // message for the current step. An invalid move shows the position popup and clears
        // validRound.
        if (hasLetterOnBoard())
        {
            //validate round

            if (validateRound())
            {
                validRound = true;
            }
            else
            {
                //letters are not in the correct position
                ScreenManager.Instance.ShowPopup(AllString.LETTERSPOSITIONSINCORRECT, AllString.POPUPTITLE);
                validRound = false;
            }
        }
        else
        {
        	ShowErrorMsg();
        }
    }

    bool hasLetterOnBoard()
    {
        // True if any letter in alphabet is in board state, meaning it was placed this turn and is
        // not locked yet.
        bool found = false;
        foreach (Letter letter in alphabet)
        {
            if (letter.State == Letter.letterState.board)
            {
                found = true;
                break;
            }
        }

        return found;
    }

    public LetterContainer hitTest(Letter letter)
    {

        // Returns the empty container that is the letter's current parent, trying tray slots
        // before board cells. Occupied containers are skipped, and null means the parent is
        // neither.
        foreach (LetterContainer container in tray)
        {

            if (container.Occupied)
            {
                continue;
            }

            //just try to move the letter
            if (container.gameObject == letter.transform.parent.gameObject)
            {
                return container;
            }

        }

        foreach (LetterContainer container in grid)
        {
            if (container.Occupied)
            {
                continue;
            }

            //just try to move the letter
            if (container.gameObject == letter.transform.parent.gameObject)
            {
                return container;
            }
        }

        return null;
    }
	public int getScoreForLetter(string letter)
	{
		// Fills the score table from AllString.STRJSON on first use; each entry of its score array
		// gives a char and a latterScore. The lookup is a linear, case-sensitive match, and an
		// unknown letter scores 0.
		if(latersScore != null && latersScore.Count == 0)
		{
			JSONNode parsedScore = JSON.Parse(AllString.STRJSON);

			for (int i = 0; i < parsedScore["score"].Count; i++)
			{
				latersScore.Add(new LetterScoreModel(parsedScore["score"][i]["char"].Value,parsedScore["score"][i]["latterScore"].AsInt));
			}
		}

		if (latersScore != null && latersScore.Count > 0)
		{
			for (int i = 0; i < latersScore.Count; i++)
			{
				if(latersScore[i].Letter.Equals(letter))
				{
					return latersScore[i].Score;
				}
			}
		}

        return 0;
	}

    public void OnSubmitRoundClick()
    {

        // Asks for confirmation and passes OnAddViewShow as the callback for the confirm popup.
        ScreenManager.Instance.ShowConfirm(AllString.POPUPTITLE, AllString.SUBMITROUNDINFO, AllString.BUTTONJaa, AllString.BUTTONNee, OnAddViewShow);

    }

    void OnAddViewShow()
    {
        // Clears the last word score, moves the tutorial on and shows the intermediate screen with
        // the running total prevScore.
        lastWordScore = 0;
        GameManager.Instance.IsFinished = false;
        TutorialManager.Instance.OnContinue();
        tutorialIntermediate.showOnSubmitRound(prevScore);
    }

	string CountLatter()
	{
		// Returns the number of occupied tray slots as text, for example "5" when five slots hold
		// letters.
		int found = 0;
		foreach (LetterContainer container in tray)
		{
			//if letter is available put it in the list
			if (container.Occupied)
			{ 
				found += 1;
			}
		}

		return string.Empty + found;
	}

    public void shuffle()
    {
        // Shuffles the tray list with a Fisher-Yates pass, animates each letter, returns letters
        // that are not settled back to slots, then lets RepackTray rebuild the list and advances
        // the slide.
        int trayTotalSize = tray.Count;
        System.Random random = new System.Random();

        for (int i = 0; i < trayTotalSize; i++)
        {
            // Picks an index from i to n - 1. NextDouble is below 1, so the offset stays below n -
            // i. Example: n = 7, i = 2 and a draw of 0.5 give 2 + 2 = 4.
            int indexContainerToSwap = i + (int)(random.NextDouble() * (trayTotalSize - i));
            var temp = tray[indexContainerToSwap];
            tray[indexContainerToSwap] = tray[i];
            tray[i] = temp;
        }
        //Set the tween position in the grid view
        foreach (LetterContainer container in tray)
        {
            if (container.Occupied)
            {
                container.Letter.shuffleOnTray();
            }
        }

        foreach (var container in tray)
        {
            //container is full
            if (!container.Occupied) continue;

            // A slot with more than one child, or an empty slot that still has a child, holds a
            // letter that is not settled in place; that letter is sent to container through
            // returnToTray.
            foreach (var otherContainer in tray)
            {
                if (otherContainer.Occupied && otherContainer.transform.childCount > 1)
                {
                    otherContainer.transform.GetChild(0).GetComponent<Letter>().returnToTray(container);
                }
                //if otherContainer is empty and the parent contain letter then, its temporary parent 
                else if (!otherContainer.Occupied && otherContainer.transform.childCount > 0)
                {
                    otherContainer.Letter.returnToTray(container);
                }
            }
        }

        // RepackTray moves empty slots last and rebuilds tray from TileParent's sibling order.
        RepackTray();
		slide6.NextSubSlide();
    }

    public void trayMoveAllLetters(int indexOfContainer)
    {
        // Frees the slot at indexOfContainer by shifting letters one step toward the nearest empty
        // slot. The left side is searched first, and a slot on the right wins only if it is
        // strictly closer; lastIndexOfEmptyContainer stays 0 when neither side finds one. Example:
        // slots 1 and 5 empty and index 3: the left gap is 2 away and the right one is not closer,
        // so the letters in 2 and 3 move to 1 and 2.
        int lastIndexOfEmptyContainer = 0;

        int lowestDifference = 100;

        int lowestDifferenceLeft = 100;

        for (var l = indexOfContainer; l > -1; l--)
        {
            LetterContainer emptyContainerLeft = tray[l];
            if (emptyContainerLeft != null && !emptyContainerLeft.Occupied)
            {
                lastIndexOfEmptyContainer = l;
                lowestDifferenceLeft = indexOfContainer - l;
                break;
            }
        }

        for (var r = indexOfContainer; r < tray.Count; r++)
        {
            LetterContainer emptyContainerRight = tray[r];
            if (emptyContainerRight != null && !emptyContainerRight.Occupied)
            {
                lowestDifference = r - indexOfContainer;

                if (lowestDifference < lowestDifferenceLeft)
                {
                    lastIndexOfEmptyContainer = r;
                    break;
                }
            }

        }

        if (lastIndexOfEmptyContainer > indexOfContainer)
        {
            // Shifts right, starting next to the gap and working backwards, so each letter moves
            // into a slot already emptied; i + 1 must stay below TOTAL_PLACES.
            for (int i = lastIndexOfEmptyContainer - 1; i >= indexOfContainer; i--)
            {
                if (i < 0)
                {
                    break;
                }
                else if (i > -1 && i < GameManager.TOTAL_PLACES - 1)
                {
                    Letter containerLetter = tray[i].Letter;
                    containerLetter.returnToTray(tray[i + 1]);
                }
            }
        }
        else
        {
            // Shifts left, starting just past the gap and working forwards, so each destination
            // has just been vacated.
            for (int i = lastIndexOfEmptyContainer + 1; i <= indexOfContainer; i++)
            {
                if (i > -1 && i < GameManager.TOTAL_PLACES)
                {
                    Letter containerLetter = tray[i].Letter;
                    containerLetter.returnToTray(tray[i - 1]);
                }
            }
        }
    }

	public void deleteSingleLetter()
    {
        // Sends every board-state letter back to the first free tray slot, restores its tray look
        // and clears its order, then advances the slide. Locked letters are not touched.
        foreach (Letter letter in alphabet)
        {
            if (letter.State == Letter.letterState.board)
            {
                foreach (LetterContainer container in tray)
                {
                    if (!container.Occupied)
                    {
                        letter.returnToTray(container);
                        letter.State = Letter.letterState.plate;
                        letter.Order = -1;

                        letter.GetComponent<Image>().sprite = tileSprite;
                        letter.GetComponent<Image>().color = Color.white;
                        break;
                    }
                }
            }
        }
        slide6.NextSubSlide();

    }

    public void clearTray(){
	    // Destroys whatever sits under each tray slot; it does not change alphabet, tray or the
	    // Occupied flags.
	    for (int i = 0; i < TileParents.Length; i++)
	    {
	        if (TileParents[i] != null)
	        {
	            Clear(TileParents[i]);
	        }
	    }
	}

    public void reverse()
    {
        // Undoes the last locked batch: letters with Order currentOrder - 1, except those colored
        // PrevRoundLetter, go back to free tray slots with the tray look. It runs only after at
        // least one batch was locked and while the total is above zero, and it resets the whole
        // total and the word score to zero.
        Debug.Log("curent order : "+currentOrder+"  prevScore : "+prevScore + "   prevRoundScore : "+prevRoundScore);
        if (currentOrder > 0 && prevScore > 0)
        {
            foreach (Letter letter in alphabet)
            {
                if (letter.State == Letter.letterState.Laterchecked && letter.Order == currentOrder - 1 && letter.GetComponent<Image>().color != GameDataManager.Instance.PrevRoundLetter)
                {
                    foreach (LetterContainer container in tray)
                    {
                        if (!container.Occupied)
                        {
                            letter.returnToTray(container);
                            letter.State = Letter.letterState.plate;
                            letter.Order = -1;

                            letter.GetComponent<Image>().sprite = tileSprite;
                            letter.GetComponent<Image>().color = Color.white;
                            break;
                        }
                    }
                }
            }
            
            Debug.Log("curent order : "+currentOrder);
            prevScore = 0;
            lastWordScore = 0;
            SetScores();
            slide6.NextSubSlide();
        }
    }

    public void SetScores()
    {
        // Shows the running total in both Scoretxt and NoDiceText and the score of the last pass
        // in WordScoretxt.
        Scoretxt.text = string.Empty + prevScore;
        WordScoretxt.text = string.Empty + lastWordScore;
        NoDiceText.text = string.Empty + prevScore;
        Turntxt.text = AllString.TURN + 1;
    }

    public void placeUnCheckLetters()
    {
        // For the first five tray slots, moves each slot's letter onto a random board cell as an
        // already locked letter. Any letter already in that cell is destroyed and dropped from
        // alphabet, a new tile is built with the tray letter's text, and the tray tile is
        // destroyed. A "*" in the text makes the new tile a joker with no score. Requires at least
        // five tray slots.
        string[] cellIndexes = new string[5];

        for (int i = 0; i < cellIndexes.Length; i++)
        {
            // Range with int arguments excludes the maximum, so the index falls from 0 through
            // 223; two slots can draw the same cell.
            cellIndexes[i] = UnityEngine.Random.Range(0, 224).ToString();

            // Empty slots keep their random index but place nothing.
            if (tray[i].Letter == null || tray[i].Letter.latterText.text.Equals(string.Empty))
            {
                continue;
            }

            var container = grid[int.Parse(cellIndexes[i])];

            if (container.transform.childCount > 0)
            {

                for (int j = 0; j < alphabet.Count; j++)
                {
                    Letter letter = alphabet[j];
                    if (container.Value.Equals(letter.gameObject.GetComponentInParent<LetterContainer>().Value))
                    {
                        alphabet.RemoveAt(j);
                    }
                }

                Clear(container.transform);
            }

            //place tile on tray
            GameObject tileToTray = Instantiate(TilePrefab);
            Letter newLetter = tileToTray.GetComponent<Letter>();

            tileToTray.GetComponent<Image>().sprite = charSprite;
            tileToTray.GetComponent<Image>().color = GameDataManager.Instance.TrayColor;
            tileToTray.transform.SetParent(container.gameObject.transform, false);
            string value = tray[i].Letter.latterText.text;
            tray[i].Occupied = false;
            alphabet.Remove(tray[i].Letter);
            // Destroy is deferred to the end of the frame, but the slot is marked empty and
            // unlinked at once, so later code sees it as free.
            Destroy(tray[i].transform.GetChild(0).gameObject);
            tray[i].Letter = null;


            newLetter.latterText.text = value;
            newLetter.ScoreText.text = string.Empty + getScoreForLetter(value);

            string withoutAst = value.Replace("*", string.Empty);

            if (!value.Equals(withoutAst))
            {
                value = withoutAst;
                newLetter.latterText.text = value;
                newLetter.ScoreText.text = string.Empty;
                newLetter.TheJoker = true;
            }

            newLetter.Value = value;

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
}
