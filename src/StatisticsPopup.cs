/*
 * Slides the statistics list in from the left, then requests statistics and rebuilds the list from
 * the reply. The reply is an array of groups. Each non-empty group gets a title chosen by its
 * index, a header grid, and one set of cells per entry in that grid. Group 0 has four columns and
 * no rank; every other group has five columns including rank. The list is cleared before each
 * rebuild and again when the object is disabled.
 */
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class StatisticsPopup : MonoBehaviour
{
    public static StatisticsPopup Instance;
    public Transform parent;
    public GameObject LabelTextPrefab;
    public GameObject ParentTextPrefab;
    public GameObject GridLayoutPrefab;
    public GameObject LinePrefab;

    void Awake()
    {
        Instance = this;
    }
    public void ShowStatisticsPopup()
    {
        // Places the list one full width to the left, for example at x = -300 for a width of 300,
        // then tweens it to x = 0 over 0.25 s. The data request waits until the slide has
        // finished.
        NavigationDrawer.Instance.StatisticsList.anchoredPosition = new Vector3(-NavigationDrawer.Instance.StatisticsList.sizeDelta.x, NavigationDrawer.Instance.StatisticsList.anchoredPosition.y);
        LeanTween.move(NavigationDrawer.Instance.StatisticsList, new Vector3(0, NavigationDrawer.Instance.StatisticsList.anchoredPosition.y), 0.25f).setOnComplete(OnShow);
    }

    void OnShow()
    {
        APIManager.Instance.GetStatistic(OnGetStatistics);
    }

    void OnGetStatistics(JSONNode data)
    {
        // Destroy is deferred, so the old children stay until the end of the frame while the new
        // ones are appended.
        Clear(parent);
        if (data.Count > 0)
        {
           
            for (int i = 0; i < data.Count; i++)
            {
                // Empty groups are skipped, but the title still comes from the index i, so
                // skipping a group never shifts the titles of later groups.
                if (data[i].Count == 0) continue;
                // Sets the top offset to 0 on each pass, which keeps the content's top edge on its
                // top anchor.
                parent.GetComponent<RectTransform>().offsetMax = new Vector2(parent.GetComponent<RectTransform>().offsetMax.x, 0);
                GameObject info = Instantiate(ParentTextPrefab);
                StatisticsLabelText labelInfo = info.GetComponent<StatisticsLabelText>();
                info.transform.SetParent(parent, false);
                // Indexes 0 to 10 map to fixed titles. A group at index 11 or higher keeps the
                // prefab's own label text.
                if (i == 0)
                {
                    labelInfo.labelTxt.text = AllString.TOTAL;
                }
                else if (i == 1)
                {
                    labelInfo.labelTxt.text = AllString.FIVEXTWENTY;
                }
                else if (i == 2)
                {
                    labelInfo.labelTxt.text = AllString.TENXTEN;
                }
                else if (i == 3)
                {
                    labelInfo.labelTxt.text = AllString.XPLUS;
                }
                else if (i == 4)
                {
                    labelInfo.labelTxt.text = AllString.FIVEXTWENTYPLUS;
                }
                else if (i == 5)
                {
                    labelInfo.labelTxt.text = AllString.TENXTENPLUS;
                }
                else if (i == 6)
                {
                    labelInfo.labelTxt.text = AllString.THREEXTWENTYMINI;
                }
                else if (i == 7)
                {
                    labelInfo.labelTxt.text = AllString.THREEXTENMINI;
                }
                else if (i == 8)
                {
                    labelInfo.labelTxt.text = AllString.FIVEXTWENTYMINI;
                }
                else if (i == 9)
                {
                    labelInfo.labelTxt.text = AllString.TENXTENMINI;
                }
                else if (i == 10)
                {
                    labelInfo.labelTxt.text = AllString.XPLUSMINI;
                }
                GameObject headerGrid = Instantiate(GridLayoutPrefab);
                headerGrid.transform.SetParent(parent, false);
                // The first header cell is empty and sits above the name column.
                GameObject NameText = Instantiate(LabelTextPrefab);
                NameText.transform.SetParent(headerGrid.transform, false);
                NameText.GetComponent<Text>().text = string.Empty;
                NameText.GetComponent<Text>().alignment = TextAnchor.UpperLeft;

                GameObject wonText = Instantiate(LabelTextPrefab);
                wonText.transform.SetParent(headerGrid.transform, false);
                wonText.GetComponent<Text>().text = AllString.WON;

                GameObject drawText = Instantiate(LabelTextPrefab);
                drawText.transform.SetParent(headerGrid.transform, false);
                drawText.GetComponent<Text>().text = AllString.DRAW;

                GameObject lostText = Instantiate(LabelTextPrefab);
                lostText.transform.SetParent(headerGrid.transform, false);
                lostText.GetComponent<Text>().text = AllString.LOST;

                // The rank cell is always created. For group 0 it is destroyed instead of being
                // added, and each grid's column count matches the number of cells per entry.
                GameObject rankText = Instantiate(LabelTextPrefab);
                if (i != 0)
                {
                    rankText.transform.SetParent(headerGrid.transform, false);
                    rankText.GetComponent<Text>().text = AllString.RANK;
                    headerGrid.GetComponent<GridLayoutGroup>().constraintCount = 5;
                }
                else
                {
                    headerGrid.GetComponent<GridLayoutGroup>().constraintCount = 4;
                    Destroy(rankText);
                }

                // Passing i lets addChildData make the same rank decision, so the data cells line
                // up under the header.
                addChildData(data[i], headerGrid.transform, i);
            }
        }
    }

    /// <summary>
    /// Adds name, won, draw and lost cells for each entry, plus a rank cell when row is not 0. The
    /// grid's column constraint wraps these cells into rows.
    /// </summary>
    private void addChildData(JSONNode data, Transform grid, int row)
    {
        for (int i = 0; i < data.Count; i++)
        {
            GameObject NameText = Instantiate(LabelTextPrefab);
            NameText.transform.SetParent(grid, false);
            StatisticsLabelText nameTxt = NameText.GetComponent<StatisticsLabelText>();
            nameTxt.labelTxt.text = data[i]["FirstName"].Value;
            nameTxt.labelTxt.alignment = TextAnchor.UpperLeft;

            GameObject wonT = Instantiate(LabelTextPrefab);
            wonT.transform.SetParent(grid, false);
            StatisticsLabelText wonTxt = wonT.GetComponent<StatisticsLabelText>();
            wonTxt.labelTxt.text = data[i]["Won"].Value;

            GameObject drawT = Instantiate(LabelTextPrefab);
            drawT.transform.SetParent(grid, false);
            StatisticsLabelText drawTxt = drawT.GetComponent<StatisticsLabelText>();
            drawTxt.labelTxt.text = data[i]["Draw"].Value;

            GameObject lostT = Instantiate(LabelTextPrefab);
            lostT.transform.SetParent(grid, false);
            StatisticsLabelText lostTxt = lostT.GetComponent<StatisticsLabelText>();
            lostTxt.labelTxt.text = data[i]["Lost"].Value;

            if (row != 0)
            {
                GameObject rankText = Instantiate(LabelTextPrefab);
                rankText.transform.SetParent(grid, false);
                StatisticsLabelText rankTxt = rankText.GetComponent<StatisticsLabelText>();
                rankTxt.labelTxt.text = data[i]["Rank"].Value;
            }
        }
    }

    public void Hide()
    {
        NavigationDrawer.Instance.HideStatisticsList();
    }
    void Clear(Transform parent)
    {
        // Removes every child, unlike the Clear in CreateGameNew, which keeps the first child.
        foreach (Transform child in parent)
        {
            GameObject.Destroy(child.gameObject);
        }
    }
    /// <summary>
    /// Clearing on disable means the list starts empty each time it reopens, until the new reply
    /// arrives.
    /// </summary>
    void OnDisable()
    {
        Clear(parent);
    }

}
