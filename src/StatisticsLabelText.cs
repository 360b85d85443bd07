using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gives the statistics rows access to their label.
/// </summary>
public class StatisticsLabelText : MonoBehaviour
{
	public Text labelTxt;
}
