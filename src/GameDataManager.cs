/*
 * Keeps the logged-in player's profile, the game-type list and per-game flags in one scene object,
 * which other scripts reach through the static Instance set in Awake. Awake first loads the saved
 * running-game ids from PlayerPrefsManager, so that manager must already be awake. After login,
 * SaveLoginData copies the user's JSON fields into the public fields, pushes the user id into
 * APIManager and the theme colour onto GameManager's background, and starts an asynchronous avatar
 * download whose callback fills ProfileSprite later. OnAPIGetGameType and OnGetAllGameUsers
 * rebuild GameTypeData and TotalUsersInGame from API responses.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// Holds the logged-in user's data, the game types, per-game flags and the tile colours.
/// </summary>
public class GameDataManager : MonoBehaviour
{
	/// <summary>
	/// Set by the most recent Awake; null until this object has woken.
	/// </summary>
	public static GameDataManager Instance;

	public string strFirstName = string.Empty;
	public string strEmail = string.Empty;
	public string strAvatar = string.Empty;
	/// <summary>
	/// Kept as the server's string value, not a bool; "0" until login overwrites it.
	/// </summary>
	public string strIsRandom = "0";
	public string strTheme = string.Empty;
	/// <summary>
	/// White until a saved theme is applied at login.
	/// </summary>
	public Color Theme = Color.white;
	/// <summary>
	/// Integer flag copied straight from the login response.
	/// </summary>
	public int isPurchased;

	public Sprite ProfileSprite;
	public Sprite DefaultUserSprite;
	public Sprite GroupUserSprite;

	// Tray: placed but not yet confirmed; checkedLetter: confirmed this round; PrevRoundLetter:
	// laid in an earlier round.
	public Color TrayColor = new Color (1f, 0.85f, 0.4f, 1f);
	public Color checkedLetter = new Color (0.55f, 0.85f, 0.45f, 1f);
	public Color PrevRoundLetter = new Color (0.75f, 0.75f, 0.75f, 1f);

	public bool IsFirstTimeLogin;
	public bool isFromCreatGame;
	public bool isFromContestGame;
	public string currentContestId = string.Empty;
	/// <summary>
	/// Starts as an empty JSON array so readers can index it before a contest round is loaded.
	/// </summary>
	public JSONNode CurrentContestRoundInfo = new JSONArray ();
	public int TotalUsersInGame;
	public List<GameType> GameTypeData = new List<GameType> ();
	/// <summary>
	/// Never null after Awake: a missing preference becomes an empty list.
	/// </summary>
	public List<string> RunningGameIds;
	public GameObject ChatBtnIcon;

	void Awake ()
	{
		Instance = this;
		// Requires PlayerPrefsManager.Instance to be set already; the scene builder adds that
		// manager before this one so its Awake runs first.
		RunningGameIds = PlayerPrefsManager.Instance.GetListPlayerPref ("RunningGameIds");
		if (RunningGameIds == null) {
			RunningGameIds = new List<string> ();
		}
	}

	public void SaveLoginData (JSONNode user)
	{
		// The user id lives on APIManager, not here.
		APIManager.Instance.userId = user ["Id"].AsInt;
		strFirstName = user ["FirstName"].Value;
		strEmail = user ["Email"].Value;
		strAvatar = user ["Avatar"].Value;
		strIsRandom = user ["isRandom"].Value;
		isPurchased = user ["isPurchased"].AsInt;
		strTheme = user ["Theme"].Value;
		// An empty theme keeps the current Theme colour and leaves the background untouched;
		// requires GameManager.Instance.bg when a theme is present.
		if (strTheme.Length > 0) {
			Theme = HexColor.HexToColor (strTheme);
			// The saved theme colours the background, as ColorButton does when it is picked.
			GameManager.Instance.bg.color = Theme;
		}

		// The server can send the literal text "null" for no avatar, so both that and an empty
		// string count as missing.
		if (strAvatar != string.Empty && strAvatar != "null") {
			LoadImageFromServer loadImage = new LoadImageFromServer ();
			// The download is asynchronous; ProfileSprite stays at its old value until
			// OnProfileImage runs.
			loadImage.GetImage (this, APIManager.Instance.imageURl + strAvatar, OnProfileImage);
		} else {
			// Clears a sprite left over from a previous login.
			ProfileSprite = null;
		}
	}

	void OnProfileImage (Sprite sprite)
	{
		ProfileSprite = sprite;
	}

	public void OnAPIGetGameType (JSONNode types)
	{
		// Cleared first so a repeated call replaces the list instead of appending duplicates.
		GameTypeData.Clear ();
		for (int i = 0; i < types.Count; i++) {
			GameType type = new GameType ();
			type.Id = types [i] ["Id"].Value;
			type.Name = types [i] ["Name"].Value;
			// index is the position in the response, e.g. the third type gets index 2.
			type.index = i;
			GameTypeData.Add (type);
		}
	}

	public void OnGetAllGameUsers (JSONNode users)
	{
		// Stores only the count of users in the response, not the users themselves.
		TotalUsersInGame = users.Count;
	}
}
