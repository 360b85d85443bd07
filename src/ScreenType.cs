/// <summary>
/// Names the screens; BaseScreen.screen tells which one a screen is.
/// </summary>
public enum ScreenType
{
	FirstWelcomeScreen,
	Login,
	Signup,
	GameScreen,
	GameList,
	CreateGame,
	Information
}
