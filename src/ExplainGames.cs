using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Explains one game type before its panel slides in. The text follows from the type's name
/// ("rounds x letters", "X+") and the bonuses RuleValidator gives for it.
/// </summary>
public class ExplainGames : MonoBehaviour
{
    public static ExplainGames Instance;

    public Text TitleTxt;
    public Text DescriptionTxt;

    void Awake()
    {
        Instance = this;
    }

    public void showExplainGames(int i)
    {
        GameType type = GameDataManager.Instance.GameTypeData[i];
        TitleTxt.text = type.Name;
        DescriptionTxt.text = Explain(type.Name);
    }

    string Explain(string name)
    {
        string text;
        if (name.StartsWith("X+"))
        {
            text = "Je legt elke ronde één woord. Letters die je niet gebruikt, houd je voor de volgende ronde. "
                + "Je ziet hoeveel letters er nog over zijn. "
                + "Komt het bord door jouw zet op precies 102 letters, dan krijg je " + GameManager.BONUS_XPLUS + " bonuspunten.";
        }
        else
        {
            // "5x20", "10x10+", "3x20 mini": rounds x letters per round.
            string[] size = name.Split(' ')[0].TrimEnd('+').Split('x');
            int rounds = int.Parse(size[0]);
            int letters = int.Parse(size[1]);
            int full = rounds * letters;
            int bonus = full == 100 ? GameManager.BONUS : GameManager.BONUS_EASY_100;
            text = "Je speelt " + rounds + " rondes. Elke ronde krijg je " + letters + " letters om woorden mee te leggen. "
                + "Komt het bord door jouw zet op precies " + full + " letters, dan krijg je " + bonus + " bonuspunten.";
        }
        return text + " Gebruik je 7 of meer nieuwe letters in één woord, dan krijg je " + GameManager.BONUS_EASY + " bonuspunten extra.";
    }
}
