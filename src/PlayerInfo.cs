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
		WWW www = new WWW (PhotoUrl);
		yield return www;
		if (string.IsNullOrEmpty (www.error) && www.texture != null) {
			Texture2D texture = www.texture;
			OnImageDownloadComplete (Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0.5f, 0.5f)));
		}
	}

	public void OnImageDownloadComplete (Sprite s)
	{
		if (s != null) {
			UserPhoto.sprite = s;
		}
	}
}
