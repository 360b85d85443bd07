using System;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

/// <summary>
/// The contest list: one row per contest with its name and dates. Tapping a row shows its
/// details (ContestDescription); the row's join button enters the contest, which creates a game
/// for it, and returns to the game list.
/// </summary>
public class ContestPopup : MonoBehaviour
{
    public static ContestPopup Instance;

    public Transform content;
    // Root: a Text (name and dates) and a Button (details); child 0: the join Button.
    public GameObject ContestRowPrefab;
    public GameObject ContestDetailPopup;

    void Awake()
    {
        Instance = this;
    }

    public void ShowContestPopup()
    {
        RectTransform panel = NavigationDrawer.Instance.ContestList;
        panel.anchoredPosition = new Vector3(-panel.sizeDelta.x, panel.anchoredPosition.y);
        LeanTween.move(panel, new Vector3(0f, panel.anchoredPosition.y), 0.25f).setOnComplete(OnShow);
    }

    void OnShow()
    {
        APIManager.Instance.GetContest(OnGetContestList);
    }

    void OnGetContestList(JSONNode data)
    {
        Utilitties.Clear(content);
        for (int i = 0; i < data.Count; i++)
        {
            JSONNode contest = data[i];
            GameObject row = Instantiate(ContestRowPrefab);
            row.transform.SetParent(content, false);
            row.GetComponent<Text>().text = contest["Name"].Value + "\n" + ShortDate(contest["StartDate"].Value) + " - " + ShortDate(contest["EndDate"].Value);
            row.GetComponent<Button>().onClick.AddListener(() => { APIManager.Instance.GetContestDetails(contest["Id"].Value, OnGetContestDetails); });

            Button joinBtn = row.transform.GetChild(0).GetComponent<Button>();
            joinBtn.gameObject.SetActive(!contest["IsJoined"].Value.Equals("1"));
            joinBtn.onClick.AddListener(() => { JoinContest(contest["GameTypeId"].Value, contest["Id"].Value); });
        }
    }

    string ShortDate(string date)
    {
        return Convert.ToDateTime(date).ToString("dd/MM/yy");
    }

    void OnGetContestDetails(JSONNode data)
    {
        Contest contest = new Contest();
        contest.ContestName = data[0]["Name"].Value;
        contest.ContestId = data[0]["Id"].Value;
        contest.StartDate = ShortDate(data[0]["StartDate"].Value);
        contest.EndDate = ShortDate(data[0]["EndDate"].Value);
        contest.Description = data[0]["Description"].Value;
        contest.GameTypeId = data[0]["GameTypeId"].Value;
        for (int i = 0; i < GameDataManager.Instance.GameTypeData.Count; i++)
        {
            if (GameDataManager.Instance.GameTypeData[i].Id.Equals(contest.GameTypeId))
            {
                contest.GameType = GameDataManager.Instance.GameTypeData[i].Name;
                break;
            }
        }
        contest.ContestRound = data[0]["ContestRound"].AsArray;
        ContestDetailPopup.SetActive(true);
        ContestDescription.Instance.ShowContestDescription(contest, false);
    }

    /// <summary>
    /// Enters a contest; the server answers with the contest game's id, which then shows in the
    /// game list.
    /// </summary>
    public void JoinContest(string gameTypeId, string contestId)
    {
        APIManager.Instance.PurchaseContest(gameTypeId, contestId, OnPurchaseContest);
    }

    void OnPurchaseContest(JSONNode data)
    {
        ContestDetailPopup.SetActive(false);
        OnCloseClick();
    }

    public void OnCloseClick()
    {
        NavigationDrawer.Instance.HideContestList();
        NavigationDrawer.Instance.ShowGameList();
    }
}
