/// <summary>
/// The things a player does in the tutorial that a step can wait for.
/// </summary>
public enum tEvent
{
	WordPlaced,
	Shuffle,
	Delete,
	Undo,
	RoundSubmitted
}
