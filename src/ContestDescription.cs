using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A contest's details: name, dates, description, game type and one ContestRoundInfo row per
/// round. Opened from the contest list it also offers to join; from a contest game it does not.
/// </summary>
public class ContestDescription : MonoBehaviour
{
    public static ContestDescription Instance;

    public Text NameTxt;
    public Text DateTxt;
    public Text DescriptionTxt;
    public Text GameTypeTxt;
    public Transform RoundContent;
    public GameObject RoundPrefab;
    public GameObject JoinBtn;

    private Contest contest;

    void Awake()
    {
        Instance = this;
    }

    public void ShowContestDescription(Contest c, bool fromGame)
    {
        contest = c;
        NameTxt.text = c.ContestName;
        DateTxt.text = c.StartDate + " - " + c.EndDate;
        DescriptionTxt.text = c.Description;
        GameTypeTxt.text = c.GameType;
        JoinBtn.SetActive(!fromGame);

        Utilitties.Clear(RoundContent);
        for (int i = 0; i < c.ContestRound.Count; i++)
        {
            ContestRoundData round = new ContestRoundData();
            round.roundTitle = "Ronde " + (i + 1);
            round.StartTime = c.ContestRound[i]["StartDate"].Value;

            GameObject row = Instantiate(RoundPrefab);
            row.transform.SetParent(RoundContent, false);
            row.GetComponent<ContestRoundInfo>().Init(round);
        }
    }

    public void OnJoinClick()
    {
        ContestPopup.Instance.JoinContest(contest.GameTypeId, contest.ContestId);
    }

    public void OnCloseClick()
    {
        gameObject.SetActive(false);
    }
}
