/*
 * Opens an add-player popup on request. Each time the object is enabled it asks the API manager
 * for the friend list, and the reply is only logged.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

public class AddPlayer : MonoBehaviour {

    public GameObject AddplayerPopUp;
    public List<GameType> GameTypeData = new List<GameType>();

    private void OnEnable()
    {
        // This runs on every enable, so reopening the panel sends the request again.
        APIManager.Instance.FriendList(OnAPIFriendList);
    }
    void Update () {

    }

    public void Addplayer()
    {
        AddplayerPopUp.SetActive(true);
    }
    public void ClosePopUp()
    {
        this.gameObject.SetActive(false);
    }
    public void OnAPIFriendList(JSONNode data)
    {
        Debug.Log(data.ToString());
    }
}
