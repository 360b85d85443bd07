/*
 * Opens and closes the app's full-screen panels from one scene-wide singleton. Each Show method
 * activates a panel's RectTransform and then hands off to that panel's own singleton to fill it.
 * Several panels slide in from the left over 0.25 seconds with LeanTween. Each Hide method slides
 * its panel back out and deactivates it in the tween's completion callback. Some callbacks chain
 * to another screen: closing chat can reopen the game list, and closing friend search returns to
 * create game or to the friend list. Instance is assigned in Awake, so callers that use it earlier
 * find it null.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

public class NavigationDrawer : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; if several instances exist, the last one to wake replaces it.
	/// </summary>
	public static NavigationDrawer Instance;	

    /// <summary>
    /// Game list panel. ShowGameList checks whether it is active, and Hide and OnHide switch it off
    /// without animation.
    /// </summary>
    public RectTransform menu;

    public RectTransform ProfileMenu;

   

    public RectTransform CurrentGameMenu;

    public RectTransform CreateGameMenu;

    public RectTransform SearchFriendMenu;

    public RectTransform FriendListMenu;

	public RectTransform ChatList;

    public RectTransform StatisticsList;

    public RectTransform ContestList;

    public RectTransform InformationPopup;

	public Transform contentpanel;

    public JSONNode data;


    public RectTransform Tutorial;

	public RectTransform TermsAndConsPopup;

	public RectTransform ExplainGamesPopup;

    public RectTransform Achievements;

	void  Awake ()
	{
		Instance = this;
	}



	/// <summary>
	/// Zooms out the game view and clears the chat counter text first. If the list is closed, it is
	/// activated and fully shown. If it is already open, only OnShow is called, so repeated calls
	/// refresh the list instead of reopening it.
	/// </summary>
	public void ShowGameList()
	{
		GameView.Instance.ZoomOutOnDisableGameScreen();
		GameScreen.Instance.ChatCountMenu.text=string.Empty;
		  if(!menu.gameObject.activeSelf)
		{
						
			menu.gameObject.SetActive(true);
			GameListPopup.Instance.Show();
		}
		else 
		{
			
			GameListPopup.Instance.OnShow();
		}
		
	}

	/// <summary>
	/// The finished flag is stored on GameManager before the panel is shown, so the popup can read
	/// it as well as receive it.
	/// </summary>
	public void ShowCurrentGame( bool IsFinished)
	{
		GameView.Instance.ZoomOutOnDisableGameScreen();
		GameManager.Instance.IsFinished=IsFinished;
		CurrentGameMenu.gameObject.SetActive(true);
		InterMediatePopup.Instance.ShowCurrentGame(IsFinished);
	}


	public void ShowProfile()
	{
		ProfileMenu.gameObject.SetActive(true);
        NewProfileScreen.Instance.ShowProfile();
	}


	public void ShowSearchFriendScreen()
	{
		SearchFriendMenu.gameObject.SetActive(true);
		SearchFriendScreen.Instance.ShowSearchFriend();
	}

	public void ShowFriendListScreen(bool IsFromCreateGame)
	{
		// Search, opened from this list, reads the mode here.
		GameDataManager.Instance.isFromCreatGame = IsFromCreateGame;

		FriendListMenu.gameObject.SetActive(true);
		FriendListScreen.Instance.showFriendList(IsFromCreateGame);

	}

	public void ShowChatPopup()
	{
		GameView.Instance.ZoomOutOnDisableGameScreen();
		ChatList.gameObject.SetActive(true);
		ChatPopup.Instance.OnChatListShow();

	}

    public void ShowStatisticsList()
    {
        StatisticsList.gameObject.SetActive(true);
        StatisticsPopup.Instance.ShowStatisticsPopup();
    }

    /// <summary>
    /// CancelInvoke with no arguments cancels every pending Invoke on the game list popup. This
    /// stops its scheduled work before the list is hidden and the contest panel opens.
    /// </summary>
    public void ShowContestList()
    {
		GameListPopup.Instance.CancelInvoke();
		Hide ();
        ContestList.gameObject.SetActive(true);
		ContestPopup.Instance.ShowContestPopup();
    }



    public void ShowInformation()
    {
		Hide();
		InformationPopup.gameObject.SetActive (true);
		// Slide-in pattern: the panel is placed one width to the left of its open spot and tweened
		// to x = 0 over 0.25s, with y kept. For example, a width of 720 starts it at x = -720.
		InformationPopup.anchoredPosition = new Vector3( -InformationPopup.sizeDelta.x, InformationPopup.anchoredPosition.y);
		LeanTween.move(InformationPopup, new Vector3(  0, InformationPopup.anchoredPosition.y), 0.25f).setOnComplete( OnShow );
    }

	/// <summary>
	/// Does nothing when no TutorialManager exists in the scene.
	/// </summary>
	public void ShowTutorial(bool isFromMenu)
	{
		if(TutorialManager.Instance != null)
		{
			TutorialManager.Instance.Show();
		}
	}


	public void ShowTermsAndCons()
	{
		TermsAndConsPopup.gameObject.SetActive (true);
		TermsAndConsPopup.anchoredPosition = new Vector3( -TermsAndConsPopup.sizeDelta.x, TermsAndConsPopup.anchoredPosition.y);
		LeanTween.move(TermsAndConsPopup, new Vector3(  0, TermsAndConsPopup.anchoredPosition.y), 0.25f).setOnComplete( OnShow );
	}


	public void ShowExplainGames(int i)
	{
		ExplainGamesPopup.gameObject.SetActive (true);


		// The explanation content for index i is built after the panel is activated and before it
		// slides in.
		ExplainGames.Instance.showExplainGames(i);


		ExplainGamesPopup.anchoredPosition = new Vector3( -ExplainGamesPopup.sizeDelta.x, ExplainGamesPopup.anchoredPosition.y);
		LeanTween.move(ExplainGamesPopup, new Vector3(  0, ExplainGamesPopup.anchoredPosition.y), 0.25f).setOnComplete( OnShow );
	}

	public void ShowAchievements()
	{
		
		Achievements.gameObject.SetActive (true);

		Achievements.anchoredPosition = new Vector3( -Achievements.sizeDelta.x, Achievements.anchoredPosition.y);
		LeanTween.move(Achievements, new Vector3(  0, Achievements.anchoredPosition.y), 0.25f).setOnComplete( OnShow );
	}

	void OnShow()
	{
	}



    public void HideInformation()
    {
        // Reached by a screen switch (create game's information button): switch back to what was there.
        if (ScreenManager.Instance.CurrentScreen.screen == ScreenType.Information)
        {
            ScreenManager.Instance.CurrentScreen.OnBack();
            return;
        }
        // Slide-out pattern: the panel is snapped to x = 0 so the tween always starts from the
        // open position, then moved to minus its width. It is only deactivated in the completion
        // callback, after the 0.25s tween ends.
        InformationPopup.anchoredPosition = new Vector3( 0, InformationPopup.anchoredPosition.y );

        LeanTween.move( InformationPopup, new Vector3( -InformationPopup.sizeDelta.x, InformationPopup.anchoredPosition.y ), 0.25f ).setOnComplete( OnHideInformation );
    }

    public void HideChatList()
    {
        ChatList.anchoredPosition = new Vector3( 0, ChatList.anchoredPosition.y );

        LeanTween.move( ChatList, new Vector3( -ChatList.sizeDelta.x, ChatList.anchoredPosition.y ), 0.25f ).setOnComplete( OnHideChat );
    }
    public void HideProfileMenu()
    {
        ProfileMenu.anchoredPosition = new Vector3( 0, ProfileMenu.anchoredPosition.y );

        LeanTween.move( ProfileMenu, new Vector3( -ProfileMenu.sizeDelta.x, ProfileMenu.anchoredPosition.y ), 0.25f ).setOnComplete( OnHideProfile );
    }
    public void HideCreateGameMenu()
    {
        CreateGameMenu.anchoredPosition = new Vector3( 0, CreateGameMenu.anchoredPosition.y );

        LeanTween.move( CreateGameMenu, new Vector3( -CreateGameMenu.sizeDelta.x, CreateGameMenu.anchoredPosition.y ), 0.25f ).setOnComplete( OnHideCreateGame );
    }

    /// <summary>
    /// Closes the game list at once, without a tween.
    /// </summary>
    public void Hide()
    {
		menu.gameObject.SetActive (false);
	}

    
    public void HideSearchFriendScreen()
    {
        SearchFriendMenu.anchoredPosition = new Vector3( 0, SearchFriendMenu.anchoredPosition.y );

        LeanTween.move( SearchFriendMenu, new Vector3( -SearchFriendMenu.sizeDelta.x, SearchFriendMenu.anchoredPosition.y ), 0.25f ).setOnComplete( OnHideSearchFriend );
    }

    public void HideFriendListScreen()
    {
        FriendListMenu.anchoredPosition = new Vector3( 0, FriendListMenu.anchoredPosition.y );

        LeanTween.move( FriendListMenu, new Vector3( -FriendListMenu.sizeDelta.x, FriendListMenu.anchoredPosition.y ), 0.25f ).setOnComplete( OnHideFriendList );
    }

    public void HideStatisticsList()
    {
        StatisticsList.anchoredPosition = new Vector3(0, StatisticsList.anchoredPosition.y);

        LeanTween.move(StatisticsList, new Vector3(-StatisticsList.sizeDelta.x, StatisticsList.anchoredPosition.y), 0.25f).setOnComplete(OnHideStatisticsList);
    }

    public void HideContestList()
    {
        ContestList.anchoredPosition = new Vector3(0, ContestList.anchoredPosition.y);

        LeanTween.move(ContestList, new Vector3(-ContestList.sizeDelta.x, ContestList.anchoredPosition.y), 0.25f).setOnComplete(OnHideContestList);
    }


	void OnHide()
	{
		menu.gameObject.SetActive (false);

	}



	/// <summary>
	/// Runs when the chat slide-out finishes; the panel is deactivated before any follow-up screen
	/// opens.
	/// </summary>
	void OnHideChat()
	{
		ChatList.gameObject.SetActive (false);

        // The game list reopens unless the player state id is exactly 1; in that case, closing
        // chat leads nowhere further.
        if ( RuleValidator.Instance.PlayerStateId != 1 )
        {
            Instance.ShowGameList();
        }
        else
        {
        }
	}

	void OnHideProfile()
	{
		ProfileMenu.gameObject.SetActive (false);
	}


	void OnHideCreateGame()
	{
		CreateGameMenu.gameObject.SetActive (false);
	}

	void OnHideSearchFriend()
	{
        // Reads the mode stored by ShowFriendListScreen. Coming from create game, it rebuilds the
        // invited friends list. Otherwise it reopens the friend list with false, which also resets
        // the stored flag to false.
        if(GameDataManager.Instance.isFromCreatGame)
        {
            
            CreateGameNew.Instance.CreateInvitedFriendsList();
        }
        else
        {
            ShowFriendListScreen(false);
        }
        // The search panel is deactivated only after the next screen has been set up.
        SearchFriendMenu.gameObject.SetActive(false);
	}


	void OnHideFriendList()
	{
		FriendListMenu.gameObject.SetActive (false);
	}


	void OnHideStatisticsList()
	{
		StatisticsList.gameObject.SetActive (false);
	}

    void OnHideContestList()
    {
        ContestList.gameObject.SetActive(false);
    }

	/// <summary>
	/// Runs only when the information panel was closed by its own slide-out, not by the
	/// screen-switch path in HideInformation.
	/// </summary>
	void OnHideInformation()
	{
		InformationPopup.gameObject.SetActive (false);
	}


}
