/*
 * Holds shared state for one game: scene references, scores, turn, finish flag, word list and
 * board data, plus static constants for board size, letter counts, bonuses and square tags. Other
 * code reaches it through the static Instance that Awake sets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using SimpleJSON;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Null until some GameManager's Awake has run; after that it points at the most recently
    /// awakened one.
    /// </summary>
    public static GameManager Instance;
    public Transform DragParent;
    public Image bg;
    public static int CONTAINERS = 15;
    public static int BOARDCENTER = 112;
    public static string JOKERCHAR = "*";
    public static string GAMEOVER = "Game Over";
    /// <summary>
    /// These statics are not readonly, so any code can reassign them at runtime.
    /// </summary>
    public static string Plank = "Plank", DL = "DL", TL = "TL", DW = "DW", TW = "TW", ST = "ST";
    public static int TOTAL_LETTERS = 20;
    public static int TOTAL_PLACES = 20;
    public static int TRAYS = 10;
    public static int BONUS = 40;
    public static int BONUS_EASY = 40;
    public static int BONUS_EASY_100 = 20;
    public static int BONUS_XPLUS = 10;
    public Board board;
    public RuleValidator ruleValidator;
    public JokerPopup jokerPopup;
    public string Latter;

    public enum BoardType
    {
        standard,
        random
    }

    public SimpleJSON.JSONNode BoardLayout;
    public bool IsForTutorial;
    public int gameChatCount;
    public string boardId;
    public int GameScore, GameTurn, totalPlayers;
    public List<CheckWordModel> CurrectWordList = new List<CheckWordModel>();
    public bool IsFinished;
    public BoardType boardType;
    public JSONClass BoardData = new JSONClass();

    public string GameType = string.Empty;
    public string gameId = string.Empty;

    private void Awake()
    {
        // No existing instance is checked, so a second GameManager replaces the reference.
        Instance = this;
    }
}
