using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Small helpers: clearing a parent's children and checking an e-mail address.
/// </summary>
public static class Utilitties
{
	/// <summary>
	/// Destroys every child; Destroy is deferred, so childCount drops at the end of the frame.
	/// </summary>
	public static void Clear (Transform parent)
	{
		foreach (Transform child in parent) {
			Object.Destroy (child.gameObject);
		}
	}

	public static bool IsEmail (string s)
	{
		return Regex.IsMatch (s, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
	}
}
