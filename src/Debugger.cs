using UnityEngine;

/// <summary>
/// Logs the API traffic.
/// </summary>
public static class Debugger
{
	public static void Log (string s)
	{
		Debug.Log (s);
	}
}
