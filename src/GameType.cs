/// <summary>
/// One game type from the server; index is its position in GameDataManager.GameTypeData.
/// </summary>
[System.Serializable]
public class GameType
{
	public string Id;
	public string Name;
	public int index;
}
