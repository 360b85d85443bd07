using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

/// <summary>
/// One player's row on the score screen: name and place (gameList), total, photo and one row per
/// round with that round's score. The viewer's own rounds can be tapped to look at the board as it
/// stood after that round, read-only.
/// </summary>
public class childexpandable : MonoBehaviour
{
    public Text gameList;
    public Text TotalScoreTxt;
    public Image ProfilePic;
    public string photoURl;
    public Transform RoundContent;
    // Root: a Text (the round's score) and a Button.
    public GameObject RoundPrefab;

    public IEnumerator DownloadImages()
    {
        return new LoadImageFromServer().Download(photoURl, (Sprite sprite) =>
        {
            ProfilePic.sprite = sprite != null ? sprite : GameDataManager.Instance.DefaultUserSprite;
        });
    }

    /// <summary>
    /// Adds the rounds of users[index]; only the first stopIndex rounds (the viewer's own count)
    /// are shown, so nobody sees a round before having played it.
    /// </summary>
    public void initCurrentGame(List<UserScores> users, int index, int stopIndex, string playerStateId)
    {
        UserScores user = users[index];
        bool ownRow = user.userId == APIManager.Instance.userId;
        for (int j = 0; j < user.Scores.Count && j < stopIndex; j++)
        {
            GameObject round = Instantiate(RoundPrefab);
            round.transform.SetParent(RoundContent, false);
            round.GetComponent<Text>().text = "Ronde " + (j + 1) + ": " + user.Scores[j]["Score"].AsInt;
            if (ownRow)
            {
                string turn = (j + 1).ToString();
                round.GetComponent<Button>().onClick.AddListener(() => { APIManager.Instance.GetRoundBoard(GameManager.Instance.boardId, turn, OnRoundBoard); });
            }
        }
    }

    /// <summary>
    /// Shows the round's board without the game's bars; InterMediatePopup.OnCloseIntermediateBoard
    /// brings the bars and the scores back.
    /// </summary>
    void OnRoundBoard(JSONNode data)
    {
        GameScreen.Instance.HeaderBar.SetActive(false);
        GameScreen.Instance.BottomBar.SetActive(false);
        RuleValidator.Instance.OnAPIRoundBoard(data);
        InterMediatePopup.Instance.OnHideCurrentGame();
    }
}
