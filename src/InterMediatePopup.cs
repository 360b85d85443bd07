/*
 * Shows the scoreboard between rounds of the current game. ShowCurrentGame slides the panel in,
 * and OnShow then either reuses the data handed over after a submitted round or asks the server
 * for scores. OnAutoRefreshListDone turns the reply into UserScores entries, and CreateSortedList
 * ranks them and builds one row for each. The local player's PlayerStateId decides what is shown:
 * "2" shows waiting text and reloads every RefreshTime seconds, "3" and "5" block the round board,
 * and other states can offer the next round. HideCurrentGameMenu, NextRoundClick and Rematch leave
 * the panel, and OnDisable resets its buttons and the submitted data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class InterMediatePopup : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so it refers to the most recently awakened instance.
	/// </summary>
	public static InterMediatePopup		Instance;
	public RectTransform content;
	public GameObject WaitingText;
	public GameObject RefreshingText;
	public Image Profilepic;
	public GameObject NextRoundButton;
	public GameObject RematchButton;
	public GameObject sampleCurrentGameButton;
	/// <summary>
	/// Kept from ShowCurrentGame and passed back to NavigationDrawer.ShowCurrentGame when the
	/// intermediate board is closed.
	/// </summary>
	public bool Finished;
	/// <summary>
	/// Set by showOnSubmitRound so that OnShow uses SubmitData instead of fetching, and so that
	/// NextRoundButton can appear; it is cleared when leaving to the game list or loading a board.
	/// </summary>
	public bool IsFromSubmitRound;
	private string GameTypeId = string.Empty;
	private bool IsNextRoundAvailable;
	public Text titleTxt;
	private string BoardType = string.Empty;
	/// <summary>
	/// Comma-separated ids of the other listed players, used by Rematch; for ids 7 and 9 it ends as
	/// "7,9" once the trailing comma is trimmed.
	/// </summary>
	private string PlayersAdded = string.Empty;
	public GameObject chatIconBtn;
	public Text chatCountText;
	private int currentRound;
	/// <summary>
	/// The local player's state as text; it stays empty when the reply has no entry for the local
	/// user.
	/// </summary>
	public string playerStateId = string.Empty;
	/// <summary>
	/// The number of score entries the local player has; other players' totals count only that many
	/// rounds, and the value carries over from the previous load if the player is not found.
	/// </summary>
	private int stopIndex;
	public List<UserScores> UserScoresData = new List<UserScores>();
	public JSONNode SubmitData;
	public GameObject NoRoundFound;
	private bool NeedUpdateBadge;
	public GameObject ContestDetailPopup;
	public GameObject ContestDetailBtn;

	private string ServerCurrentTime = string.Empty;

	/// <summary>
	/// The game whose rows are currently built; a different game id clears the rows and the title
	/// before showing.
	/// </summary>
	private string CurrentGameId = string.Empty;

	// Seconds between two reloads while the player waits (state "2").
	const float RefreshTime = 10f;

	private void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Invoked by name from the timer, without a loading screen; the reply goes straight to
	/// OnAutoRefreshListDone, so the contest button and the early state lookup are skipped.
	/// </summary>
	public void AutoRefreshList()
	{
		APIManager.Instance.needLoadingScreen = false;
		APIManager.Instance.GetScores(GameManager.Instance.gameId, OnAutoRefreshListDone);
	}

	void OnGetCurrentGameScores(JSONNode data)
	{
		// Needs more than two nodes, and the loop stops before the last node, which is read by key
		// elsewhere rather than as a player.
		if (data.Count > 2)
		{
			ContestDetailBtn.SetActive(GameDataManager.Instance.isFromContestGame);
			for (int i = 0; i < data.Count - 1; i++)
			{
				if (data[i]["Id"].AsInt == APIManager.Instance.userId)
				{
					playerStateId = data[i]["PlayerStateId"].Value;
					break;
				}
			}
		}
		OnAutoRefreshListDone(data);
	}

	public void OnPushYourTurnReceived()
	{
		// A turn push only reloads while the player is waiting ("2"), since other states already
		// reflect the current round.
		if (playerStateId.Equals("2"))
		{
			RefreshingText.GetComponent<Text>().text = string.Empty;
			APIManager.Instance.needLoadingScreen = false;
			APIManager.Instance.GetScores(GameManager.Instance.gameId, OnGetCurrentGameScores);
		}
	}

	/// <summary>
	/// Pull to refresh. Dragging the content down until offsetMax.y is below -100 shows the release
	/// hint; once it returns above -20 with the hint still set, the hint is cleared and scores
	/// reload. For example, a drag to -120 followed by a release back to -10 triggers one reload.
	/// </summary>
	public void OnScrollChange(Vector2 p)
	{
		if (!GameManager.Instance.IsFinished)
		{
			if (!RefreshingText.activeSelf)
			{
				if (content.offsetMax.y < -100f)
				{
					RefreshingText.SetActive(true);
					RefreshingText.GetComponent<Text>().text = AllString.RELEASETOREFRESH;
				}
			}
			else if (content.offsetMax.y > -20f && RefreshingText.GetComponent<Text>().text.Equals(AllString.RELEASETOREFRESH))
			{
				RefreshingText.GetComponent<Text>().text = string.Empty;
				APIManager.Instance.needLoadingScreen = false;
				APIManager.Instance.GetScores(GameManager.Instance.gameId, OnGetCurrentGameScores);
			}
		}
	}

	public void showOnSubmitRound(bool isFinished, JSONNode data)
	{
		IsFromSubmitRound = true;
		NeedUpdateBadge = true;
		SubmitData = data;
		ShowCurrentGame(isFinished);
	}

	public void ShowCurrentGame(bool IsFinished)
	{
		// Rows from another game are destroyed, so a stale list never shows under a new game.
		if (!CurrentGameId.Equals(GameManager.Instance.gameId))
		{
			Clear(content.transform);
			CurrentGameId = GameManager.Instance.gameId;
			titleTxt.text = string.Empty;
		}

		if (GameListPopup.Instance != null)
		{
			// Stops that popup's pending Invoke calls so its timed refresh does not run while this
			// panel is open.
			GameListPopup.Instance.CancelInvoke();
		}
		NavigationDrawer.Instance.Hide();
		chatCountText.text = GameScreen.Instance.ChatCountMenu.text;
		// Puts the menu one width to the left and tweens it to x = 0 over 0.25 s; OnShow runs only
		// when the tween completes, so loading starts after the slide.
		NavigationDrawer.Instance.CurrentGameMenu.anchoredPosition = new Vector3(-NavigationDrawer.Instance.CurrentGameMenu.sizeDelta.x, NavigationDrawer.Instance.CurrentGameMenu.anchoredPosition.y);
		LeanTween.move(NavigationDrawer.Instance.CurrentGameMenu, new Vector3(0f, NavigationDrawer.Instance.CurrentGameMenu.anchoredPosition.y), 0.25f).setOnComplete(OnShow);
		Finished = IsFinished;
	}

	void OnShow()
	{
		NoRoundFound.SetActive(false);
		// Falls back to a server fetch when the panel was not opened from a round submit or the
		// submitted data is missing or empty.
		if (!IsFromSubmitRound || SubmitData == null || SubmitData.Count == 0)
		{
			APIManager.Instance.needLoadingScreen = false;
			APIManager.Instance.GetScores(GameManager.Instance.gameId, OnGetCurrentGameScores);
		}
		else if (SubmitData != null && SubmitData.Count > 0)
		{
			OnGetCurrentGameScores(SubmitData);
		}
	}

	public void OnAutoRefreshListDone(JSONNode data)
	{
		WaitingText.SetActive(false);
		RefreshingText.SetActive(false);
		// Each load rebuilds everything: old rows, the player list, the local state and the score
		// list are reset before parsing.
		Clear(content.transform);
		PlayersAdded				= string.Empty;
		playerStateId 				= string.Empty;
		UserScoresData.Clear();
		if (data.Count > 0)
		{
			NoRoundFound.SetActive(false);
			titleTxt.text			= AllString.INTERMEDIATE;
			BoardType				= data[0]["BoardType"].Value;
			currentRound			= data["CurrentRound"].AsInt;
			ServerCurrentTime 		= data[0]["CurrentTime"].Value;

			for (int i = 0; i < data.Count - 1; i++)
			{
				if (data[i]["Id"].AsInt == APIManager.Instance.userId)
				{
					stopIndex 			= data[i]["Scores"].Count;
					playerStateId 		= data[i]["PlayerStateId"].Value;
					if (playerStateId.Equals("5") || playerStateId.Equals("3"))
					{
						RuleValidator.Instance.RoundBoardBlocker.SetActive(true);
						ContestDetailBtn.SetActive(false);
					}
					break;
				}
			}

			// Starts as true and is cleared by any kept player whose state is not 3, so the game
			// counts as finished only when every listed player has state 3, or when no one is
			// kept.
			GameManager.Instance.IsFinished = true;

			for (int i = 0; i < data.Count - 1; i++)
			{
				int totalScore = 0;
				for (int j = 0; j < data[i]["Scores"].Count; j++)
				{
					// Only the first stopIndex rounds count. If the local player has 2 scores and
					// another player has 10, 20 and 30, that player's total is 30.
					if (j < stopIndex)
					{
						totalScore += data[i]["Scores"][j]["Score"].AsInt;
					}
				}

				// check Eliminate user
				if (data[i]["Scores"].Count == 0 && totalScore == 0)
				{
					// Players with no score entries are left out of the list.
					continue;
				}

				UserScores userScores = new UserScores();
				userScores.userId 		= data[i]["Id"].AsInt;
				userScores.FirstName 	= data[i]["FirstName"].Value;
				userScores.PhotoURL 	= data[i]["Avatar"].Value;
				userScores.PlayerStateId= data[i]["PlayerStateId"].AsInt;

				// not eliminated
				if (userScores.PlayerStateId != 3)
				{
					GameManager.Instance.IsFinished = false;
				}
				userScores.GameId 		= data[i]["GameId"].AsInt;
				userScores.Scores 		= data[i]["Scores"].AsArray;
				userScores.TotalScore 	= totalScore;
				UserScoresData.Add(userScores);
			}

			// && binds tighter than ||, so chat shows when there are more than two nodes and the
			// state is not "5", or whenever the global chat icon is active.
			if (data.Count > 2 && !playerStateId.Equals("5") || GameDataManager.Instance.ChatBtnIcon.activeSelf)
			{
				chatIconBtn.SetActive(true);
			}
			else
			{
				chatIconBtn.SetActive(false);
			}

			if (data.Count > 2 && !playerStateId.Equals("2"))
			{
				// Each answer reschedules at most one AutoRefreshList; other states stop the
				// timer, so reloading continues only while the player is waiting.
				CancelInvoke();
			}
			else if (playerStateId.Equals("2") && gameObject.activeInHierarchy)
			{
				// While the player waits, the scores reload by themselves, one Invoke per answer
				// as in GameListPopup.
				CancelInvoke();
				Invoke("AutoRefreshList", RefreshTime);
			}

			if (UserScoresData.Count > 1)
			{
				// OrderByDescending is a stable sort, so players with equal totals keep the
				// server's order.
				UserScoresData			= SortListByTotalScore(UserScoresData);
			}
			CreateSortedList();
		}
		else
		{
			// An empty reply hides every action and shows the no-round text; the final-position
			// title is used only if IsFinished was already set.
			NextRoundButton.SetActive(false);
			IsNextRoundAvailable		= false;
			RematchButton.SetActive(false);
			WaitingText.SetActive(false);
			chatIconBtn.SetActive(false);
			NoRoundFound.SetActive(true);
			if (GameManager.Instance.IsFinished)
			{
				titleTxt.text			= AllString.FINALPOSITION;
			}
		}
		if (PlayersAdded.Length > 0)
		{
			// Drops the trailing comma added after the last id in CreateSortedList.
			PlayersAdded = PlayersAdded.Substring(0, PlayersAdded.Length - 1);
		}
	}

	void CreateSortedList()
	{
		GameTypeId = GameManager.Instance.GameType;

		// Ties share a place and the next distinct total takes its list position, so totals 50, 50
		// and 30 give places 1, 1 and 3.
		NoRoundFound.SetActive(UserScoresData.Count == 0);
		for (int i = 0; i < UserScoresData.Count; i++)
		{
			GameObject row = Instantiate(sampleCurrentGameButton);
			childexpandable child = row.GetComponent<childexpandable>();
			row.transform.SetParent(content.transform, false);
			if (i > 0 && UserScoresData[i].TotalScore == UserScoresData[i - 1].TotalScore)
			{
				UserScoresData[i].place = UserScoresData[i - 1].place;
				child.gameList.text		= UserScoresData[i].FirstName + " - " + UserScoresData[i].place + AllString.PLACE;
			}
			else
			{
				child.gameList.text	= UserScoresData[i].FirstName + " - " + (i + 1) + AllString.PLACE;
				UserScoresData[i].place		= i + 1;
			}
			if (UserScoresData[i].userId == APIManager.Instance.userId)
			{
				// The local player's row uses the cached profile sprite, or the default one; other
				// players' rows download their photo unless the path is empty or the text "null".
				if (GameDataManager.Instance.ProfileSprite != null)
				{
					child.ProfilePic.sprite	= GameDataManager.Instance.ProfileSprite;
				}
				else
				{
					child.ProfilePic.sprite			= GameDataManager.Instance.DefaultUserSprite;
				}
			}
			else if (!UserScoresData[i].PhotoURL.Equals("null") && !UserScoresData[i].PhotoURL.Equals(string.Empty) && UserScoresData[i].PhotoURL != null)
			{
				child.photoURl			= APIManager.Instance.imageURl + UserScoresData[i].PhotoURL;
				// Coroutines cannot start on an inactive object, so the download is skipped while
				// this panel is inactive.
				if (this.gameObject.activeSelf)
				{
					StartCoroutine(child.DownloadImages());
				}
			}
			else
			{
				child.ProfilePic.sprite		= GameDataManager.Instance.DefaultUserSprite;
			}
			if (APIManager.Instance.userId != UserScoresData[i].userId)
			{
				PlayersAdded				= PlayersAdded + UserScoresData[i].userId + ",";
			}
			child.TotalScoreTxt.text		= AllString.TOTAL + ": " + UserScoresData[i].TotalScore;
			if (UserScoresData[i].Scores.Count > 0)
			{
				child.initCurrentGame(UserScoresData, i, stopIndex, playerStateId);
			}
		}

		// Resets the scroll to the top, which also keeps OnScrollChange from treating the new list
		// as a pull.
		content.offsetMax				= new Vector2(content.offsetMax.x, 0f);
		// With more than one player left and the game finished, the final standings show, and a
		// rematch is offered outside contests.
		if (UserScoresData.Count > 1 && GameManager.Instance.IsFinished)
		{
			RuleValidator.Instance.RoundBoardBlocker.SetActive(true);
			GameScreen.Instance.ChatCountMenu.text = string.Empty;
			WaitingText.SetActive(false);
			titleTxt.text					= AllString.FINALPOSITION;
			if (!GameDataManager.Instance.isFromContestGame)
			{
				RematchButton.SetActive(true);
			}
		}
		else if (UserScoresData.Count <= 1 && playerStateId.Equals("3"))
		{
			titleTxt.text					= AllString.FINALPOSITION;
			RuleValidator.Instance.RoundBoardBlocker.SetActive(true);
		}
		else
		{
			RematchButton.SetActive(false);
		}
		if (playerStateId.Equals("2"))
		{
			RuleValidator.Instance.RoundBoardBlocker.SetActive(true);
			IsNextRoundAvailable			= false;
			NextRoundButton.SetActive(false);
			RematchButton.SetActive(false);
			WaitingText.SetActive(true);
			if(GameDataManager.Instance.isFromContestGame)
			{
				if (GameDataManager.Instance.CurrentContestRoundInfo.Count > 0)
				{
					// The round start comes from the contest round list at index currentRound - 1
					// and is compared with the server time from the reply, not the device clock.
					DateTime startDate 			= System.Convert.ToDateTime(GameDataManager.Instance.CurrentContestRoundInfo[currentRound - 1]["StartDate"].Value);
					DateTime currentTime 		= System.Convert.ToDateTime(ServerCurrentTime);
					TimeSpan ts					= startDate - currentTime;
					WaitingText.GetComponent<Text>().text	= AllString.ROUND + " " + currentRound + " " + AllString.startin + " ";
					// Builds, for example for 1 day, 2 h and 30 min left, the parts "1 days, 2
					// hours, 31 minutes". Minutes are shown one higher than the whole minutes
					// left, and any remaining seconds under a minute show as 1 minute.
					if(ts.Days > 0)
					{
						WaitingText.GetComponent<Text>().text += " " + ts.Days + " " + AllString.days + ",";
					}
					if(ts.Hours > 0)
					{
						WaitingText.GetComponent<Text>().text += " " + ts.Hours + " " + AllString.hours + ",";
					}
					if(ts.Minutes > 0)
					{
						WaitingText.GetComponent<Text>().text += " " + (ts.Minutes + 1) + " " + AllString.minutes;
					}
					else if(ts.Seconds > 0 && ts.TotalMinutes < 1)
					{
						WaitingText.GetComponent<Text>().text += " " + 1 + " " + AllString.minutes;
					}
				}
			}
			else
			{
				WaitingText.GetComponent<Text>().text	= AllString.WAITINGFOROPPONENT;
			}
		}
		else if (!playerStateId.Equals("3") && !playerStateId.Equals("5"))
		{
			RematchButton.SetActive(false);
			IsNextRoundAvailable					= true;
			if (IsFromSubmitRound)
			{
				NextRoundButton.SetActive(true);
			}
			else
			{
				NextRoundButton.SetActive(false);
			}
			if (GameManager.Instance.IsFinished)
			{
				IsNextRoundAvailable				= false;
				NextRoundButton.SetActive(false);
			}
			WaitingText.SetActive(false);
		}
	}

	public void HideCurrentGameMenu()
	{
		// With the board blocked or Next Round showing, the states "3", "2" and "5", or a visible
		// button, lead back to the game list; any other state reloads the board instead. An empty
		// state, meaning no loaded player, also returns to the list.
		if (RuleValidator.Instance.RoundBoardBlocker.activeSelf || NextRoundButton.activeSelf)
		{
			if (playerStateId.Equals("3") || playerStateId.Equals("2") || playerStateId.Equals("5") || NextRoundButton.activeSelf)
			{
				IsFromSubmitRound				= false;
				NavigationDrawer.Instance.ShowGameList();
				GameListPopup.Instance.CloseBtn.SetActive(false);
			}
			else
			{
				APIManager.Instance.GetBoard(GameManager.Instance.gameId, OnGetBoard);
			}
		}
		else if (playerStateId.Equals(string.Empty))
		{
			IsFromSubmitRound				= false;
			NavigationDrawer.Instance.ShowGameList();
			GameListPopup.Instance.CloseBtn.SetActive(false);
		}
		// Slides the panel one width to the left over 0.25 s and deactivates it when the tween
		// ends.
		this.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, this.gameObject.GetComponent<RectTransform>().anchoredPosition.y);
		LeanTween.move(this.gameObject.GetComponent<RectTransform>(), new Vector3(-this.gameObject.GetComponent<RectTransform>().sizeDelta.x, this.gameObject.GetComponent<RectTransform>().anchoredPosition.y), 0.25f).setOnComplete(OnHideCurrentGame);
	}

	public void OnHideCurrentGame()
	{
		this.gameObject.SetActive(false);
	}

	void Clear(Transform parent)
	{
		foreach (Transform child in parent)
		{
			// Destroy takes effect after the current update, so old rows still exist for the rest
			// of the frame.
			Destroy(child.gameObject);
		}
	}

	public void NextRoundClick()
	{
		if (IsNextRoundAvailable && !playerStateId.Equals("3") && !playerStateId.Equals("5"))
		{
			GameScreen.Instance.HeaderBar.SetActive(true);
			GameScreen.Instance.BottomBar.SetActive(true);
			// Records the game as running at most once and saves the list before fetching the
			// board.
			if (GameDataManager.Instance.RunningGameIds != null && !GameDataManager.Instance.RunningGameIds.Contains(GameManager.Instance.gameId))
			{
				GameDataManager.Instance.RunningGameIds.Add(GameManager.Instance.gameId);
			}
			PlayerPrefsManager.Instance.SetListPlayerPref(GameDataManager.Instance.RunningGameIds, "RunningGameIds");
			APIManager.Instance.GetBoard(GameManager.Instance.gameId, OnGetBoard);
		}
	}

	void OnGetBoard(JSONNode data)
	{
		IsFromSubmitRound = false;
		RuleValidator.Instance.RoundBoardBlocker.SetActive(false);
		if (RuleValidator.Instance.WaitingLabelText.activeSelf)
		{
			RuleValidator.Instance.WaitingLabelText.SetActive(false);
		}
		// The waiting state moves to the board: RuleValidator's label shows only if this panel was
		// showing its own waiting text.
		if (WaitingText.activeSelf)
		{
			RuleValidator.Instance.WaitingLabelText.SetActive(true);
		}
		RuleValidator.Instance.OnAPIGetBoard(data);
		// Deactivates the panel at once, without the slide used by HideCurrentGameMenu.
		OnHideCurrentGame();
	}

	public void OnCloseIntermediateBoard()
	{
		GameScreen.Instance.HeaderBar.SetActive(true);
		GameScreen.Instance.BottomBar.SetActive(true);
		NavigationDrawer.Instance.ShowCurrentGame(Finished);
	}

	public void Rematch()
	{
		// "1" is passed as the game state, as a new game from CreateGameNew. The other players come
		// from PlayersAdded.
		string gameStateId = "1";
		APIManager.Instance.CreateGame(GameTypeId, gameStateId, BoardType, PlayersAdded, OnAPICreateNewGame);
	}

	void OnAPICreateNewGame(JSONNode data)
	{
		// The new game becomes current in memory and in PlayerPrefs, and its board goes directly
		// to RuleValidator.
		GameManager.Instance.gameId = data["gameId"].Value;
		PlayerPrefs.SetString("GameId", GameManager.Instance.gameId);
		APIManager.Instance.GetBoard(GameManager.Instance.gameId, RuleValidator.Instance.OnAPIGetBoard);
		OnHideCurrentGame();
	}

	void OnDisable()
	{
		// Stops a pending AutoRefreshList so a hidden panel does not keep reloading.
		CancelInvoke();
		chatIconBtn.SetActive(false);
		NextRoundButton.SetActive(false);
		WaitingText.SetActive(false);
		RematchButton.SetActive(false);
		NoRoundFound.SetActive(false);
		SubmitData = null;
		NeedUpdateBadge = false;
		ContestDetailBtn.SetActive(false);
	}

	private List<UserScores> SortListByTotalScore(List<UserScores> data)
	{
		return data.OrderByDescending(user => user.TotalScore).ToList();
	}

	public void OnContestInfoClick()
	{
		APIManager.Instance.GetContestDetails(GameDataManager.Instance.currentContestId.ToString(), OnGetContest);
	}

	void OnGetContest(JSONNode data)
	{
		ContestDetailPopup.SetActive(true);
		int index			= 0;
		Contest contest 	= new Contest();
		contest.ContestName	= data[index]["Name"].Value;
		contest.ContestId	= data[index]["Id"].Value;
		// Only the first node is read; StartDate is reformatted as day/month/year, while EndDate
		// is kept as the raw text.
		contest.StartDate	= System.Convert.ToDateTime(data[index]["StartDate"].Value).ToString("dd/MM/yy");
		contest.EndDate		= data[index]["EndDate"].Value;
		contest.Description	= data[index]["Description"].Value;
		contest.GameTypeId	= data[index]["GameTypeId"].Value;
		// The game type name is looked up by id and stays unset if no entry matches.
		for (int i = 0; i < GameDataManager.Instance.GameTypeData.Count; i++)
		{
			GameType game	= GameDataManager.Instance.GameTypeData[i];
			if(game.Id.Equals(data[index]["GameTypeId"].Value))
			{
				contest.GameType	= game.Name;
				break;
			}
		}
		contest.ContestRound= data[index]["ContestRound"].AsArray;
		ContestDescription.Instance.ShowContestDescription(contest, true);
	}
}
