/*
 * Defines the serializable shape of the user-statistics reply and a screen that fetches it again
 * each time it is enabled. The reply node is turned back into a JSON string and parsed with
 * JsonUtility into AchievementModel. Old rows are then cleared and one achievement row is
 * instantiated under parent for each item.
 */
using System;
using UnityEngine;

[Serializable]
public class AchievementItemModel
{
    public string GameType;
    public string Category;
    public string AverageScore;
    public int HighWordScore;
    public int HighRoundScore;
    public int HighScore;
}

[Serializable]
public class AchievementModel
{
    /// <summary>
    /// JsonUtility fills this from a top-level "data" array, and item field names must match the
    /// reply's keys exactly.
    /// </summary>
    public AchievementItemModel[] data;
}

public class achievementScreen : MonoBehaviour
{
    public GameObject achievementPrefab;
    public GameObject dividerPrefab;
    public Transform parent;

    private AchievementModel achievementModel;

    public void OnEnable()
    {
        APIManager.Instance.GetUserStatistic(OnGetUserStatistic);
    }

    private void OnGetUserStatistic(SimpleJSON.JSONNode data)
    {
        // Clearing happens when the reply arrives, not on enable, so old rows stay visible while
        // the request is pending.
        Clear(parent);

        achievementModel = JsonUtility.FromJson<AchievementModel>(data.ToString());

        if (achievementModel.data.Length > 0)
        {
            for (int i = 0; i < achievementModel.data.Length; i++)
            {
                GameObject go = Instantiate(achievementPrefab);
                Achievement achievement = go.GetComponent<Achievement>();
                // Passing false keeps the prefab's local layout instead of its world position.
                go.transform.SetParent(parent, false);
                achievement.Init(achievementModel.data[i]);
            }
        }
    }

    private void Clear(Transform parent)
    {
        foreach (Transform child in parent)
        {
            Destroy(child.gameObject);
        }
    }
}
