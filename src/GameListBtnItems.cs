using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

/// <summary>
/// One row of the game list: type, opponents and whose turn it is. Tapping opens the game,
/// holding it (GameUsersView) shows the opponents; invitations can be accepted or refused and
/// ended games deleted.
/// </summary>
public class GameListBtnItems : MonoBehaviour
{
    public Text GameTypeTxt;
    public Text OpponentsTxt;
    public Text TurnTxt;
    public Button GameBtn;
    public Button AcceptBtn;
    public Button RejectBtn;
    public Button DeleteBtn;

    private JSONNode game;
    private string playerStateId = string.Empty;

    /// <summary>
    /// Fills the row from one getNewgames entry and wires its buttons.
    /// </summary>
    public void Init(JSONNode data)
    {
        game = data;
        playerStateId = data["PlayerStateId"].Value;

        GameTypeTxt.text = data["GameType"].Value;
        if (data["ContestId"].Value != string.Empty)
        {
            GameTypeTxt.text += " - " + AllString.CONTEST;
        }
        OpponentsTxt.text = data["Opponents"].Value != string.Empty ? data["Opponents"].Value : AllString.SOLOGAME;
        TurnTxt.text = StateText(data["Turn"].Value);

        AcceptBtn.gameObject.SetActive(playerStateId.Equals("4"));
        RejectBtn.gameObject.SetActive(playerStateId.Equals("4"));
        DeleteBtn.gameObject.SetActive(playerStateId.Equals("3") || playerStateId.Equals("5"));

        GameBtn.onClick.AddListener(OnGameClick);
        AcceptBtn.onClick.AddListener(OnAcceptClick);
        RejectBtn.onClick.AddListener(OnRejectClick);
        DeleteBtn.onClick.AddListener(OnDeleteClick);
    }

    string StateText(string turn)
    {
        switch (playerStateId)
        {
            case "1":
                return "Jouw beurt - ronde " + turn;
            case "2":
                return "Wachten op tegenstanders";
            case "3":
                return "Afgelopen";
            case "4":
                return "Uitnodiging";
            default:
                return "Gestopt";
        }
    }

    void OnGameClick()
    {
        // An invitation is answered with its own buttons before the game can be opened.
        if (!playerStateId.Equals("4"))
        {
            GameListPopup.Instance.OpenGame(game);
        }
    }

    void OnAcceptClick()
    {
        APIManager.Instance.AcceptRequest(game["BoardId"].Value, OnAnswered);
    }

    void OnRejectClick()
    {
        APIManager.Instance.RejectRequest(game["BoardId"].Value, game["GameId"].Value, OnAnswered);
    }

    void OnDeleteClick()
    {
        APIManager.Instance.DeleteGame(game["BoardId"].Value, game["GameId"].Value, playerStateId, OnAnswered);
    }

    void OnAnswered(JSONNode data)
    {
        GameListPopup.Instance.OnShow();
    }

    public void ShowOpponentPopup()
    {
        string opponents = game["Opponents"].Value;
        if (opponents.Length > 0)
        {
            ScreenManager.Instance.ShowBoardOpponentPopup(opponents, ScreenManager.Instance.BoardOpponentPopup.transform.position.x, transform.position.y);
        }
    }

    public void HideOpponentPopup()
    {
        ScreenManager.Instance.BoardOpponentPopup.gameObject.SetActive(false);
    }
}
