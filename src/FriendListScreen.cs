/*
 * Shows the user's friends as a list of row prefabs, either as a menu for deleting friends or,
 * when opened from game creation, as a checklist for picking players. showFriendList slides the
 * panel in, and OnShow then fetches friends from the API. OnAPIFriendList fills PlayerData,
 * CreateList builds one PlayerInfo row per entry into PlayerInfoData, and avatars download one
 * after another. PlayerData and PlayerInfoData stay parallel by index, which DeleteFriend and
 * refreshFriendSelected both rely on. refreshFriendSelected writes the ticked rows back into
 * CreateGameNew's lists before closing.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class FriendListScreen : MonoBehaviour
{
	public static FriendListScreen Instance;
	public GameObject Player, PlayerForMenu;
	public RectTransform Parent;
	public ToggleGroup toggleGroup;
	/// <summary>
	/// Set each time the list is shown; it picks the row prefab, which buttons appear, and whether
	/// rows get restored toggles or a delete listener.
	/// </summary>
	public bool FromCreateGame = false;
	/// <summary>
	/// Row index of the pending delete, kept between DeleteFriend and its API callback; only one
	/// pending delete is tracked at a time.
	/// </summary>
	int deleteFrndIndex;

	public GameObject SearchFriendBtn, SaveSelectedBtn;
	public List<Info> PlayerData = new List<Info> ();
	public List<PlayerInfo> PlayerInfoData = new List<PlayerInfo> ();


	void Awake ()
	{
		Instance = this;

	}

	public void showFriendList (bool IsFromCreateGame)
	{
		FromCreateGame = IsFromCreateGame;
		// Places the menu one width to the left, then tweens it to x 0 over 0.25 s; the list is
		// requested only once the slide finishes.
		NavigationDrawer.Instance.FriendListMenu.anchoredPosition = new Vector3 (-NavigationDrawer.Instance.FriendListMenu.sizeDelta.x, NavigationDrawer.Instance.FriendListMenu.anchoredPosition.y);
		LeanTween.move (NavigationDrawer.Instance.FriendListMenu, new Vector3 (0f, NavigationDrawer.Instance.FriendListMenu.anchoredPosition.y), 0.25f).setOnComplete (OnShow);
	}

	void OnShow ()
	{
		Clear (Parent);

		SearchFriendBtn.SetActive (!FromCreateGame);
		SaveSelectedBtn.SetActive (FromCreateGame);
		APIManager.Instance.FriendList (OnAPIFriendList);
	}

	void OnAPIFriendList (JSONNode data)
	{
		Debug.Log ("count : " + data.Count);
		if (data.Count > 0) {
			PlayerData.Clear ();
			if (CreateGameNew.Instance != null)
				CreateGameNew.Instance.GameUser.Clear ();
			
			for (int i = 0; i < data.Count; i++) {
				// The signed-in user's own entry is skipped, so a response holding only that user
				// leaves an empty list and shows no popup.
				if (data [i] ["Id"].AsInt == APIManager.Instance.userId) {
					continue;
				}

				Info info = new Info ();
				info.id = data [i] ["Id"].AsInt;
				// A missing first name arrives as the text "null"; in that case name keeps its
				// default.
				if (!data [i] ["FirstName"].Value.Equals ("null"))
					info.name = data [i] ["FirstName"].Value;
				
				info.email = data [i] ["Email"].Value;
				// Avatar paths are joined to the image base URL; an empty imageUrl later means the
				// default sprite and no download.
				if (!data [i] ["Avatar"].Value.Equals (string.Empty) && !data [i] ["Avatar"].Value.Equals ("null")) {
					info.imageUrl = APIManager.Instance.imageURl + data [i] ["Avatar"].Value;
				} else {
					info.imageUrl = string.Empty;
				}

				PlayerData.Add (info);
			}

			CreateList ();
		} else {
			ScreenManager.Instance.ShowConfirm (AllString.POPUPTITLE, AllString.FRIENNDNOTFOUND, AllString.BUTTONSearch, AllString.BUTTONNee, OnFriendSearch, OnHideFrienListPopup);
		}
	}

	public void OnFriendSearch ()
	{
		NavigationDrawer.Instance.ShowSearchFriendScreen ();
		NavigationDrawer.Instance.HideFriendListScreen ();
	}

	void CreateList ()
	{
		// Stops any avatar download still running over rows that are about to be destroyed.
		StopAllCoroutines ();
		Clear (Parent);
		PlayerInfoData.Clear ();
		GameObject go;
		if (FromCreateGame) {
			go = Player;
		} else {
			go = PlayerForMenu;
		}
		for (int i = 0; i < PlayerData.Count; i++) {
			Info info = PlayerData [i];

			GameObject row = Instantiate (go);

			PlayerInfo element = row.GetComponent<PlayerInfo> ();
			element.id = info.id;
			// index equals the PlayerData position, so the delete callback can remove the matching
			// entry.
			element.index = i;
			element.playerNameTxt.text = info.name;
			element.email.text = info.email;

			// A row is pre-ticked when its id already appears in either of CreateGameNew's
			// selection lists.
			if (FromCreateGame) {
				if (CreateGameNew.Instance != null) {
					for (int j = 0; j < CreateGameNew.Instance.RandomGameUserData.Count; j++) {
						if (CreateGameNew.Instance.RandomGameUserData [j].id == element.id) {
							element.PlayerSelectToggle.isOn = true;
							break;
						}
					}
					for (int j = 0; j < CreateGameNew.Instance.GameUserData.Count; j++) {
						if (CreateGameNew.Instance.GameUserData [j].id == element.id) {
							element.PlayerSelectToggle.isOn = true;
							break;
						}
					}
				}
			} else {
				element.DeleteFriendBtn.onClick.AddListener (delegate {
					DeleteFriend (element.index, element.id);
				});
			}

			element.PhotoUrl = info.imageUrl;
			if (element.PhotoUrl == string.Empty) {
				element.UserPhoto.sprite = GameDataManager.Instance.DefaultUserSprite;
			}
			row.transform.SetParent (Parent, false);
			PlayerInfoData.Add (element);
		}
		// Downloads run one at a time in list order, each waiting for the previous one to finish.
		StartCoroutine (download ());
	}

	public IEnumerator download ()
	{
		yield return StartCoroutine (DownloadTextures ());
	}

	private IEnumerator DownloadTextures ()
	{
		foreach (var playerinfo in PlayerInfoData) {
			if (playerinfo.PhotoUrl != string.Empty) {
				yield return StartCoroutine (playerinfo.DownloadImages ());
			}
		}
	}

	void Clear (Transform parent)
	{
		foreach (Transform child in parent) {
			// Destroy takes effect at the end of the frame, so the children still exist until
			// then.
			Destroy (child.gameObject);
		}
	}

	void DeleteFriend (int index, int id)
	{
		deleteFrndIndex = index;
		APIManager.Instance.DeleteFriend (id, OnDeleteFriend);
	}

	void OnDeleteFriend (JSONNode data)
	{
		// After removal the list is rebuilt, which renumbers every row's index; with no friends
		// left the panel is emptied and a popup offers search.
		if (PlayerInfoData.Count > deleteFrndIndex) {
			PlayerData.RemoveAt (deleteFrndIndex);
			if (PlayerData.Count > 0) {
				CreateList ();
			} else {
				Clear (Parent);
				ScreenManager.Instance.ShowPopup (AllString.FRIENNDNOTFOUND, AllString.POPUPTITLE, OnFriendSearch);
			}
		}
	}

	public void refreshFriendSelected ()
	{
		int newAdd = 0;
		if (CreateGameNew.Instance != null && GameDataManager.Instance.isFromCreatGame) {
			// For each row: if its id is in RandomGameUserData or SearchedUser, an unticked row is
			// removed from that list and nothing is added; otherwise a ticked row's friend is
			// appended to GameUser. Example: friend 7, ticked and in neither list, goes to
			// GameUser; friend 9, unticked and in SearchedUser, is removed from it.
			for (int i = 0; i < PlayerInfoData.Count; i++) {
				newAdd = 1;

				for (int j = 0; j < CreateGameNew.Instance.RandomGameUserData.Count; j++) {
					if (CreateGameNew.Instance.RandomGameUserData [j].id == PlayerData [i].id) {
						newAdd = 0;
						if (!PlayerInfoData [i].PlayerSelectToggle.isOn)
							CreateGameNew.Instance.RandomGameUserData.RemoveAt (j);
						break;
					}
				}

				for (int j = 0; j < CreateGameNew.Instance.SearchedUser.Count; j++) {
					if (CreateGameNew.Instance.SearchedUser [j].id == PlayerData [i].id) {
						newAdd = 0;
						if (!PlayerInfoData [i].PlayerSelectToggle.isOn)
							CreateGameNew.Instance.SearchedUser.RemoveAt (j);
						break;
					}
				}

				if (newAdd == 1 && PlayerInfoData [i].PlayerSelectToggle.isOn) {
					CreateGameNew.Instance.GameUser.Add (PlayerData [i]);
				}
			}
			CreateGameNew.Instance.CreateInvitedFriendsList ();
			// Resets the invited list's top offset to 0 after that list is rebuilt.
			CreateGameNew.Instance.InvitedContent.GetComponent<RectTransform> ().offsetMax = new Vector2 (CreateGameNew.Instance.InvitedContent.GetComponent<RectTransform> ().offsetMax.x, 0);
		}
		OnHideFrienListPopup ();
	}

	public void OnHideFrienListPopup ()
	{
		Clear (Parent);
		gameObject.SetActive (false);
	}
}
