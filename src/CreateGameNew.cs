/*
 * Drives a create-game form where the user picks a game type through a toggle popup and a board
 * type through a dropdown, adds invited players, and submits. Invited players are kept as Info
 * entries in three lists and as PlayerInfo rows under InvitedContent. The first child of
 * InvitedContent is a fixed entry that is skipped everywhere. CheckValidation decides whether
 * CreateNewGame runs; CreateNewGame sends the row ids to the API, and the reply stores the game id
 * and resets the form. Toggle 0 is a placeholder, so toggle i maps to GameTypeData[i - 1].
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine.Events;
using System;

public class CreateGameNew : MonoBehaviour {
    string gameTypeId, boardType = string.Empty;
    public Dropdown GameTypeDropDown, BoardTypeDropDown;
    public Toggle[] GameTypeToggle;
    public GameObject friendAddedPrefab;
    public Transform InvitedContent;
    public Text AddedParticipantsCount;
    public GameObject FriendSearchTooltip;
    public GameObject soloGamePopup;
    public GameObject GameTypePopup;
    public Text SelectedGameType;
    public static CreateGameNew Instance;

    /// <summary>
    /// Selected players. The participant total in AddedParticipantsCount adds this list to
    /// RandomGameUserData and SearchedUser.
    /// </summary>
    public List<Info> GameUser = new List<Info>();
    /// <summary>
    /// PlayerInfo components of the rows created under InvitedContent, checked for duplicates when
    /// a random opponent is added.
    /// </summary>
    public List<PlayerInfo> GameUserData = new List<PlayerInfo>();
    public List<Info> RandomGameUserData = new List<Info>();
    public List<Info> SearchedUser = new List<Info>();

    /// <summary>
    /// Comma-separated ids built by CreateNewGame; rows with ids 7 and 9 give "7,9".
    /// </summary>
    string frndsAdded = string.Empty;
    void Awake()
    {
        Instance = this;
    }
    public void OnInfoClick()
    {
        ScreenManager.Instance.Switch(ScreenType.Information);
    }
    /// <summary>
    /// Callback for the game-type request. It stores the types first so that SetGameType can read
    /// them.
    /// </summary>
    public void GetGameType(JSONNode data)
    {
        GameDataManager.Instance.OnAPIGetGameType(data);
        SetGameType();
    }
    public void SetGameType()
    {
        // Starts at 1 to skip the placeholder toggle. GameTypeData needs at least Length - 1
        // entries or the indexing throws.
        for (int i = 1; i < GameTypeToggle.Length; i++)
        {
            GameTypeToggle[i].gameObject.GetComponentInChildren<Text>().text = GameDataManager.Instance.GameTypeData[i - 1].Name;
        }
        // Board index 0 is the value that CheckValidation treats as not chosen.
        BoardTypeDropDown.value = 0;
        GameUser.Clear();
        RandomGameUserData.Clear();
        SearchedUser.Clear();
    }
    /// <summary>
    /// Runs the checks in order and stops at the first failure with a popup. The game-type check
    /// compares the label with the same placeholder text that OnDisable writes back.
    /// </summary>
    public void CheckValidation()
    {
        if (SelectedGameType.text.Equals("Kies spel"))
        {
            ScreenManager.Instance.ShowPopup("kies speltype", AllString.POPUPTITLE, null);
            return;
        }
        if (BoardTypeDropDown.value == 0)
        {
            ScreenManager.Instance.ShowPopup("Kies soort bord", AllString.POPUPTITLE, null);
            return;
        }
        // If only the fixed first child is present, no one was invited, so the solo-game popup is
        // shown instead of creating the game.
        if (InvitedContent.childCount <= 1)
        {
            soloGamePopup.gameObject.SetActive(true);
        }
        else
        {
            CreateNewGame();
        }
    }
    public void CreateNewGame()
    {
        frndsAdded = string.Empty;
        // Skips child 0 and appends each later row's PlayerInfo id followed by a comma.
        for (int i = 1; i < InvitedContent.childCount; i++)
        {
            frndsAdded = frndsAdded + InvitedContent.GetChild(i).gameObject.GetComponent<PlayerInfo>().id + ",";
        }
        // Removes the trailing comma. With no invited rows the string stays empty and is sent that
        // way.
        if(frndsAdded.Length>0)
        frndsAdded = frndsAdded.Substring(0, frndsAdded.Length - 1);

        // Dropdown values 1 and 2 map to the board strings. Any other value keeps the previous
        // boardType, which starts empty.
        if (BoardTypeDropDown.value == 1)
        {
            boardType = "standard";
        }
        else if (BoardTypeDropDown.value == 2)
        {
            boardType = "random";
        }
        string selectedTypeId = string.Empty;
        
        // The first selected toggle from index 1 wins. If only toggle 0 is on, selectedTypeId
        // stays empty.
        for (int i = 1; i <GameTypeToggle.Length; i++)
        {
            if (GameTypeToggle[i].isOn)
            {
                selectedTypeId = GameDataManager.Instance.GameTypeData[i - 1].Id;
                break;
            }
        }
        string gamestate = "1";
        Debug.Log("frndsAdded : "+ frndsAdded + "gameTypeId : "+ selectedTypeId + "gameStateId : " + gamestate + "boardType : " + boardType);
        APIManager.Instance.CreateGame(selectedTypeId, gamestate, boardType, frndsAdded, OnAPICreateNewGame);
    }
    /// <summary>
    /// Uses the dropdown index directly, without the minus-one offset used for the toggles.
    /// </summary>
    public void OnDropDownValueChange()
    {
        gameTypeId = GameDataManager.Instance.GameTypeData[GameTypeDropDown.value].Id;
    }
    /// <summary>
    /// Keeps the new id in GameManager and in PlayerPrefs under "GameId". It then resets the
    /// waiting label, the chat count and any intermediate popup, clears the form and goes back to
    /// the game list.
    /// </summary>
    void OnAPICreateNewGame(JSONNode data)
    {
        GameManager.Instance.gameId = data["gameId"].Value;
        GameUser.Clear();
        PlayerPrefs.SetString("GameId", GameManager.Instance.gameId);
        if (RuleValidator.Instance.WaitingLabelText.activeSelf)
        {
            RuleValidator.Instance.WaitingLabelText.SetActive(false);
        }
        GameScreen.Instance.ChatCountMenu.text = string.Empty;
        if (InterMediatePopup.Instance != null)
        {
            InterMediatePopup.Instance.OnHideCurrentGame();
        }
        ClearData();
        NavigationDrawer.Instance.HideCreateGameMenu();
        NavigationDrawer.Instance.ShowGameList();
    }

    /// <summary>
    /// Rebuilds the rows from the three lists. GameUserData is emptied first so that it ends up
    /// holding only the new rows.
    /// </summary>
    public void CreateInvitedFriendsList()
    {
        Clear(InvitedContent);
        GameUserData.Clear();
        frndsAdded = string.Empty;
        AddedParticipantsCount.text = AllString.PARTICIPANTS + " (" + (GameUser.Count + RandomGameUserData.Count + SearchedUser.Count) + ")";
        InitSelectedUsers(GameUser);
        InitSelectedUsers(RandomGameUserData);
        InitSelectedUsers(SearchedUser);
    }
    void InitSelectedUsers(List<Info> UserData)
    {
        for (int i = 0; i < UserData.Count; i++)
        {
            Info item = UserData[i];
            GameObject ob = Instantiate(friendAddedPrefab);
            ob.transform.SetParent(InvitedContent, false);
            PlayerInfo playerInfo = ob.GetComponent<PlayerInfo>();
            playerInfo.id = item.id;
            playerInfo.playerNameTxt.text = item.name;
            playerInfo.PhotoUrl = item.imageUrl;
            // A row with a photo URL downloads the image asynchronously on this component; a row
            // without one gets the default sprite right away.
            if (playerInfo.PhotoUrl != string.Empty)
            {
                LoadImageFromServer loadImg = new LoadImageFromServer();
                loadImg.GetImage(this, playerInfo.PhotoUrl, playerInfo.OnImageDownloadComplete);
            }
            else
            {
                playerInfo.UserPhoto.sprite = GameDataManager.Instance.DefaultUserSprite;
            }
            GameUserData.Add(playerInfo);
        }
    }
    /// <summary>
    /// Keeps child 0 and destroys the rest. Destroy is deferred to the end of the frame, so
    /// childCount does not shrink while the loop runs.
    /// </summary>
    void Clear(Transform parent)
    {
        for(int i = 1 ; i < parent.childCount ; i++)
        {
            GameObject.Destroy(parent.GetChild(i).gameObject);
        }
    }
    
    public void OnPointerDown()
    {
        FriendSearchTooltip.SetActive(true);
        FriendSearchTooltip.GetComponentInChildren<Text>().text = GameDataManager.Instance.strEmail;
    }
    public void OnPointerUp()
    {
        FriendSearchTooltip.SetActive(false);
    }
    public void AddRandomPlayer()
    {
        APIManager.Instance.GetRandomOpponent(OnGetRandomOpponent);
    }
    /// <summary>
    /// The confirm popup shows the raw reply, and its callback is OnRandomPlayerAdded, which parses
    /// its string argument as JSON.
    /// </summary>
    void OnGetRandomOpponent(JSONNode data)
    {
        ScreenManager.Instance.ShowConfirmPopup(AllString.POPUPTITLE, data.ToString(), OnRandomPlayerAdded, null);
    }
    void OnRandomPlayerAdded(string data)
    {
        
            Debug.Log(data);
            JSONNode opponentJson = JSON.Parse(data);
            // The opponent id comes from the first array element. If it is already among the
            // random picks or the current rows, the already-added popup is shown and nothing is
            // added.
            for (int i = 0; i < RandomGameUserData.Count; i++)
            {
                if (RandomGameUserData[i].id == opponentJson[0]["Id"].AsInt)
                {
                    Debug.Log("id : "+RandomGameUserData[i].id+ "   "+ opponentJson[0]["Id"].AsInt);
                ScreenManager.Instance.ShowPopup(AllString.PLAYERALREADYADDED, AllString.POPUPTITLE, null);
                return;
                }
            }
            for (int i = 0; i < GameUserData.Count; i++)
            {
                if (GameUserData[i].id == opponentJson[0]["Id"].AsInt)
                {
                    Debug.Log("id : " + GameUserData[i].id + "   " + opponentJson[0]["Id"].AsInt);
                    ScreenManager.Instance.ShowPopup(AllString.PLAYERALREADYADDED, AllString.POPUPTITLE, null);
                    return;
                }
            }
        Info opponent = new Info();
        opponent.id = opponentJson[0]["Id"].AsInt;
        opponent.name = opponentJson[0]["FirstName"].Value;
        opponent.email = opponentJson[0]["Email"].Value;
        // An avatar counts as absent when it is empty or the literal text "null". Otherwise it is
        // appended to the API image base URL.
        if (!opponentJson[0]["Avatar"].Value.Equals(string.Empty) && !opponentJson[0]["Avatar"].Value.Equals("null"))
        {
            opponent.imageUrl = APIManager.Instance.imageURl + opponentJson[0]["Avatar"].Value;
        }
        else
        {
            opponent.imageUrl = string.Empty;
        }
        // Adds this one row directly, unlike CreateInvitedFriendsList, and starts the photo
        // download through the row's own coroutine.
        GameObject ob = Instantiate(friendAddedPrefab);
        ob.transform.SetParent(InvitedContent, false);
        PlayerInfo playerInfo = ob.GetComponent<PlayerInfo>();
        playerInfo.id = opponent.id;
        playerInfo.playerNameTxt.text = opponent.name;
        playerInfo.PhotoUrl = opponent.imageUrl;
        RandomGameUserData.Add(opponent);
        GameUserData.Add(playerInfo);
        StartCoroutine(playerInfo.DownloadImages());
        AddedParticipantsCount.text = AllString.PARTICIPANTS + " (" + (GameUser.Count + RandomGameUserData.Count + SearchedUser.Count) + ")";

    }
    public void HideCreateGameMenu()
    {
        ClearData();
        NavigationDrawer.Instance.ShowGameList();
        NavigationDrawer.Instance.HideCreateGameMenu();
    }
    void ClearData()
    {
        RandomGameUserData.Clear();
        GameUserData.Clear();
        GameUser.Clear();
        Clear(InvitedContent);
        AddedParticipantsCount.text = AllString.PARTICIPANTS + " (0)";
    }
    /// <summary>
    /// Sets the game-type label from the first toggle that is on, scanning from index 0, and then
    /// closes the popup.
    /// </summary>
    public void OnGameTypeValueChanged(bool isOn)
    {
        for (int i = 0; i<GameTypeToggle.Length;i++)
        {
            if (GameTypeToggle[i].isOn)
            {
                SelectedGameType.text = GameTypeToggle[i].GetComponentInChildren<Text>().text;
                break;
            }
        }
        GameTypePopup.SetActive(false);
    }

    public void OnGameTypeButtonClick()
    {
      if(GameTypePopup.activeSelf)
        {
            GameTypePopup.SetActive(false);
        }
        else
        {
            GameTypePopup.SetActive(true);
        }

    }
    /// <summary>
    /// Resets the form on every disable: both dropdowns go to 0, the label goes back to the
    /// placeholder, the first selected game toggle is turned off and toggle 0 is turned back on.
    /// </summary>
    private void OnDisable()
    {
        GameTypeDropDown.value = 0;
        BoardTypeDropDown.value = 0;
        SelectedGameType.text = "Kies spel";
        for (int i = 1; i < GameTypeToggle.Length; i++)
        {
            if (GameTypeToggle[i].isOn)
            {
                GameTypeToggle[i].isOn = false;
                break;
            }
        }
        GameTypeToggle[0].isOn = true;

        GameTypePopup.SetActive(false);
    }
}
