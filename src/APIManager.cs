/*
 * Sends every server call as a form POST to one endpoint and returns the parsed JSON through a
 * callback. Awake picks the endpoint and image base once, from ServerURL if set, otherwise from
 * isLive. Each public API method fills a MyForm with a method name, the session token and its
 * arguments, then starts the Request coroutine. Request shows or hides the loading overlay,
 * enforces a timeout and passes the finished download to HandleResponse. The last failed request
 * is kept in shared fields so OnOk and OnTimeOutTryAgian can resend it, and isAllData and
 * needLoadingScreen are flags a method sets just before starting Request.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// Singleton reached through Instance, which Awake assigns; code that runs before this Awake finds
/// Instance null.
/// </summary>
public class APIManager : MonoBehaviour
{
    public static string IMAGEPATHDEVLOPMENT = "http://dev-server.example/public/upload/";
    public static string IMAGEPATHLIVE = "http://live-server.example/public/upload/";

    public static APIManager Instance;
    const string liveServer = "http://live-server.example/public/api";
    const string developement = "http://dev-server.example/public/api";

    /// <summary>
    /// Every Request posts here; Awake always overwrites this initializer, so the value Awake picks
    /// is the one that counts.
    /// </summary>
    private string URL = liveServer;
    /// <summary>
    /// Base for image paths, chosen in Awake together with URL.
    /// </summary>
    public string imageURl = IMAGEPATHLIVE;

    /// <summary>
    /// Sent as the isEncrypted field on every request; nothing in this class changes it.
    /// </summary>
    private string isEncrypted = "no";

    public int userId;

    public delegate void APIDelegate(JSONNode data);

    /// <summary>
    /// Whether Request shows the loading overlay. Methods that set it false hide the overlay for
    /// their call only, because Request sets it back to true when a call ends without taking the
    /// hide branch.
    /// </summary>
    public bool needLoadingScreen = true;
    public bool isLive = true;

    /// <summary>
    /// Number of Request coroutines in flight; the overlay is hidden only when this drops to zero
    /// or below.
    /// </summary>
    int loadingCount = 0;

    /// <summary>
    /// Session token added to almost every form; it stays empty until something outside this class
    /// assigns it.
    /// </summary>
    public string token = string.Empty;
    /// <summary>
    /// APIName, currentForm, currentcallback and currentAllData record the request that a retry
    /// resends.
    /// </summary>
    private string APIName = string.Empty;

    /// <summary>
    /// When true, the next request hands its callback the whole parsed response instead of its
    /// "data" node and skips status handling. Request consumes it at start, so it applies to one
    /// call.
    /// </summary>
    private bool isAllData;

    private MyForm currentForm;
    private APIDelegate currentcallback;
    private bool currentAllData;
    /// <summary>
    /// Seconds of frame time a request may wait before Request gives up on it.
    /// </summary>
    private float timeOut = 15f;
    /// <summary>
    /// If true when a "LogIn" call gets an "error" status, the auto-login failure popup is shown;
    /// any "success" response clears it.
    /// </summary>
    public bool IsAutoLogin;
    /// <summary>
    /// Consecutive transport errors, used by HandleResponse to choose between a silent retry and
    /// asking the user; any response without an error resets it to 0.
    /// </summary>
    private int failedRequestCount;
    /// <summary>
    /// When set, Awake wipes all PlayerPrefs before Instance is published.
    /// </summary>
    public bool DeletePlayerprefs;
    public bool IsTestBuild;
    // Server address set by the start (--server); when set, Awake uses it in place of the live/dev addresses.
    public static string ServerURL;

    void Awake()
    {
        if (!string.IsNullOrEmpty(ServerURL))
        {
            URL = ServerURL;
            // Every "/api" in the override becomes "/upload/", so an address ending in "/api" gets
            // an upload path at the same level.
            imageURl = ServerURL.Replace("/api", "/upload/");
        }
        else if (isLive)
        {
            URL = liveServer;
            imageURl = IMAGEPATHLIVE;

        }
        else
        {
            URL = developement;
            imageURl = IMAGEPATHDEVLOPMENT;
        }
        if (DeletePlayerprefs)
        {
            PlayerPrefs.DeleteAll();
        }

        Instance = this;
    }

    /// <summary>
    /// Thin wrapper over WWWForm that takes string or int fields; Request posts its wwwForm as the
    /// request body.
    /// </summary>
    public class MyForm
    {
        public WWWForm wwwForm = new WWWForm();

        public void AddField(string key, string value)
        {
            wwwForm.AddField(key, value);
        }

        public void AddField(string key, int value)
        {
            wwwForm.AddField(key, value);
        }
    }

    #region Login/Sign Up/Forget/Logout API
    /// <summary>
    /// OneSignalPlayerId must not be null, since its Length is read; an empty id leaves the field
    /// out. On success the callback gets the response's "data" node.
    /// </summary>
    public void Login(string email, string password, string OneSignalPlayerId, APIDelegate callback)
    {
        MyForm form = new MyForm();
        form.AddField("method", "LogIn");
        form.AddField("email", email);
        form.AddField("password", password);
        if (OneSignalPlayerId.Length > 0)
        {
            form.AddField("OneSignalPlayerId", OneSignalPlayerId);
        }
        form.AddField("isEncrypted", isEncrypted);

        // The first argument is the name HandleResponse and the retry fields use, not the form's
        // method field; "LogIn" is what links a failure to the auto-login handling.
        StartCoroutine(Request("LogIn", form, callback));
    }

    public void SignUp(string emailId, string password, string OneSignalPlayerId, string firstName, string lastName, APIDelegate callback)
    {
        MyForm form = new MyForm();
        form.AddField("method", "SignUp");
        form.AddField("Email", emailId);
        form.AddField("Password", password);
        form.AddField("FirstName", firstName);
        // Unlike Login, the id is sent even when empty.
        form.AddField("OneSignalPlayerId", OneSignalPlayerId);
        form.AddField("LastName", lastName);
        form.AddField("isEncrypted", isEncrypted);
        StartCoroutine(Request("SignUp", form, callback));
    }

    public void ForgetPassword(string email, APIDelegate callback)
    {
        MyForm form = new MyForm();
        form.AddField("method", "forgotPassword");
        form.AddField("email", email);
        form.AddField("isEncrypted", isEncrypted);
        StartCoroutine(Request("forgotPassword", form, callback));
    }

    /// <summary>
    /// Runs without the loading overlay; the overlay flag returns to true when this request ends.
    /// </summary>
    public void GetProfile(APIDelegate callback)
    {
        needLoadingScreen = false;
        MyForm form = new MyForm();
        form.AddField("method", "getprofile");
        form.AddField("token", token);
        form.AddField("isEncrypted", isEncrypted);
        StartCoroutine(Request("getProfile", form, callback));
    }

    public void EditProfile(string firstName, string lastName, string email, string password, string dateOfBirth, string Availablerandom, string image, string Theme, APIDelegate callback)
    {
        MyForm form = new MyForm();
        form.AddField("method", "editprofile");
        form.AddField("token", token);
        form.AddField("FirstName", firstName);
        form.AddField("LastName", lastName);
        form.AddField("Email", email);
        form.AddField("NewPassword", password);
        form.AddField("BirthDate", dateOfBirth);
        // image must not be null; an empty string leaves the Image field out of the form.
        if (image.Length > 0)
        {
            form.AddField("Image", image);
        }
        form.AddField("isRandom", Availablerandom);
        form.AddField("Theme", Theme);
        form.AddField("isEncrypted", isEncrypted);
        StartCoroutine(Request("EditProfile", form, callback));
    }


    public void ChangePassword(string oldPasswd, string newPasswd, APIDelegate callback)
    {
        MyForm form = new MyForm();
        form.AddField("method", "changePassword");
        form.AddField("token", token);
        form.AddField("oldPassword", oldPasswd);
        form.AddField("newPassword", newPasswd);
        form.AddField("isEncrypted", isEncrypted);
        StartCoroutine(Request("changePassword", form, callback));
    }
    #endregion

    #region GameScene API
    /// <summary>
    /// For "CheckWord" HandleResponse always passes the whole parsed response, so the callback
    /// reads status and message itself and no error popup appears.
    /// </summary>
    public void CheckWord(string word, bool isAllData, string boardId, string gameTypeId, APIDelegate callback)
    {
        this.isAllData = isAllData;
        MyForm form = new MyForm();
        form.AddField("method", "checkword");
        form.AddField("word", word);
        form.AddField("token", token);
        form.AddField("BoardId", boardId);
        form.AddField("GameTypeId", gameTypeId);
        form.AddField("isEncrypted", isEncrypted);

        StartCoroutine(Request("CheckWord", form, callback));
    }

    public void CreateGame(string gameTypeId, string gameStateId, string boardType, string opponents, APIDelegate callback)
    {
        MyForm form = new MyForm();
        form.AddField("method", "creategame");
        form.AddField("token", token);
        form.AddField("GameTypeId", gameTypeId);
        form.AddField("GameStateId", gameStateId);
        Debug.Log("opponents : " + opponents);
        // opponents must not be null; an empty string leaves the opponents field out.
        if (opponents.Length > 0)
        {
            form.AddField("opponents", opponents);
        }
        form.AddField("BoardType", boardType);
        form.AddField("isEncrypted", isEncrypted);

        StartCoroutine(Request("CreateGame", form, callback));
    }

    /// <summary>
    /// Under the name "getNewgames", a transport error also hides the refreshing text of
    /// GameListPopup.
    /// </summary>
    public void GetGames(APIDelegate callback)
    {
        MyForm form = new MyForm();
        form.AddField("method", "getNewgames");
        form.AddField("token", token);
        form.AddField("isEncrypted", isEncrypted);

        StartCoroutine(Request("getNewgames", form, callback));
    }

    /// <summary>
    /// Under the name "getScores", a transport error also hides the refreshing text of
    /// InterMediatePopup.
    /// </summary>
    public void GetScores(string GameId, APIDelegate callback)
    {
        MyForm form = new MyForm();
        form.AddField("method", "getScores");
        form.AddField("token", token);
        form.AddField("GameId", GameId);
        form.AddField("isEncrypted", isEncrypted);
        StartCoroutine(Request("getScores", form, callback));
    }

    public void GetGameType(APIDelegate callback)
    {
        MyForm form = new MyForm();
        form.AddField("method", "getgametype");
        form.AddField("token", token);
        form.AddField("isEncrypted", isEncrypted);

        StartCoroutine(Request("GetGameType", form, callback));
    }

    public void GetGameState(APIDelegate callback)
    {
        MyForm form = new MyForm();
        form.AddField("method", "getgamestate");
        form.AddField("token", token);
        form.AddField("isEncrypted", isEncrypted);
        StartCoroutine(Request("GetGameState", form, callback));
    }

    public void GetBoard(string GameId, APIDelegate callback)
    {
        MyForm form = new MyForm();
        form.AddField("method", "getboard");
        form.AddField("token", token);
        form.AddField("GameId", GameId);
        form.AddField("isEncrypted", isEncrypted);
        StartCoroutine(Request("GetBoard", form, callback));
    }

    public void GetRoundBoard(string BoardId, string turn, APIDelegate callback)
    {
        MyForm form = new MyForm();
        form.AddField("method", "getRoundBoard");
        form.AddField("token", token);
        form.AddField("BoardId", BoardId);
        form.AddField("Turn", turn);
        form.AddField("isEncrypted", isEncrypted);
        StartCoroutine(Request("getRoundBoard", form, callback));
    }


    /// <summary>
    /// Runs without the loading overlay, and under the name "updateboard" an "error" status is
    /// dropped with no popup and no callback.
    /// </summary>
    public void UpDateBoard(string Id, string BoardJson, string Score, string LetterJson, string interimboardletters, string interimboardorders, string interimboardpositions, string interimletters, string letters, string positions, string roundScore, string turn, string GameId, APIDelegate callback)
    {
        needLoadingScreen = false;
        MyForm form = new MyForm();
        form.AddField("method", "updateboard");
        form.AddField("token", token);
        form.AddField("Id", Id);
        form.AddField("BoardJson", BoardJson);
        form.AddField("Score", Score);
        form.AddField("LetterJson", LetterJson);

        form.AddField("interimboardletters", interimboardletters);
        form.AddField("interimboardorders", interimboardorders);
        form.AddField("interimboardpositions", interimboardpositions);
        form.AddField("interimletters", interimletters);
        form.AddField("letters", letters);
        form.AddField("positions", positions);

        form.AddField("RoundScore", roundScore);
        form.AddField("Turn", turn);
        form.AddField("GameId", GameId);
        form.AddField("isEncrypted", isEncrypted);

        StartCoroutine(Request("updateboard", form, callback));
    }

    /// <summary>
    /// With isAllData true the callback receives the whole response, status included, instead of
    /// only its "data" node.
    /// </summary>
    public void SubmitRound(string GameId, string GameType, string BoardId, string Turn, string BoardJson, string Score, string LetterJson, string interimboardletters, string interimboardorders, string interimboardpositions, string interimletters, string letters, string positions, bool isAllData, APIDelegate callback)
    {
        this.isAllData = isAllData;
        MyForm form = new MyForm();
        form.AddField("method", "submitround");
        form.AddField("token", token);
        form.AddField("GameId", GameId);
        form.AddField("GameTypeId", GameType);
        form.AddField("BoardId", BoardId);
        form.AddField("Turn", Turn);
        form.AddField("BoardJson", BoardJson);
        form.AddField("Score", Score);
        form.AddField("LetterJson", LetterJson);
        form.AddField("interimboardletters", interimboardletters);
        form.AddField("interimboardorders", interimboardorders);
        form.AddField("interimboardpositions", interimboardpositions);
        form.AddField("interimletters", interimletters);
        form.AddField("letters", letters);
        form.AddField("positions", positions);
        form.AddField("isEncrypted", isEncrypted);

        StartCoroutine(Request("SubmitRound", form, callback));
    }
    #endregion

    #region Friend List
    public void SearchFriend(string searchWord, APIDelegate callback)
    {
        // Sets the flag explicitly so this call shows the overlay whatever the previous caller
        // left in it.
        needLoadingScreen = true;
        MyForm form = new MyForm();
        form.AddField("method", "searchfriend");
        form.AddField("token", token);
        form.AddField("searchword", searchWord);
        form.AddField("isEncrypted", isEncrypted);
        StartCoroutine(Request("searchfriend", form, callback));
    }

    public void AddFriend(string id, APIDelegate callback)
    {
        MyForm form = new MyForm();
        form.AddField("method", "addfriend");
        form.AddField("token", token);
        form.AddField("friendid", id);
        form.AddField("isEncrypted", isEncrypted);
        StartCoroutine(Request("AddFriend", form, callback));
    }

    /// <summary>
    /// Under the name "friendlist", an "error" status shows no popup.
    /// </summary>
    public void FriendList(APIDelegate callback)
    {
        MyForm form = new MyForm();
        form.AddField("method", "friendlist");
        form.AddField("token", token);
        form.AddField("isEncrypted", isEncrypted);
        StartCoroutine(Request("friendlist", form, callback));
    }

    public void AcceptRequest(string boardId, APIDelegate callback)
    {
        MyForm form = new MyForm();
        form.AddField("method", "AcceptInvite");
        form.AddField("token", token);
        form.AddField("BoardId", boardId);
        form.AddField("isEncrypted", isEncrypted);
        StartCoroutine(Request("AcceptInvite", form, callback));
    }

    public void RejectRequest(string boardId, string GameId, APIDelegate callback)
    {
        MyForm form = new MyForm();
        form.AddField("method", "RejectInvite");
        form.AddField("token", token);
        form.AddField("BoardId", boardId);
        form.AddField("GameId", GameId);
        form.AddField("isEncrypted", isEncrypted);
        StartCoroutine(Request("RejectInvite", form, callback));
    }

    public void DeleteGame(string boardId, string gameId, string playerStateId, APIDelegate callback)
    {
        MyForm form = new MyForm();
        form.AddField("method", "DeleteGame");
        form.AddField("token", token);
        form.AddField("BoardId", boardId);
        form.AddField("GameId", gameId);
        form.AddField("PlayerStateId", playerStateId);
        form.AddField("isEncrypted", isEncrypted);
        StartCoroutine(Request("DeleteGame", form, callback));
    }

    /// <summary>
    /// Under the name "LoadChat", an "error" status shows no popup.
    /// </summary>
    public void LoadChat(string gameId, APIDelegate callback)
    {
        MyForm form = new MyForm();
        form.AddField("method", "LoadChat");
        form.AddField("token", token);
        form.AddField("GameId", gameId);
        form.AddField("isEncrypted", isEncrypted);
        StartCoroutine(Request("LoadChat", form, callback));
    }
    public void SendChatMessage(string gameId, string msg, APIDelegate callback)
    {
        // Chat messages are sent without the loading overlay.
        needLoadingScreen = false;
        MyForm form = new MyForm();
        form.AddField("method", "SendMessage");
        form.AddField("token", token);
        form.AddField("GameId", gameId);
        form.AddField("Description", msg);
        form.AddField("isEncrypted", isEncrypted);
        StartCoroutine(Request("SendMessage", form, callback));
    }

    public void GetGameUsers(string gameId, APIDelegate callback)
    {
        needLoadingScreen = false;
        MyForm form = new MyForm();
        form.AddField("method", "GetAllUserOfGame");
        form.AddField("token", token);
        form.AddField("GameId", gameId);
        form.AddField("isEncrypted", isEncrypted);
        StartCoroutine(Request("GetAllUserOfGame", form, callback));
    }
    #endregion

    #region Profile Statistic
    public void GetStatistic(APIDelegate callback)
    {
        MyForm form = new MyForm();
        form.AddField("method", "GetStatistic");
        form.AddField("token", token);
        form.AddField("isEncrypted", isEncrypted);
        StartCoroutine(Request("GetStatistic", form, callback));
    }
    #endregion

    #region Contest Shop
    public void GetContest(APIDelegate callback)
    {
        MyForm form = new MyForm();
        form.AddField("method", "getContestList");
        form.AddField("token", token);
        form.AddField("isEncrypted", isEncrypted);
        StartCoroutine(Request("getContestList", form, callback));
    }

    public void GetContestDetails(string contestId, APIDelegate callback)
    {
        MyForm form = new MyForm();
        form.AddField("method", "getContestDetailBaseonId");
        form.AddField("token", token);
        form.AddField("ContestId", contestId);
        form.AddField("isEncrypted", isEncrypted);
        StartCoroutine(Request("getContestDetailBaseonId", form, callback));
    }

    public void PurchaseContest(string gameTypeId, string contestId, APIDelegate callback)
    {
        MyForm form = new MyForm();
        form.AddField("method", "PurchaseContest");
        form.AddField("token", token);
        form.AddField("GameTypeId", gameTypeId);
        form.AddField("ContestId", contestId);
        form.AddField("isEncrypted", isEncrypted);
        Debug.Log("type : " + gameTypeId + "ContestID : " + contestId);
        StartCoroutine(Request("PurchaseContest", form, callback));
    }
    #endregion

    #region Settings
    public void GetRandomOpponent(APIDelegate callback)
    {
        MyForm form = new MyForm();
        form.AddField("method", "GetRandomOpponent");
        form.AddField("token", token);
        form.AddField("isEncrypted", isEncrypted);
        StartCoroutine(Request("GetRandomOpponent", form, callback));
    }

    public void GetUserStatistic(APIDelegate callback)
    {
        // The callback gets the whole parsed response rather than its "data" node.
        isAllData = true;
        MyForm form = new MyForm();
        form.AddField("method", "GetOverAllStatistic");
        form.AddField("token", token);
        form.AddField("isEncrypted", isEncrypted);
        StartCoroutine(Request("GetOverAllStatistic", form, callback));
    }
    #endregion Statiscs

    #region WordDiv API
    public void StoreHighWordScore(string highscore, string boardId, string turn, APIDelegate callback)
    {
        needLoadingScreen = false;
        MyForm form = new MyForm();
        form.AddField("method", "StoreHighWordScore");
        form.AddField("token", token);
        form.AddField("HighWordScore", highscore);
        form.AddField("BoardId", boardId);
        form.AddField("Turn", turn);
        Debug.Log("boardId : " + boardId);
        form.AddField("isEncrypted", isEncrypted);
        StartCoroutine(Request("StoreHighWordScore", form, callback));
    }

    #endregion

    #region Delete Friend API
    public void DeleteFriend(int friendId, APIDelegate callback)
    {
        MyForm form = new MyForm();
        form.AddField("method", "RemoveFriend");
        form.AddField("token", token);
        // FriendId goes through the int overload of AddField.
        form.AddField("FriendId", friendId);
        form.AddField("isEncrypted", isEncrypted);

        StartCoroutine(Request("RemoveFriend", form, callback));
    }

   #endregion Delete Friend

    #region Remove Ads API
    public void RemoveAds(APIDelegate callback)
    {
        MyForm form = new MyForm();
        form.AddField("method", "RemoveAds");
        form.AddField("token", token);
        form.AddField("isEncrypted", isEncrypted);

        StartCoroutine(Request("RemoveAds", form, callback));
    }
    #endregion Remove Ads

    #region  Logout API
    public void LogOut(APIDelegate callback)
    {
        MyForm form = new MyForm();
        form.AddField("method", "LogOut");
        form.AddField("token", token);
        // ScreenManager.Instance must exist here, since its OneSignalUserId is read while building
        // the form.
        form.AddField("OneSignalPlayerId", ScreenManager.Instance.OneSignalUserId);
        form.AddField("isEncrypted", isEncrypted);

        StartCoroutine(Request("LogOut", form, callback));
    }
    #endregion

    /// <summary>
    /// Runs one request from start to finish: records it for retries, updates the overlay counter,
    /// downloads with a timeout, then either shows the timeout popup or hands the result to
    /// HandleResponse.
    /// </summary>
    private IEnumerator Request(string apiName, MyForm form, APIDelegate callback)
    {
        APIName = apiName;
        currentForm = form;
        currentcallback = callback;
        // isAllData belongs to this request: its response and its retry get it, a request started after it does not.
        bool allData = isAllData;
        isAllData = false;

        // Counted before the check, so the count is at least 1 here and showing the overlay
        // depends only on needLoadingScreen and a ScreenManager.
        loadingCount++;

        if (loadingCount > 0 && ScreenManager.Instance != null && needLoadingScreen)
        {
            ScreenManager.Instance.Loading.SetActive(true);
        }

        // Giving WWW a form makes it send a POST with the form fields as the body.
        WWW www = new WWW(URL, form.wwwForm);
        float timer = 0f;
        bool failed = false;

        // Polls once a frame; at 60 fps roughly 900 frames pass before timer exceeds 15 and the
        // loop stops.
        while (!www.isDone)
        {
            if (timer > timeOut)
            {
                failed = true; break;
            }

            timer += Time.deltaTime;

            yield return null;
        }
        Debugger.Log(apiName);
        if (failed || !string.IsNullOrEmpty(www.error))
        {
            // A retry (OnOk, OnTimeOutTryAgian) sends this failed request again, not one started since.
            APIName = apiName;
            currentForm = form;
            currentcallback = callback;
            currentAllData = allData;
        }
        // On timeout the callback never runs; the popup is left to the user, and a resend goes
        // through OnTimeOutTryAgian with the recorded request.
        if (failed)
        {
            www.Dispose();

            // Unlike the checks above, this line needs ScreenManager.Instance to exist.
            ScreenManager.Instance.Loading.SetActive(false);
            Debug.Log("Time Out");
            ScreenManager.Instance.TimeoutPopup.SetActive(true);
        }
        else
        {
            // www is already done, so this resumes a frame later; isAllData is set from the
            // captured value because a request started in between may have changed the shared
            // field.
            yield return www;
            isAllData = allData;
            HandleResponse(www, callback, apiName);
            isAllData = false;
        }

        // Example: two calls in flight; the first to finish leaves the count at 1 and the overlay
        // stays, and the second brings it to 0 and hides it.
        loadingCount--;
        if (loadingCount <= 0 && ScreenManager.Instance != null && needLoadingScreen)
        {
            ScreenManager.Instance.Loading.SetActive(false);
        }
        else
        {
            needLoadingScreen = true;
        }
    }

    /// <summary>
    /// Resends the recorded request with the isAllData it had, the same as OnOk.
    /// </summary>
    public void OnTimeOutTryAgian()
    {
        isAllData = currentAllData;
        StartCoroutine(Request(APIName, currentForm, currentcallback));
    }

    /// <summary>
    /// Turns a finished download into either a callback, a popup or a retry. It needs the isAllData
    /// of the request that produced it, which Request sets just before calling.
    /// </summary>
    private void HandleResponse(WWW www, APIDelegate callback, string apiName)
    {
        Debugger.Log(www.text);
        string msg = string.Empty;

        try
        {
            if (string.IsNullOrEmpty(www.error))
            {
                failedRequestCount = 0;
                JSONNode data = JSON.Parse(www.text);

                // Whole-response path: the callback sees status and message itself and none of the
                // error handling below runs.
                if (isAllData || apiName.Equals("CheckWord"))
                {
                    isAllData = false;
                    if (callback != null)
                    {
                        callback(JSON.Parse(www.text));
                    }
                    return;
                }

                // A status other than "success" or "error" calls nothing and shows nothing.
                string status = data["status"].Value;
                if (status == "success")
                {
                    IsAutoLogin = false;

                    if (callback != null)
                    {
                        if (isAllData)
                        {
                            isAllData = false;
                            callback(JSON.Parse(www.text));
                        }
                        else
                        {
                            // Callers of the default path receive only the "data" node of the
                            // response.
                            callback(data["data"]);
                        }
                    }
                }
                else if (status == "error")
                {
                    msg += data["message"].Value;
                    if (apiName.Equals("updateboard"))
                    {
                        return;
                    }

                    if (ScreenManager.Instance != null && apiName.Equals("LogIn") && IsAutoLogin)
                    {
                        Debug.Log("auto login fail");
                        // Confirming this popup runs OnError, which clears stored prefs and goes
                        // back to the welcome screen.
                        ScreenManager.Instance.ShowPopup(AllString.AUTOLOGINFAIL, AllString.POPUPTITLE, OnError);
                        ScreenManager.Instance.SplashPanel.SetActive(false);

                        IsAutoLogin = false;
                    }
                    else
                    {
                        // For an "error" status the callback is never called; here only a popup is
                        // shown, and not for chat loading or the friend list.
                        if (ScreenManager.Instance != null && !apiName.Equals("LoadChat")
                            && !apiName.Equals("friendlist"))
                        {
                            ScreenManager.Instance.ShowPopup(msg, AllString.POPUPTITLE, null);
                        }
                    }
                }
            }
            else
            {
                msg += "Error \n" + www.error;
                failedRequestCount++;
                if (apiName.Equals("getNewgames"))
                {
                    GameListPopup.Instance.RefreshingText.SetActive(false);
                }
                else if (apiName.Equals("getScores"))
                {
                    InterMediatePopup.Instance.RefreshingText.SetActive(false);
                }

                // Example: failures 1 to 3 in a row resend at once through OnOk; from the 4th on
                // the user is asked first, and only the yes button resends.
                if (failedRequestCount > 3)
                {
                    ScreenManager.Instance.ShowConfirm(AllString.POPUPTITLE,
                         msg + "\n" + AllString.RETRY, AllString.BUTTONJaa, AllString.BUTTONNee, 
                         OnOk, null);
                }
                else
                {
                    OnOk();
                }
            }
        }
        catch (Exception e)
        {
            ScreenManager.Instance.ShowPopup("apiName : " + apiName + "\n" + e.Message, "Error", null);
        }
    }

    /// <summary>
    /// Resends the recorded request, restoring its isAllData first so the response is handled the
    /// same way.
    /// </summary>
    void OnOk()
    {
        isAllData = currentAllData;
        StartCoroutine(Request(APIName, currentForm, currentcallback));
    }

    /// <summary>
    /// Clears all stored prefs and reopens the first welcome screen; bound to the auto-login
    /// failure popup.
    /// </summary>
    void OnError()
    {
        PlayerPrefs.DeleteAll();
        ScreenManager.Instance.Init(ScreenType.FirstWelcomeScreen);
    }

    /// <summary>
    /// Reads each element with AsInt; a null array gives an empty list.
    /// </summary>
    public static List<int> GetIntListFromJsonArray(JSONArray a)
    {
        List<int> tempList = new List<int>();
        if (a != null)
        {
            for (int i = 0; i < a.Count; i++)
            {
                tempList.Add(a[i].AsInt);
            }
        }

        return tempList;
    }
}
