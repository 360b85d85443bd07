/*
 * Runs the profile side menu: it fills the form from cached user data at once, refreshes it from
 * the server, and sends an edit only when something changed. Name, email, the random-game toggle,
 * theme colour, a picked photo and an optional new password all go in one edit request. It also
 * handles the upgrade purchase, which hides the upgrade controls once the server confirms. Two
 * logout paths both wipe every stored preference and return to the welcome screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewProfileScreen : MonoBehaviour
{
	public static NewProfileScreen Instance;
	string fname = string.Empty;
	string lname = string.Empty;
	/// <summary>
	/// Holds "1" or "0" to match the string form of GameDataManager's random flag.
	/// </summary>
	string randomOnOffId = string.Empty;
	string dob = string.Empty;

	public Text username;
	public Text emailTxt;
	public InputField userName, password, email;
	public GameObject editUsernameButton, editPasswordButton, editEmailButton, editDateOfBirthButton, themeObj;
	public Image profileImage;
	public Image ThemeImage;
	public Toggle[] randomOnOff;
	public Toggle randomOnOffToggle;

	string spriteForImg;
	const float CacheDurationInHrs = 300f;
	Texture2D texture;
	public GameObject UpgradeBtn, upgradeInfo, upgradeIAPPopup;
	/// <summary>
	/// Photo data taken from ImagePicker; empty when no new photo is to be sent, and cleared after
	/// a successful edit.
	/// </summary>
	string PhotoEncdeString = string.Empty;

	void Awake ()
	{
		Instance = this;

	}

	public void ShowProfile ()
	{
		NavigationDrawer.Instance.ProfileMenu.anchoredPosition = new Vector3 (-NavigationDrawer.Instance.ProfileMenu.sizeDelta.x, NavigationDrawer.Instance.ProfileMenu.anchoredPosition.y);
		LeanTween.move (NavigationDrawer.Instance.ProfileMenu, new Vector3 (0f, NavigationDrawer.Instance.ProfileMenu.anchoredPosition.y), 0.25f).setOnComplete (OnShow);
	}

	void OnShow ()
	{
		// Cached data fills the form at once; GetProfile fills it again after the server reply is
		// saved.
		LoadProfileData ();
		ThemeImage.color = GameDataManager.Instance.Theme;
		APIManager.Instance.GetProfile (GetProfile);
	}

	void GetProfile (SimpleJSON.JSONNode data)
	{
		GameDataManager.Instance.SaveLoginData (data);
		LoadProfileData ();
	}

	void LoadProfileData ()
	{
		if (GameDataManager.Instance.ProfileSprite != null) {
			profileImage.sprite = GameDataManager.Instance.ProfileSprite;
		} else {
			profileImage.sprite = GameDataManager.Instance.DefaultUserSprite;
		}
			
		userName.text = GameDataManager.Instance.strFirstName;
		email.text = GameDataManager.Instance.strEmail;

		// The toggle is on only when the stored flag prints as "1".
		randomOnOffToggle.isOn = GameDataManager.Instance.strIsRandom.ToString ().Equals ("1");
		UpgradeBtn.SetActive (GameDataManager.Instance.isPurchased != 1);
		upgradeInfo.SetActive (GameDataManager.Instance.isPurchased != 1);
	}

	public void ProfileScreen ()
	{
		if (randomOnOffToggle.isOn) {
			randomOnOffId = "1";
		} else {
			randomOnOffId = "0";
		}
		fname = userName.text;

		string mail = email.text.Trim ();
		string newPassword = password.text.Trim ();
		// Without an ImagePicker the previous value stays, which is empty after any successful
		// edit.
		if (ImagePicker.Instance != null) {
			if (ImagePicker.Instance.PhotoEncdeString != null) {
				PhotoEncdeString = ImagePicker.Instance.PhotoEncdeString;
			} else
				PhotoEncdeString = string.Empty;
		}

		// Checks run in order: empty name, malformed email, empty email. The request is then sent
		// only if the name, email, random flag or theme differ, a photo is pending or a password
		// was typed; otherwise the menu just closes.
		if (fname == string.Empty) {
			ScreenManager.Instance.ShowPopup (AllString.ENTERUSERNAME, AllString.POPUPTITLE, null);
		} else if (mail.Length > 0 && (!Utilitties.IsEmail (email.text))) {
			ScreenManager.Instance.ShowPopup (AllString.EMAILADDRESSNOTVALID, AllString.POPUPTITLE, null);
		} else if (mail.Length == 0) {
			ScreenManager.Instance.ShowPopup (AllString.EMAILADDRESSNOTEMPTY, AllString.POPUPTITLE, null);
		} else if (fname != GameDataManager.Instance.strFirstName || 
			mail != GameDataManager.Instance.strEmail ||
			randomOnOffId != GameDataManager.Instance.strIsRandom.ToString () ||  ThemeImage.color != GameDataManager.Instance.Theme || PhotoEncdeString != string.Empty || newPassword != string.Empty) {

			// The theme is applied locally and kept as a hex string before the request goes out.
			if (ThemeImage.color != GameDataManager.Instance.Theme) {
				GameDataManager.Instance.Theme = ThemeImage.color;
				GameDataManager.Instance.strTheme = HexColor.ColorToHex (GameDataManager.Instance.Theme);
			}
			Debug.Log("PhotoEncdeString : " + PhotoEncdeString);
			APIManager.Instance.EditProfile (fname, lname, mail, newPassword, string.Empty, randomOnOffId, PhotoEncdeString,GameDataManager.Instance.strTheme, OnAPIEditProfile);
		} else {
			NavigationDrawer.Instance.HideProfileMenu ();
		}
	}

	void OnAPIEditProfile (SimpleJSON.JSONNode data)
	{
		PhotoEncdeString = string.Empty;
		PlayerPrefs.SetString ("Email", email.text.Trim ());
		// The stored password changes only when a new one was typed.
		if (password.text.Trim () != string.Empty)
			PlayerPrefs.SetString ("Password", password.text.Trim ());
		GameDataManager.Instance.SaveLoginData (data);
		NavigationDrawer.Instance.HideProfileMenu ();
	}

	public void SetTheme ()
	{
		themeObj.SetActive (true);
	}

	void OnDisable ()
	{
		dob = string.Empty;
	}

	/// <summary>
	/// Raises the button logout event.
	/// </summary>
	public void onButtonLogout ()
	{
		APIManager.Instance.token = string.Empty;
		// DeleteAll removes every stored key, including the saved email, password, token and push
		// id.
		PlayerPrefs.DeleteAll ();
		gameObject.SetActive (false);
		NavigationDrawer.Instance.HideInformation ();
		NavigationDrawer.Instance.Hide ();
		ScreenManager.Instance.Switch (ScreenType.FirstWelcomeScreen);
	}

	public void OnIAPPopupShow ()
	{
		// Test builds skip the store popup and go straight to the server call that records the
		// upgrade.
		if (!APIManager.Instance.IsTestBuild) {
			upgradeIAPPopup.SetActive (true);
		} else {
			OnUpgradePurchased ();
		}
	}

	public void OnUpgradeBtnClick ()
	{
		IAPManager.Instance.BuyUpgradeProfile ();
	}

	public void OnUpgradePurchased ()
	{
		APIManager.Instance.RemoveAds (OnRemoveAds);
	}

	void OnRemoveAds (SimpleJSON.JSONNode data)
	{
		upgradeIAPPopup.SetActive (false);
		UpgradeBtn.SetActive (false);
		upgradeInfo.SetActive (false);
		// 1 is the value LoadProfileData checks to keep the upgrade controls hidden.
		GameDataManager.Instance.isPurchased = 1;
	}

	public void OnLogoutBtnClick ()
	{
		APIManager.Instance.LogOut (OnLogout);
	}
	/// <summary>
	/// Same cleanup as onButtonLogout, but it runs only after the server answers the logout call.
	/// </summary>
	public void OnLogout (SimpleJSON.JSONNode data)
	{
		APIManager.Instance.token = string.Empty;
		PlayerPrefs.DeleteAll ();
		gameObject.SetActive (false);
		NavigationDrawer.Instance.HideInformation ();
		NavigationDrawer.Instance.Hide ();
		ScreenManager.Instance.Switch (ScreenType.FirstWelcomeScreen);
	}	
}
