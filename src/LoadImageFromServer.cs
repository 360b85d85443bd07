using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Downloads an image and hands it back as a Sprite, or null when the download failed.
/// </summary>
public class LoadImageFromServer
{
	public void GetImage (MonoBehaviour host, string url, Action<Sprite> onDone)
	{
		host.StartCoroutine (Download (url, onDone));
	}

	/// <summary>
	/// The download itself, for a caller that runs or waits on it as its own coroutine.
	/// </summary>
	public IEnumerator Download (string url, Action<Sprite> onDone)
	{
		WWW www = new WWW (url);
		yield return www;
		if (!string.IsNullOrEmpty (www.error) || www.texture == null) {
			onDone (null);
		} else {
			Texture2D texture = www.texture;
			onDone (Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0.5f, 0.5f)));
		}
	}
}
