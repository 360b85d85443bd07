/*
 * Drives the information screen. Clicking "explain games" hides the menu and fills a list with one
 * button per game type, each opening that type's explanation in the navigation drawer. Enabling
 * the screen cancels the game list popup's pending invokes and clears the create-game flag;
 * disabling it restores the menu and sets that flag again.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class InfomationMenu : MonoBehaviour
{

	#region Global Decleration
	
	public static InfomationMenu Instance;
	
	#endregion
	
	#region UnityMethods

	public GameObject InformationMenu;
	public GameObject GameTypePrefab;
	public Transform Content;

	void Awake ()
	{
		Instance = this;
	}

    void OnEnable()
    {
        GameListPopup.Instance.CancelInvoke();
        GameDataManager.Instance.isFromCreatGame = false;
    }
	
	public void ExplainGamesClick()
    {
        InformationMenu.SetActive(false);
        Content.gameObject.SetActive(true);
		// Cached game types are reused; otherwise they are fetched, and OnGetGameType stores them
		// and builds the list.
		if (GameDataManager.Instance.GameTypeData.Count > 0)
		{
			SetGameType();
		}
		else
		{
    		APIManager.Instance.GetGameType(OnGetGameType);
		}
    }
	public void OnGetGameType(SimpleJSON.JSONNode data)
	{
		GameDataManager.Instance.OnAPIGetGameType(data);
		SetGameType(); 
	}

	public void SetGameType()
	{
		// Buttons are built only once, so repeated clicks don't duplicate them.
		if(Content.childCount == 0)
		{
			for(int i = 0; i < GameDataManager.Instance.GameTypeData.Count; i++)
			{
				GameType data = GameDataManager.Instance.GameTypeData[i];
				
				GameObject item = Instantiate(GameTypePrefab);
				item.name = data.Name;
				item.GetComponent<Text>().text = data.Name;
				// Each iteration captures its own data, so the third button opens index 2.
				data.index = i;
				item.GetComponent<Button>().onClick.AddListener(() => { NavigationDrawer.Instance.ShowExplainGames(data.index); } );
				item.transform.SetParent(Content, false);
			}
		}
	}

    void OnDisable()
    {
        InformationMenu.SetActive(true);
        
        // The game list is shown only when the token is non-empty.
        if (APIManager.Instance.token != string.Empty)
        {
            NavigationDrawer.Instance.ShowGameList();
        }
        GameDataManager.Instance.isFromCreatGame = true;
    }
    
    void Clear(Transform parent)
    {
        // Starts at 1, so the first child is kept.
        for (int i = 1; i < parent.childCount; i++)
        {
            Destroy(parent.GetChild(i).gameObject);
        }
    }
	#endregion
	
}
