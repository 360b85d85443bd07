/*
 * Slides screens horizontally in and out with LeanTween over 0.4 seconds. Switch hands off between
 * screens and records which screen OnBack returns to. Subclasses hook the virtual callbacks around
 * each slide.
 */
using UnityEngine;

public class BaseScreen : MonoBehaviour
{
	[HideInInspector]
	public ScreenType lastScreen;
	public ScreenType screen;

	[HideInInspector]
	public BaseScreen CurrentScreen;
	const float duration = 0.4f;

	[HideInInspector] 
	public int direction = 1;

	public delegate void OnComplete ();
	public void OnBack ()
	{
		ScreenManager.Instance.Switch (lastScreen,true);
	}

	public void Appear ()
	{
		gameObject.SetActive (true);
		// Starts off to one side and slides to the centre: with direction 1 it moves from 1.5 to
		// 0.5 screen widths.
		transform.position = new Vector3 (Screen.width * (direction + 0.5f), transform.position.y, transform.position.z);

		OnActivate ();
		
		LeanTween.moveX (this.gameObject, Screen.width * (0.5f), duration).setEase (LeanTweenType.easeOutQuad).setOnComplete (OnActivateComplete);
	}

	public virtual void OnActivate ()
	{
		
	}
	
	public virtual void OnActivateComplete ()
	{
	}
	
	public void Disappear ()
	{
		transform.position = new Vector3 (Screen.width * (0.5f), transform.position.y, transform.position.z);
		OnDeactivate ();
		// Leaves on the opposite side, so direction 1 ends at -0.5 widths.
		LeanTween.moveX (this.gameObject, Screen.width * (-direction + 0.5f), duration).setEase (LeanTweenType.easeOutQuad).setOnComplete (OnDeactivateComplete);
	}

	public virtual void OnDeactivate ()
	{
		
	}
	
	public virtual void OnDeactivateComplete ()
	{
		gameObject.SetActive (false);
	}

	public void Switch (ScreenType screenType, bool isBack, int direction)
	{
		CurrentScreen = this;
		// Outgoing screen's type, held in a local that shadows the field.
		ScreenType lastScreen = CurrentScreen.screen;
		CurrentScreen.direction = direction;
		CurrentScreen.Disappear ();
		foreach (BaseScreen baseScreen in ScreenManager.Instance.ScreenObjects) {
			if (baseScreen.screen == screenType) {
				CurrentScreen = baseScreen;
				CurrentScreen.direction = direction;
				CurrentScreen.Appear ();
				// Back moves leave the target's stored return screen unchanged.
				if (!isBack) {
					CurrentScreen.lastScreen = lastScreen;
				}
				// The first matching screen wins. If none matches, only the outgoing screen slides
				// away.
				return;
				
			}
		}
	}
}
