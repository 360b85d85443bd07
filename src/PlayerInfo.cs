using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One player row (friend, search result or invitee); loads the player's picture from PhotoUrl.
/// </summary>
public class PlayerInfo : MonoBehaviour
{
	public int id;
	public int index;
	public Text playerNameTxt;
	public Text email;
	public Toggle PlayerSelectToggle;
	public Button DeleteFriendBtn;
	public Image UserPhoto;
	public string PhotoUrl = string.Empty;

	public IEnumerator DownloadImages ()
	{
		return new LoadImageFromServer ().Download (PhotoUrl, OnImageDownloadComplete);
	}

	public void OnImageDownloadComplete (Sprite s)
	{
		if (s != null) {
			UserPhoto.sprite = s;
		}
	}
}
