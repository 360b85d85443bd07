using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Small helpers: clearing a parent's children and checking an e-mail address.
/// </summary>
public static class Utilitties
{
	/// <summary>
	/// Takes every child off the parent and destroys it, so childCount drops at once (Destroy
	/// itself is deferred to the end of the frame).
	/// </summary>
	public static void Clear (Transform parent)
	{
		foreach (Transform child in parent) {
			child.SetParent (null);
			Object.Destroy (child.gameObject);
		}
	}

	public static bool IsEmail (string s)
	{
		return Regex.IsMatch (s, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
	}
}
