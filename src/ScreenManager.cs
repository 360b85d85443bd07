using UnityEngine;
using UnityEngine.Events;
using SimpleJSON;

/// <summary>
/// Switches the screens, shows the shared popups and overlays, and starts the app: with a saved
/// login it logs in again, otherwise it opens the welcome screen.
/// </summary>
public class ScreenManager : MonoBehaviour
{
	public static ScreenManager Instance;
	public static bool IsPushGame;

	public BaseScreen[] ScreenObjects;
	public BaseScreen CurrentScreen;
	public Canvas rootCanvas;

	public GenericPopup Popup;
	public SampleConfirmPopup ConfirmPopup;
	public GenericConfirmPopup ConfirmOpponentPopup;
	public GenericOpponentPopup BoardOpponentPopup;

	public GameObject SplashPanel;
	public GameObject Loading;
	public GameObject TimeoutPopup;
	public TutorialPopup TutorialIntro;

	public string OneSignalUserId = string.Empty;

	void Awake ()
	{
		Instance = this;
	}

	void Start ()
	{
		SplashPanel.SetActive (true);
		string email = PlayerPrefs.GetString ("Email", string.Empty);
		string password = PlayerPrefs.GetString ("Password", string.Empty);
		if (email != string.Empty && password != string.Empty) {
			APIManager.Instance.IsAutoLogin = true;
			APIManager.Instance.Login (email, password, OneSignalUserId, OnAutoLogin);
		} else {
			Init (ScreenType.FirstWelcomeScreen);
		}
	}

	void OnAutoLogin (JSONNode data)
	{
		GameDataManager.Instance.IsFirstTimeLogin = true;
		PlayerPrefs.SetInt ("UserId", data ["Id"].AsInt);
		PlayerPrefs.SetString ("LoginToken", data ["LoginToken"].Value);
		APIManager.Instance.token = data ["LoginToken"].Value;
		GameDataManager.Instance.SaveLoginData (data);
		GameDataManager.Instance.OnAPIGetGameType (data ["GameType"]);
		OnStart ();
	}

	/// <summary>
	/// Shows the given screen at once, without a slide, and hides the others.
	/// </summary>
	public void Init (ScreenType type)
	{
		foreach (BaseScreen baseScreen in ScreenObjects) {
			if (baseScreen.screen != type) {
				baseScreen.gameObject.SetActive (false);
			}
		}
		CurrentScreen = GetScreen (type);
		CurrentScreen.gameObject.SetActive (true);
		CurrentScreen.transform.position = new Vector3 (Screen.width * 0.5f, CurrentScreen.transform.position.y, CurrentScreen.transform.position.z);
		CurrentScreen.OnActivate ();
		if (CurrentScreen is FirstWelcomeScreen) {
			((FirstWelcomeScreen)CurrentScreen).Init ();
		}
	}

	public void Switch (ScreenType type, bool isBack = false)
	{
		if (CurrentScreen == null) {
			Init (type);
			return;
		}
		CurrentScreen.Switch (type, isBack, isBack ? -1 : 1);
		CurrentScreen = GetScreen (type);
	}

	/// <summary>
	/// After login: opens the game screen.
	/// </summary>
	public void OnStart ()
	{
		Switch (ScreenType.GameScreen);
		// After a login the tutorial's intro is offered, unless the player ticked "don't show again".
		if (GameDataManager.Instance.IsFirstTimeLogin && PlayerPrefs.GetString ("IsViewTutorial", "true") == "true") {
			GameDataManager.Instance.IsFirstTimeLogin = false;
			TutorialIntro.gameObject.SetActive (true);
			TutorialIntro.show (false);
		}
	}

	BaseScreen GetScreen (ScreenType type)
	{
		foreach (BaseScreen baseScreen in ScreenObjects) {
			if (baseScreen.screen == type) {
				return baseScreen;
			}
		}
		return null;
	}

	public void ShowPopup (string message, string title, UnityAction onOk = null)
	{
		Popup.gameObject.SetActive (true);
		Popup.Show (message, title, onOk);
	}

	public void ShowConfirm (string title, string message, string okText, string cancelText, UnityAction onOk, UnityAction onCancel = null)
	{
		ConfirmPopup.gameObject.SetActive (true);
		ConfirmPopup.Show (title, message, okText, cancelText, onOk, onCancel);
	}

	public void ShowConfirmPopup (string title, string json, UnityAction<string> onOk, UnityAction onCancel)
	{
		ConfirmOpponentPopup.gameObject.SetActive (true);
		ConfirmOpponentPopup.Show (title, json, onOk, onCancel);
	}

	public void ShowBoardOpponentPopup (string names, float x, float y)
	{
		BoardOpponentPopup.gameObject.SetActive (true);
		BoardOpponentPopup.Show (names, x, y);
	}

	/// <summary>
	/// The time-out popup's retry: sends the request that timed out again.
	/// </summary>
	public void OnTimeoutRetry ()
	{
		TimeoutPopup.SetActive (false);
		APIManager.Instance.OnTimeOutTryAgian ();
	}
}
