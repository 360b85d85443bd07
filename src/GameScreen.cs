/*
 * Drives the in-game header: the player photo, turn, score and dice-count labels, score tooltips
 * shown while a button is held, a scale-and-fade highlight animation, and an opponents popup.
 * Activation resets the round blocker and order, reads the game id from preferences, and either
 * loads game types first or goes straight to the game list.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GameScreen : BaseScreen
{
	public static GameScreen Instance;
	public Text Turntxt, Scoretxt, NoDiceText, WordScoretxt,GameTypeTxt;
	public GameObject animation;
	public GameView gameView;
	public Image UserPhoto;
	public GameObject WordToolTip, DiceToolTip, TotalToolTip, OScoreToolTip, HeaderBar, BottomBar;
	public Text ChatCountMenu;
	public GameObject OpponentsPopup;
	public string opponents = string.Empty;

	void Awake ()
	{
		Instance = this;
	}


	void Init ()
	{
		Debug.Log ("INit game");
		ScreenManager.Instance.SplashPanel.SetActive (false);
		// Falls back to the default sprite when no profile sprite has been loaded.
		if (GameDataManager.Instance.ProfileSprite != null) {
			UserPhoto.sprite = GameDataManager.Instance.ProfileSprite;
		} else {
			UserPhoto.sprite = GameDataManager.Instance.DefaultUserSprite;
		}
		RuleValidator.Instance.RoundBoardBlocker.SetActive (false);
		RuleValidator.Instance.currentOrder = 0;
		// The game id defaults to "0" when nothing has been stored under "GameId".
		GameManager.Instance.gameId = PlayerPrefs.GetString ("GameId", "0");
		Debug.Log ("Game Id : " + GameManager.Instance.gameId);
		// Game types are fetched only when none are held; setGameTypeData stores them, shows the
		// game list and hides its close button on that load.
		if (GameDataManager.Instance.GameTypeData.Count == 0) {
			APIManager.Instance.GetGameType (setGameTypeData);
		} else {
			NavigationDrawer.Instance.ShowGameList ();
		}
	}

	public void setGameTypeData (SimpleJSON.JSONNode data)
	{
		GameDataManager.Instance.OnAPIGetGameType (data);
		NavigationDrawer.Instance.ShowGameList ();

		GameListPopup.Instance.CloseBtn.SetActive (false);
	}

	public override void OnActivate ()
	{
		GameManager.Instance.IsForTutorial = false;
		Init ();
	}


	public void ShowAnimation (Vector3 pos)
	{
		animation.transform.position = pos;
		animation.SetActive (true);
		TweenAnimation ();

	}

	void TweenAnimation ()
	{
		// Scale and alpha are reset first, so a repeat call restarts from full size and full
		// opacity.
		animation.transform.localScale = Vector3.one;
		SetAlpha (animation.GetComponent<Image> (), 1f);

		LeanTween.scale (animation, new Vector3 (2, 2, 1), 1f);
		// Grows to double size while fading out over one second; only the fade's completion
		// deactivates the object.
		LeanTween.alpha (animation.transform as RectTransform, 0f, 1f).setOnComplete (DisableAnimation);
	}

	void SetAlpha (Image image, float alpha)
	{
		Color tmp = image.color;
		tmp.a = alpha;
		image.color = tmp;
	}

	void DisableAnimation ()
	{
		animation.SetActive (false);
	}

	public void SetTurnText ()
	{
		Turntxt.text = AllString.TURN + GameManager.Instance.GameTurn;
	}

	public void SetScoreText ()
	{
		Scoretxt.text = AllString.SCORE + GameManager.Instance.GameScore;
	}

	public void SetDiceCount (int count)
	{
		NoDiceText.text = count.ToString ();
	}

	// tooltip is the number (1-4) of the score button pressed.
	// 1 - Word, 2 - Dice, 3 - Total, 4 - O-score
	public void OnPointerDown (int tooltip)
	{
		if (tooltip == 1)
			WordToolTip.SetActive (true);
		else if (tooltip == 2)
			DiceToolTip.SetActive (true);
		else if (tooltip == 3)
			TotalToolTip.SetActive (true);
		else if (tooltip == 4)
			OScoreToolTip.SetActive (true);
	}

	/// <summary>
	/// Mirrors OnPointerDown with the same 1 to 4 numbering, hiding the tooltip; other values do
	/// nothing.
	/// </summary>
	public void OnpointerUp (int tooltip)
	{
		if (tooltip == 1)
			WordToolTip.SetActive (false);
		else if (tooltip == 2)
			DiceToolTip.SetActive (false);
		else if (tooltip == 3)
			TotalToolTip.SetActive (false);
		else if (tooltip == 4)
			OScoreToolTip.SetActive (false);

	}



	public void ShowOpponentPopup ()
	{
		Debug.Log ("total user : " + GameDataManager.Instance.TotalUsersInGame);
		// Only games with more than two players get the popup. It keeps the popup's current x and
		// sits below the touch point by 7.84% of screen height; on a 1920 px tall screen that is
		// about 150.5 px.
		if (GameDataManager.Instance.TotalUsersInGame > 2) {
			float height = Screen.height * 7.84f / 100f;
			ScreenManager.Instance.ShowBoardOpponentPopup (opponents, ScreenManager.Instance.BoardOpponentPopup.transform.position.x, Input.mousePosition.y - height);
		}
	}
}
