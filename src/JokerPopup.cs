/*
 * Lets the player pick the letter for a joker tile. Show keeps the tile and both callbacks, then
 * rebuilds one button for each entry of Alphabets under Parent. Picking a button writes the letter
 * into the tile, clears its score text, runs the OK callback and hides the popup; cancel runs the
 * cancel callback and hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class JokerPopup : MonoBehaviour
{
	private	UnityAction	OkCall;
	private	UnityAction	CancelCall;
	public Button Okbutton;
	public string[] Alphabets;
	public GameObject AlphabestObject;
	public Transform Parent;
	Letter	letter;
	void Start () {
		
	}
	
	public void Show(Letter letter,UnityAction	_OkCall,UnityAction	_CancelCall)
	{
		this.letter	= letter;
		OkCall		= _OkCall;
		CancelCall	= _CancelCall;
		gameObject.SetActive (true);
		CreateJokerPrefab ();
	}

	private void CreateJokerPrefab()
	{
		// Old buttons are removed on each Show so listeners do not pile up.
		Utilitties.Clear (Parent);
		for (int i = 0; i < Alphabets.Length; i++) {
			GameObject tileObject	= Instantiate(AlphabestObject);
			Aphabet tile		= tileObject.GetComponent<Aphabet>();
			tile.alphabet		= Alphabets[i];
			tile.alphabetText.text	= Alphabets[i];
			// tile is declared inside the loop, so each lambda captures its own tile and passes
			// its own letter.
			tile.OnSelect.onClick.AddListener (() => {
				OnOkButton (tile.alphabet);
			});
			tileObject.transform.SetParent(Parent, false);
		}
	}

	public void OnCancelButton()
	{
		if (CancelCall != null) {
			CancelCall.Invoke ();
		}
		this.gameObject.SetActive (false);
	}

	public void OnOkButton(string SelectedChar)
	{
		Debug.Log("OnOkButton : "+SelectedChar);
		letter.Value	= SelectedChar;
		letter.latterText.text			= SelectedChar;
		letter.ScoreText.text			= string.Empty;
		if (OkCall != null) {
			OkCall.Invoke ();
		}
		this.gameObject.SetActive (false);
	}
}
