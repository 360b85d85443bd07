using UnityEngine;

/// <summary>
/// One tutorial step, shown in parts (sub-slides) one after the other.
/// </summary>
public class BaseTutorialSlide : MonoBehaviour
{
	public VariablePopupButtonModel[] buttons = new VariablePopupButtonModel[0];
	public int currentSubSlide;
	public GameObject[] subslides = new GameObject[0];

	/// <summary>
	/// Shows the slide with its current sub-slide only.
	/// </summary>
	public virtual void OnShow ()
	{
		gameObject.SetActive (true);
		for (int i = 0; i < subslides.Length; i++) {
			subslides [i].SetActive (i == currentSubSlide);
		}
	}

	public virtual void OnHide ()
	{
		gameObject.SetActive (false);
	}

	/// <summary>
	/// Hides the current sub-slide and shows the next one, if there is one.
	/// </summary>
	public void NextSubSlide ()
	{
		if (currentSubSlide < subslides.Length) {
			subslides [currentSubSlide].SetActive (false);
		}
		currentSubSlide++;
		if (currentSubSlide < subslides.Length) {
			subslides [currentSubSlide].SetActive (true);
		}
	}
}
