using UnityEngine;
using SimpleJSON;

/// <summary>
/// The player's games, inside NavigationDrawer.menu: one GameListBtnItems row per game from
/// getNewgames. While the list is open it refreshes itself on a timer; the other panels stop that
/// timer with CancelInvoke.
/// </summary>
public class GameListPopup : MonoBehaviour
{
    public static GameListPopup Instance;

    public Transform content;
    public GameObject GameRowPrefab;
    public GameObject CloseBtn;
    public GameObject RefreshingText;

    // Seconds between two refreshes while the list stays open.
    const float RefreshTime = 10f;

    // PlayerStateId of the game being opened, kept while its contest rounds load.
    private string openStateId = string.Empty;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// First open of the menu. The close button returns to a board, so it shows only once a board
    /// has been opened.
    /// </summary>
    public void Show()
    {
        CloseBtn.SetActive(!string.IsNullOrEmpty(GameManager.Instance.boardId));
        OnShow();
    }

    /// <summary>
    /// Reloads the list without the loading screen; RefreshingText shows until the answer.
    /// </summary>
    public void OnShow()
    {
        CancelInvoke();
        RefreshingText.SetActive(true);
        APIManager.Instance.needLoadingScreen = false;
        APIManager.Instance.GetGames(OnGetGames);
    }

    void OnGetGames(JSONNode data)
    {
        RefreshingText.SetActive(false);
        Utilitties.Clear(content);
        for (int i = 0; i < data.Count; i++)
        {
            GameObject row = Instantiate(GameRowPrefab);
            row.transform.SetParent(content, false);
            row.GetComponent<GameListBtnItems>().Init(data[i]);
        }
        // One Invoke per answer rather than InvokeRepeating, so an answer that arrives after the
        // list was left plans nothing.
        if (gameObject.activeInHierarchy)
        {
            Invoke("OnShow", RefreshTime);
        }
    }

    public void OnCloseClick()
    {
        CancelInvoke();
        NavigationDrawer.Instance.Hide();
    }

    /// <summary>
    /// Opens a row's game: the board when it is the player's turn (state 1), else its scores.
    /// A contest game first loads its rounds for the scores screen's countdown.
    /// </summary>
    public void OpenGame(JSONNode game)
    {
        CancelInvoke();
        GameManager.Instance.gameId = game["GameId"].Value;
        GameManager.Instance.boardId = game["BoardId"].Value;
        PlayerPrefs.SetString("GameId", GameManager.Instance.gameId);
        GameScreen.Instance.ChatCountMenu.text = string.Empty;
        openStateId = game["PlayerStateId"].Value;

        string contestId = game["ContestId"].Value;
        GameDataManager.Instance.isFromContestGame = contestId != string.Empty;
        if (GameDataManager.Instance.isFromContestGame)
        {
            GameDataManager.Instance.currentContestId = contestId;
            APIManager.Instance.GetContestDetails(contestId, OnGetContestRounds);
        }
        else
        {
            ShowOpenedGame();
        }
    }

    void OnGetContestRounds(JSONNode data)
    {
        GameDataManager.Instance.CurrentContestRoundInfo = data[0]["ContestRound"];
        ShowOpenedGame();
    }

    void ShowOpenedGame()
    {
        if (openStateId.Equals("1"))
        {
            APIManager.Instance.GetBoard(GameManager.Instance.gameId, OnGetBoard);
        }
        else
        {
            NavigationDrawer.Instance.ShowCurrentGame(openStateId.Equals("3"));
        }
    }

    void OnGetBoard(JSONNode data)
    {
        if (RuleValidator.Instance.WaitingLabelText.activeSelf)
        {
            RuleValidator.Instance.WaitingLabelText.SetActive(false);
        }
        GameScreen.Instance.HeaderBar.SetActive(true);
        GameScreen.Instance.BottomBar.SetActive(true);
        NavigationDrawer.Instance.Hide();
        RuleValidator.Instance.OnAPIGetBoard(data);
    }

    void OnDisable()
    {
        CancelInvoke();
    }
}
