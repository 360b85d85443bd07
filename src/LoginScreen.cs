/*
 * Handles the email and password login form: it validates input, calls the login API, and on
 * success stores credentials and the token, loads user and game-type data from the response, and
 * hands control to ScreenManager.OnStart. The other buttons only switch screens.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginScreen : BaseScreen
{

	public InputField EmailAdderss;
	public InputField PassWord;
	public string FnameTemp;


	public void Init ()
	{
		
	}

	public void OnRegisterClick ()
	{
		ScreenManager.Instance.Switch (ScreenType.Signup);
	}

	public void OnLoginLoginClick ()
	{
		ScreenManager.Instance.Switch (ScreenType.GameList);
	}

	public void OnFirstWelcomeScreenClick ()
	{
		ScreenManager.Instance.Switch (ScreenType.FirstWelcomeScreen);
	}

	public override void OnActivate ()
	{
		
	}

	public void Login ()
	{
		// Checks run in order: empty email, malformed email, empty password; the first failure
		// shows a popup and no request is sent.
		string Email = EmailAdderss.text.Trim ();
		string Password = PassWord.text.Trim ();
		if (Email == string.Empty) {
			ScreenManager.Instance.ShowPopup (AllString.EMAILADDRESSNOTEMPTY, AllString.POPUPTITLE, null);
		} else if (!Utilitties.IsEmail (Email)) {
			ScreenManager.Instance.ShowPopup (AllString.EMAILADDRESSNOTVALID, AllString.POPUPTITLE, null);
		} else if (Password == string.Empty) {
			ScreenManager.Instance.ShowPopup (AllString.PASSWDADDRESSNOTEMPTY, AllString.POPUPTITLE, null);
		} else {
			APIManager.Instance.Login (Email, Password, ScreenManager.Instance.OneSignalUserId, OnAPILogIn);		}
	}


	void OnAPILogIn (SimpleJSON.JSONNode data)
	{
		GameDataManager.Instance.IsFirstTimeLogin = true;

		// The fields are read here, before control moves on; OnDisable empties them whenever this
		// screen is deactivated.
		PlayerPrefs.SetString ("Email", EmailAdderss.text.Trim ());
		PlayerPrefs.SetString ("Password", PassWord.text.Trim ());
		PlayerPrefs.SetInt ("UserId", data ["Id"].AsInt);
		PlayerPrefs.SetString ("LoginToken", data ["LoginToken"].Value);
		// The push id is written only when one is known, so an earlier stored value is otherwise
		// kept.
		if (!ScreenManager.Instance.OneSignalUserId.Equals (string.Empty)) {
			PlayerPrefs.SetString ("OneSignalId", ScreenManager.Instance.OneSignalUserId);
		}
		Debug.Log ("preferences set for email,pass,oneSignalId");
		APIManager.Instance.token = data ["LoginToken"].Value;
		GameDataManager.Instance.SaveLoginData (data);

		// The login response carries the game types, so they are loaded from it directly.
		GameDataManager.Instance.OnAPIGetGameType (data ["GameType"]);

		ScreenManager.Instance.OnStart ();
	}

	void OnDisable ()
	{
		EmailAdderss.text = PassWord.text = string.Empty;
	}

	public void ONEmailEdit ()
	{
		TouchScreenKeyboard.hideInput = false;
	}

	public void ForgotPasswordClick ()
	{
		string Email = EmailAdderss.text.Trim ();
		// Only emptiness is checked here; the server's message is shown as returned.
		if (Email.Length > 0) {
			APIManager.Instance.ForgetPassword (Email, OnForgotPassword);
		} else {
			ScreenManager.Instance.ShowPopup (AllString.EMAILADDRESSNOTEMPTY, AllString.POPUPTITLE, null);
		}
	}

	void OnForgotPassword (SimpleJSON.JSONNode data)
	{
		ScreenManager.Instance.ShowPopup (data ["message"].Value, AllString.POPUPTITLE, null);
	}


}
