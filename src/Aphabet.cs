using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One letter a joker can become; JokerPopup fills it and listens to OnSelect.
/// </summary>
public class Aphabet : MonoBehaviour
{
	public string alphabet;
	public Text alphabetText;
	public Button OnSelect;
}
