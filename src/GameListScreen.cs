/*
 * Shows the signed-in user's first name and, when one has been loaded, their profile picture
 * whenever this screen becomes active, and exposes the last-awakened instance statically.
 */
using UnityEngine;

public class GameListScreen : MonoBehaviour
{
	#region Global Decleration

	public static GameListScreen Instance;

	#endregion

	#region UnityMethods
	
	void Awake ()
	{
		Instance = this;
	}

    public UnityEngine.UI.Image Profilepic;
    public UnityEngine.UI.Text UserName;
    public UnityEngine.UI.Text Email;

    public void OnEnable()
    {
        UserName.text = GameDataManager.Instance.strFirstName;
        // Without a loaded sprite, the image keeps its current sprite.
        if (GameDataManager.Instance.ProfileSprite != null)
        {
            Profilepic.sprite = GameDataManager.Instance.ProfileSprite;
        }
    }
	#endregion

}
