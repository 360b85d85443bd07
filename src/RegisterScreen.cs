/*
 * Handles account creation: it validates the form and calls sign-up, then logs in with the same
 * email and password. On success it stores the credentials and the token and opens the game
 * screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class RegisterScreen : BaseScreen
{
	public InputField EmailAdderss, UserName, PassWord, ConfimPassword;

	public void Init ()
	{
		
	}

	public void OnLoginClick ()
	{
		ScreenManager.Instance.Switch (ScreenType.Login);
	}

	/// <summary>
	/// Like OnLoginClick, this switches to the login screen.
	/// </summary>
	public void OnRegistrationClick ()
	{
		ScreenManager.Instance.Switch (ScreenType.Login);
	}

	public void OnFirstWelcomeScreenClick ()
	{
		ScreenManager.Instance.Switch (ScreenType.FirstWelcomeScreen);
	}


	public void SignUp ()
	{
		// Fields are checked in order: empty email, email format, user name, password,
		// confirmation. The confirmation is compared untrimmed, so trailing spaces must match too.
		// Date of birth is always sent empty.
		string Email = EmailAdderss.text.Trim ();
		string Password = PassWord.text.Trim ();
		string UName = UserName.text.Trim ();
		string DOB = string.Empty;
		if (Email == string.Empty) {
			ScreenManager.Instance.ShowPopup (AllString.EMAILADDRESSNOTEMPTY, AllString.POPUPTITLE, null);
		} else if (!Utilitties.IsEmail (Email)) {
			ScreenManager.Instance.ShowPopup (AllString.EMAILADDRESSNOTVALID, AllString.POPUPTITLE, null);
		} else if (UName == string.Empty) {
			ScreenManager.Instance.ShowPopup (AllString.USERNAMENOTEMPTY, AllString.POPUPTITLE, null);
		} else if (Password == string.Empty) {
			ScreenManager.Instance.ShowPopup (AllString.PASSWDADDRESSNOTEMPTY, AllString.POPUPTITLE, null);
		} else if (ConfimPassword.text != PassWord.text) {
			ScreenManager.Instance.ShowPopup (AllString.CONFIRMPASSWORDNOTMATCH, AllString.POPUPTITLE, null);
		} else {
			APIManager.Instance.SignUp (Email, Password, ScreenManager.Instance.OneSignalUserId, UName, DOB, OnAPISignUp);
		}
	}
	void OnAPISignUp (SimpleJSON.JSONNode data)
	{
		ScreenManager.Instance.ShowPopup (AllString.REGISTRATIONSUCCESSFUL, AllString.POPUPTITLE, null);
		// Logs in with the same trimmed fields, which still hold the submitted values.
		APIManager.Instance.Login (EmailAdderss.text.Trim (), PassWord.text.Trim (),ScreenManager.Instance.OneSignalUserId, OnAPILogIn);
	}


	void OnAPILogIn (SimpleJSON.JSONNode data)
	{
		string str_email = PlayerPrefs.GetString ("Email", string.Empty);
		// Stored preferences are wiped when a different email was saved before, so nothing from
		// the previous account carries over.
		if (!str_email.Equals (EmailAdderss.text.Trim ())) {
			PlayerPrefs.DeleteAll ();
		}
		PlayerPrefs.SetString ("Email", EmailAdderss.text.Trim ());
		PlayerPrefs.SetString ("Password", PassWord.text.Trim ());
		// The push id is stored here even when it is empty.
		PlayerPrefs.SetString ("OneSignalId", ScreenManager.Instance.OneSignalUserId);
		Debug.Log ("preferences set for email,pass,oneSignalId");
		APIManager.Instance.token = data ["LoginToken"].Value;
		GameDataManager.Instance.IsFirstTimeLogin = true;
		GameDataManager.Instance.SaveLoginData (data);

		// User id and login token are not written to preferences on this path.
		ScreenManager.Instance.Switch (ScreenType.GameScreen);
	}

	public void Navigation ()
	{
		ScreenManager.Instance.Switch (ScreenType.GameList);
	}

	void OnDisable ()
	{
		ConfimPassword.text = PassWord.text = UserName.text = EmailAdderss.text = string.Empty;
	}
}
