/// <summary>
/// The UI's Dutch texts and the letter-value table.
/// </summary>
public static class AllString
{
	// Popups
	public const string POPUPTITLE = "Melding";
	/// <summary>
	/// Label of GenericPopup's only button.
	/// </summary>
	public const string BUTTONOK = "OK";
	/// <summary>
	/// Yes-label for the Ok button of every two-button confirm popup (sample, opponent, solo,
	/// logout).
	/// </summary>
	public const string BUTTONJaa = "Ja";
	/// <summary>
	/// No-label for the Cancel button of the same confirm popups.
	/// </summary>
	public const string BUTTONNee = "Nee";
	/// <summary>
	/// Label of the search button on the SearchFriend screen.
	/// </summary>
	public const string BUTTONSearch = "Zoeken";

	// Login and profile
	public const string EMAILADDRESSNOTEMPTY = "Vul je e-mailadres in.";
	/// <summary>
	/// Login and profile validation messages; shown in the generic popup under POPUPTITLE.
	/// </summary>
	public const string EMAILADDRESSNOTVALID = "Dit e-mailadres is niet geldig.";
	public const string USERNAMENOTEMPTY = "Vul je gebruikersnaam in.";
	public const string PASSWDADDRESSNOTEMPTY = "Vul je wachtwoord in.";
	/// <summary>
	/// Registration compares the password with the confirm-password field before sending.
	/// </summary>
	public const string CONFIRMPASSWORDNOTMATCH = "De wachtwoorden komen niet overeen.";
	public const string REGISTRATIONSUCCESSFUL = "Je bent geregistreerd.";
	public const string ENTERUSERNAME = "Vul je naam in.";
	/// <summary>
	/// RETRY is the follow-up question that can be paired with a failed automatic login or request.
	/// </summary>
	public const string AUTOLOGINFAIL = "Automatisch inloggen is mislukt. Log opnieuw in.";
	public const string RETRY = "Opnieuw proberen?";

	// Confirms
	public const string SURELOGOUT = "Weet je zeker dat je wilt uitloggen?";
	public const string SURECLOSETUTORIAL = "Weet je zeker dat je de uitleg wilt sluiten?";
	/// <summary>
	/// Message of SoloGamePopup; its Ok button also calls CreateGameNew.CreateNewGame.
	/// </summary>
	public const string PLAYALONE = "Wil je een spel alleen spelen?";
	public const string OPPONENTFOUND = "Tegenstander gevonden:";
	public const string ADDASFRIEND = "Wil je deze speler als vriend toevoegen?";

	// Friends
	public const string FRIENNDNOTFOUND = "Je hebt nog geen vrienden. Wil je spelers zoeken?";
	public const string PLAYERALREADYADDED = "Deze speler is al toegevoegd.";
	/// <summary>
	/// The create-game panel shows this with a count appended, e.g. "Deelnemers (0)" before anyone
	/// is invited.
	/// </summary>
	public const string PARTICIPANTS = "Deelnemers";

	// Board
	public const string TURN = "Ronde: ";
	/// <summary>
	/// Ends in a space so a score can follow directly, e.g. "Score: 42".
	/// </summary>
	public const string SCORE = "Score: ";
	/// <summary>
	/// Board messages for rule checks on the placed tiles.
	/// </summary>
	public const string ONLYONEWORDINXPLUSGAME = "In een X+ spel mag je per beurt maar één woord leggen.";
	public const string LETTERSPOSITIONSINCORRECT = "De letters liggen niet goed: leg ze in één rij of kolom, aansluitend op het bord.";
	public const string INDIVIDUALLETTERNOTALLOWED = "Er liggen nog losse letters op het bord. Maak er een woord van of haal ze weg.";
	public const string SUBMITROUNDINFO = "Wil je deze ronde inleveren?";
	/// <summary>
	/// SUBMITROUNDINFONORMALUSER is the variant that warns about an advertisement after submitting.
	/// </summary>
	public const string SUBMITROUNDINFONORMALUSER = "Wil je deze ronde inleveren? Daarna volgt een korte advertentie.";
	public const string TITLEGAMEOVER = "Spel afgelopen";
	public const string OPPONENTS = "tegenstanders";
	public const string SOLOGAME = "solospel";
	public const string CONTEST = "wedstrijd";

	// Score list
	public const string INTERMEDIATE = "Tussenstand";
	public const string FINALPOSITION = "Eindstand";
	/// <summary>
	/// Suffix for a place number, so 1 becomes "1e plaats".
	/// </summary>
	public const string PLACE = "e plaats";
	public const string TOTAL = "Totaal";
	public const string RELEASETOREFRESH = "Loslaten om te verversen";
	public const string WAITINGFOROPPONENT = "Wachten op tegenstander...";
	public const string ROUND = "Ronde";
	/// <summary>
	/// Pieces of a countdown text, e.g. "begint over 2 dagen".
	/// </summary>
	public const string startin = "begint over";
	public const string days = "dagen";
	public const string hours = "uur";
	public const string minutes = "minuten";

	// Statistics: title, group labels (the game types) and columns
	public const string STAT_TITLE = "Statistieken van ";
	/// <summary>
	/// These labels name the game types as the statistics screen groups them; the plain, plus and
	/// mini families share the same board sizes.
	/// </summary>
	public const string FIVEXTWENTY = "5x20";
	public const string TENXTEN = "10x10";
	public const string XPLUS = "X+";
	public const string FIVEXTWENTYPLUS = "5x20+";
	public const string TENXTENPLUS = "10x10+";
	public const string THREEXTWENTYMINI = "3x20 mini";
	public const string THREEXTENMINI = "3x10 mini";
	public const string FIVEXTWENTYMINI = "5x20 mini";
	public const string TENXTENMINI = "10x10 mini";
	public const string XPLUSMINI = "X+ mini";
	public const string WON = "Gewonnen";
	public const string DRAW = "Gelijk";
	public const string LOST = "Verloren";
	public const string RANK = "Positie";

	// Letter values: score[i].char and score[i].latterScore.
	public const string STRJSON = "{\"score\":[{\"char\":\"A\",\"latterScore\":1},{\"char\":\"B\",\"latterScore\":3},{\"char\":\"C\",\"latterScore\":5},{\"char\":\"D\",\"latterScore\":2},{\"char\":\"E\",\"latterScore\":1},{\"char\":\"F\",\"latterScore\":4},{\"char\":\"G\",\"latterScore\":3},{\"char\":\"H\",\"latterScore\":4},{\"char\":\"I\",\"latterScore\":1},{\"char\":\"J\",\"latterScore\":4},{\"char\":\"K\",\"latterScore\":3},{\"char\":\"L\",\"latterScore\":3},{\"char\":\"M\",\"latterScore\":3},{\"char\":\"N\",\"latterScore\":1},{\"char\":\"O\",\"latterScore\":1},{\"char\":\"P\",\"latterScore\":3},{\"char\":\"Q\",\"latterScore\":10},{\"char\":\"R\",\"latterScore\":2},{\"char\":\"S\",\"latterScore\":2},{\"char\":\"T\",\"latterScore\":2},{\"char\":\"U\",\"latterScore\":4},{\"char\":\"V\",\"latterScore\":4},{\"char\":\"W\",\"latterScore\":5},{\"char\":\"X\",\"latterScore\":8},{\"char\":\"Y\",\"latterScore\":8},{\"char\":\"Z\",\"latterScore\":4}]}";
}
