/*
 * Runs a slide-in friend search screen in two modes, chosen by
 * GameDataManager.Instance.isFromCreatGame. Showing slides the menu in, then clears rows and
 * fetches the friend list into friendsId; a search calls the API, turns the results, minus the
 * current user, into PlayerData and builds one PlayerInfo row per result. In create-game mode
 * toggles mark players for CreateGameNew's lists, synced by OnRefreshSearchData; otherwise
 * toggling a non-friend on asks to add them and Done sends every toggled id in one request. Hide
 * clears rows, lists and the search text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SearchFriendScreen : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recently awakened instance.
    /// </summary>
    public static SearchFriendScreen Instance;

    public InputField searchInputField;
    public GameObject Player;
    public RectTransform Parent;
    public List<Info> PlayerData = new List<Info>();
    public List<PlayerInfo> PlayerInfoData = new List<PlayerInfo>();
    /// <summary>
    /// Ids from the latest friend list, checked by CreateList and OnPlayerSelect. An empty reply
    /// zeroes its entries instead of shrinking it, so old slots remain as id 0.
    /// </summary>
    public int[] friendsId;

    public GameObject addFriendOpponentPopup;

    /// <summary>
    /// Id of the player awaiting confirmation, as a string, written by OnPlayerSelect and read by
    /// OnAddFriend and AddFriendReject.
    /// </summary>
    private string addFriendId = string.Empty;
    /// <summary>
    /// Ids added as friends since the screen was last shown; OnShow empties it.
    /// </summary>
    private List<string> userAdded = new List<string>();

    private void Awake()
    {
        Instance = this;
    }

    public void ShowSearchFriend()
    {
        NavigationDrawer.Instance.SearchFriendMenu.gameObject.SetActive(true);
        // Places the menu one width left of x 0, so the tween below slides it in from the left.
        NavigationDrawer.Instance.SearchFriendMenu.anchoredPosition = new Vector3(-NavigationDrawer.Instance.SearchFriendMenu.sizeDelta.x, NavigationDrawer.Instance.SearchFriendMenu.anchoredPosition.y);

        // OnShow runs only after the 0.25 second slide finishes.
        LeanTween.move(NavigationDrawer.Instance.SearchFriendMenu, new Vector3(0, NavigationDrawer.Instance.SearchFriendMenu.anchoredPosition.y), 0.25f).setOnComplete(OnShow);
    }

    // get called after screen is open
    private void OnShow()
    {
        Clear(Parent);
        userAdded.Clear();
        // friendsId changes only when this reply arrives, so rows built before then are checked
        // against the previous ids.
        APIManager.Instance.FriendList(OnGetFriendList);
    }

    private void OnGetFriendList(SimpleJSON.JSONNode data)
    {
        // Example: a reply with ids 4 and 9 gives friendsId {4, 9}.
        if (data.Count > 0)
        {
            friendsId = new int[data.Count];
            for (int i = 0; i < data.Count; i++)
            {
                friendsId[i] = data[i]["Id"].AsInt;
            }
        }
        else
        {
            if (friendsId.Length > 0)
            {
                Array.Clear(friendsId, 0, friendsId.Length);
            }
        }
    }

    private void Update()
    {
        // Pressing Return runs the same search as the search button.
        if (Event.current != null)
        {
            Event ev = Event.current;
            if (ev.keyCode == KeyCode.Return)
            {
                OnButtonSearch();
            }
        }
    }

    // Search button press
    public void OnButtonSearch()
    {
        Debug.Log("Onsearch");
        // Old rows are cleared before the request, so a blank query leaves the list empty.
        Clear(Parent);

        string searchText = searchInputField.text.Trim();
        if (searchText != null && searchText.Length > 0)
        {
            APIManager.Instance.SearchFriend(searchText, OnAPISearchFriend);
        }
    }

    // get called when api search friend return
    private void OnAPISearchFriend(SimpleJSON.JSONNode data)
    {
        // Before PlayerData is replaced, pushes the current rows' toggle states into
        // CreateGameNew's lists so selections from the previous search are kept; outside
        // create-game mode this returns at once.
        OnRefreshSearchData();

        PlayerData.Clear();

        for (int i = 0; i < data.Count; i++)
        {
            // The signed-in user is left out of the results.
            if (data[i]["Id"].AsInt == APIManager.Instance.userId)
            {
                continue;
            }

            Info info = new Info();
            info.id = data[i]["Id"].AsInt;

            // A FirstName of the text "null" leaves info.name at its default.
            if (!data[i]["FirstName"].Value.Equals("null"))
            {
                info.name = data[i]["FirstName"].Value;
            }

            // An empty or "null" avatar gives an empty imageUrl, which CreateList takes as the cue
            // for the default sprite.
            if (!(data[i]["Avatar"].Value.Equals(string.Empty)) && !(data[i]["Avatar"].Value.Equals("null")))
            {
                info.imageUrl = APIManager.Instance.imageURl + data[i]["Avatar"].Value;
            }
            else
            {
                info.imageUrl = string.Empty;
            }

            PlayerData.Add(info);
        }

        CreateList();
    }

    // create player list
    private void CreateList()
    {
        Clear(Parent);
        PlayerInfoData.Clear();
        for (int i = 0; i < PlayerData.Count; i++)
        {
            Info player = PlayerData[i];
            GameObject go = Instantiate(Player);
            go.transform.SetParent(Parent, false);
            PlayerInfo playerInfo = go.GetComponent<PlayerInfo>();

            playerInfo.id = player.id;
            // Rows are built in PlayerData order, and OnRefreshSearchData reads PlayerData and
            // PlayerInfoData with the same index.
            playerInfo.index = i;
            playerInfo.playerNameTxt.text = player.name;
            
            playerInfo.PhotoUrl = player.imageUrl;

            if (playerInfo.PhotoUrl == string.Empty)
            {
                playerInfo.UserPhoto.sprite = GameDataManager.Instance.DefaultUserSprite;
            }
            else
            {
                LoadImageFromServer img = new LoadImageFromServer();
                // The photo loads asynchronously, run on this MonoBehaviour, and the row's
                // callback applies it.
                img.GetImage(this, playerInfo.PhotoUrl, playerInfo.OnImageDownloadComplete);
            }

            // In create-game mode a player already in GameUserData starts toggled on; otherwise an
            // existing friend's toggle is hidden.
            if (GameDataManager.Instance.isFromCreatGame)
            {
                if (CreateGameNew.Instance == null)
                {
                    // Without a CreateGameNew instance, building stops here: this row gets no
                    // listener, isn't added to PlayerInfoData, and later results get no rows.
                    return;
                }

                for (int j = 0; j < CreateGameNew.Instance.GameUserData.Count; j++)
                {
                    if (CreateGameNew.Instance.GameUserData[j].id == playerInfo.id)
                    {
                        // Set before the listener is added below, so this doesn't call
                        // OnPlayerSelect.
                        playerInfo.PlayerSelectToggle.isOn = true;
                        break;
                    }
                }
            }
            else
            {
                for (int j = 0; j < friendsId.Length; j++)
                {
                    if(friendsId[j] == playerInfo.id)
                    {
                        playerInfo.PlayerSelectToggle.gameObject.SetActive(false);
                        break;
                    }
                }
            }

            // The lambda captures this row's playerInfo, so each toggle reports its own id.
            playerInfo.PlayerSelectToggle.onValueChanged.AddListener((bool value) => { OnPlayerSelect(value, playerInfo.id); });
            PlayerInfoData.Add(playerInfo);
        }
    }

    /// <summary>
    /// Only turning a toggle on for a non-friend, outside create-game mode, asks for confirmation.
    /// The pending id stays in addFriendId until OnAddFriend or AddFriendReject reads it.
    /// </summary>
    private void OnPlayerSelect(bool isOn, int id)
    {
        if (isOn && !GameDataManager.Instance.isFromCreatGame)
        {
            bool isFriend = false;
            Debug.Log("add");

            // For an existing friend addFriendId is still updated, but no popup is shown.
            for (int i = 0; i < friendsId.Length; i++)
            {
                if (friendsId[i] == id)
                {
                    isFriend = true;
                    addFriendId = id.ToString();
                    break;
                }
            }

            if (!isFriend)
            {
                addFriendId = id.ToString();
                // OnAddFriend runs on the first button and AddFriendReject on the second.
                ScreenManager.Instance.ShowConfirm(AllString.POPUPTITLE, AllString.ADDASFRIEND, AllString.BUTTONJaa, AllString.BUTTONNee, OnAddFriend, AddFriendReject);
            }
        }
    }

    private void OnAddFriend()
    {
        Debug.Log("add friend : " + addFriendId);

        // An empty addFriendId means no player was chosen, so no request is sent.
        if (addFriendId.Length > 0)
        {
            APIManager.Instance.needLoadingScreen = false;
            APIManager.Instance.AddFriend(addFriendId, OnAddedFriend);
        }
    }

    private void OnAddedFriend(SimpleJSON.JSONNode data)
    {
        // The add-friend reply is read as a fresh friend list and replaces friendsId.
        OnGetFriendList(data);
        userAdded.Add(addFriendId);
    }

    private void AddFriendReject()
    {
        // Turns the declined player's toggle back off, which calls OnPlayerSelect with false and
        // so does nothing; if no row matches, Find returns null and this throws.
        PlayerInfoData.Find(p => p.id.ToString() == addFriendId).PlayerSelectToggle.isOn = false;
    }

    private void Clear(Transform parent)
    {
        // Destroy takes effect at the end of the frame, so the children still exist right after
        // this returns.
        foreach (Transform child in parent)
        {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Syncs each row's toggle into CreateGameNew's RandomGameUserData, GameUser and SearchedUser
    /// lists: an untoggled player loses its first entry in each list that holds it, and a toggled
    /// player found in none of them is appended to SearchedUser.
    /// </summary>
    public void OnRefreshSearchData()
    {
        int newData = 0;

        // Does nothing outside create-game mode or when no CreateGameNew instance exists.
        if (CreateGameNew.Instance == null || !GameDataManager.Instance.isFromCreatGame)
        {
            return;
        }

        for (int i = 0; i < PlayerInfoData.Count; i++)
        {
            // Example: player 7 toggled on and in no list keeps newData 1 and is added to
            // SearchedUser; toggled off while in GameUser, it is removed there and not added.
            newData = 1;

            for (int j = 0; j < CreateGameNew.Instance.RandomGameUserData.Count; j++)
            {
                // Uses the same index i for PlayerData and PlayerInfoData, so the two lists must
                // line up row for row.
                if (CreateGameNew.Instance.RandomGameUserData[j].id == PlayerData[i].id)
                {
                    newData = 0;

                    if (!PlayerInfoData[i].PlayerSelectToggle.isOn)
                    {
                        CreateGameNew.Instance.RandomGameUserData.RemoveAt(j);
                    }
                    break;
                }
            }

            for (int j = 0; j < CreateGameNew.Instance.GameUser.Count; j++)
            {
                if (CreateGameNew.Instance.GameUser[j].id == PlayerData[i].id)
                {
                    newData = 0;

                    if (!PlayerInfoData[i].PlayerSelectToggle.isOn)
                    {
                        CreateGameNew.Instance.GameUser.RemoveAt(j);
                    }
                    break;
                }
            }

            for (int j = 0; j < CreateGameNew.Instance.SearchedUser.Count; j++)
            {
                if (CreateGameNew.Instance.SearchedUser[j].id == PlayerData[i].id)
                {
                    newData = 0;
                    if (!PlayerInfoData[i].PlayerSelectToggle.isOn)
                    {
                        CreateGameNew.Instance.SearchedUser.RemoveAt(j);
                    }
                    break;
                }
            }

            if (newData == 1)
            {
                if (PlayerInfoData[i].PlayerSelectToggle.isOn)
                {
                    CreateGameNew.Instance.SearchedUser.Add(PlayerData[i]);
                }
            }
        }
    }

    private void OnAddSelectedFriend()
    {
        // Example: rows with ids 3 and 8 toggled on build "3,8,", and trimming the trailing comma
        // sends "3,8".
        string userids = string.Empty;

        for (int i = 0; i < PlayerInfoData.Count; i++)
        {
            if (PlayerInfoData[i].PlayerSelectToggle.isOn)
            {
                userids = userids + PlayerInfoData[i].id + ",";
            }
        }

        // No comma means no row was toggled, so no request is sent.
        if (userids.Contains(","))
        {
            userids = userids.TrimEnd(',');
            // No callback is given, so friendsId isn't refreshed from this reply.
            APIManager.Instance.AddFriend(userids, null);
        }
    }

    public void OnDone()
    {
        // Create-game mode syncs toggles into CreateGameNew; otherwise all toggled players are
        // sent as friend requests. The screen hides in both cases.
        if (GameDataManager.Instance.isFromCreatGame)
        {
            OnRefreshSearchData();
        }
        else
        {
            OnAddSelectedFriend();
        }

        Hide();
    }

    public void Hide()
    {
        // Resets rows, data and search text so the next ShowSearchFriend starts empty; friendsId
        // is kept.
        Clear(Parent);
        PlayerData.Clear();
        PlayerInfoData.Clear();
        searchInputField.text = string.Empty;
        NavigationDrawer.Instance.HideSearchFriendScreen();
    }
}
