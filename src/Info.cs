/// <summary>
/// One player's data; imageUrl is "" when the player has no picture.
/// </summary>
[System.Serializable]
public class Info
{
	public int id;
	public string name;
	public string email;
	public string imageUrl;
}
