using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The tutorial from the menu to its end, and the practice board's word stages.
public class TutorialTests
{
    const string B = "Tutorial/Slide5/";
    const string Failure = "TutorialFailureMsgPopup/Message: ";

    // Opens the tutorial from the menu and goes on to the practice board (step 5) with its popup folded away.
    static Harness ToBoard()
    {
        Harness h = new Harness();
        h.Register("Tina");
        h.Do("tap GenericPopup/Ok", "tap Menu/Tutorial");
        for (int i = 0; i < 6; i++)
        {
            h.Do("tap VariablePopup/Box/Buttons/Button0");
        }
        return h;
    }

    // "M108 A109 ! V105": lays each letter from the tray on the cell; "!" taps Check.
    static void Play(Harness h, string moves)
    {
        foreach (string m in moves.Split(' '))
        {
            h.Do(m == "!" ? "tap " + B + "Bottom/CheckButton"
                : "drag " + B + "Tray/*/" + m.Substring(0, 1) + " " + B + "BoardView/Board/" + m.Substring(1));
        }
    }

    [Fact]
    public void LoginOffersTheIntroUntilDontShowAgainIsTicked()
    {
        string prefs = Harness.TempPrefs();
        Harness h = new Harness(prefs: prefs);
        h.Register("Ina");
        Assert.False(h.Active("TutorialPopup"));
        // Next start logs in by itself and offers the intro; its second page can start the tutorial.
        h = new Harness(prefs: prefs);
        Assert.True(h.Active("TutorialPopup/Page1"));
        Assert.False(h.Active("TutorialPopup/DontShow"));
        h.Do("tap TutorialPopup/Page1/NextButton", "tap TutorialPopup/DontShow/Toggle", "tap TutorialPopup/CloseButton");
        Assert.Equal("false", PlayerPrefs.GetString("IsViewTutorial"));
        h = new Harness(prefs: prefs);
        Assert.True(h.Active("Menu"));
        Assert.False(h.Active("TutorialPopup"));
        h.NoErrors();
    }

    [Fact]
    public void TutorialFromTheMenuToItsEnd()
    {
        Harness h = new Harness();
        h.Register("Tina");
        h.Do("tap GenericPopup/Ok", "tap Menu/Tutorial");
        string s = h.Show();
        Assert.Contains("VariablePopup/Box/Title: Welkom", s);
        Assert.Contains("VariablePopup/Box/Buttons/Button1/Text: Stoppen", s);
        // Stopping asks first; yes goes back to the game list.
        h.Do("tap VariablePopup/Box/Buttons/Button1");
        Assert.Contains("SampleConfirmPopup/Message: Weet je zeker dat je de uitleg wilt sluiten?", h.Show());
        Assert.True(h.Active("Tutorial"));
        h.Do("tap SampleConfirmPopup/Ok");
        Assert.False(h.Active("Tutorial"));
        Assert.False(h.Active("VariablePopup"));
        Assert.True(h.Active("Menu"));

        h.Do("tap Menu/Tutorial");
        for (int i = 0; i < 5; i++)
        {
            h.Do("tap VariablePopup/Box/Buttons/Button0");
        }
        s = h.Show();
        Assert.Contains("VariablePopup/Box/Title: Oefenronde", s);
        Assert.Contains(B + "Tray/Slot0/M/Letter: M", s);
        h.Do("tap VariablePopup/Box/Buttons/Button0");

        // A word the step does not ask for shows the step's failure text; the letters stay.
        Play(h, "K110 E111 N112 !");
        Assert.Contains(Failure + "Dat klopt nog niet. Leg MAKEN met de N op de ster.", h.Show());
        h.Do("tap TutorialFailureMsgPopup/OkButton");
        // MAKEN with M on a double letter: 3*2+1+3+1+1.
        Play(h, "M108 A109 !");
        s = h.Show();
        Assert.Contains(B + "Header/Total: 12", s);
        Assert.Contains(B + "Sub1: Leg V, E en R voor MAKEN", s);
        // VERMAKEN with V on a triple word: 16*3.
        Play(h, "V105 E106 R107 !");
        s = h.Show();
        Assert.Contains(B + "Header/Word: 48", s);
        Assert.Contains(B + "Header/Total: 60", s);
        // DE down from the D after VERMAKEN: VERMAKEND 18 + DE 3.
        Play(h, "D113 E128 !");
        s = h.Show();
        Assert.Contains(B + "Header/Total: 81", s);
        Assert.Contains(B + "Sub3: Tik op Schudden", s);
        Assert.False(h.Active("TutorialFailureMsgPopup"));

        h.Do("tap " + B + "Bottom/SubmitButton");
        Assert.Contains("SampleConfirmPopup/Message: Wil je deze ronde inleveren?", h.Show());
        h.Do("tap SampleConfirmPopup/Ok");
        s = h.Show();
        Assert.Contains("Tutorial/Slide6/Scores/Total: Totaal: 81", s);
        Assert.Contains("VariablePopup/Box/Title: Tussenstand", s);
        h.Do("tap VariablePopup/Box/Buttons/Button0");
        Assert.Contains("VariablePopup/Box/Title: Klaar", h.Show());
        h.Do("tap VariablePopup/Box/Buttons/Button0");
        Assert.False(h.Active("Tutorial"));
        Assert.True(h.Active("Menu"));
        h.NoErrors();
    }

    [Fact]
    public void UncheckedLettersGoFromTheTrayToTheBoardTwice()
    {
        Harness h = ToBoard();
        TutorialRuleValidator.Instance.placeUnCheckLetters();
        h.D.RunUntilIdle();
        // Slots 0-4 are empty now: the second call skips them.
        TutorialRuleValidator.Instance.placeUnCheckLetters();
        h.D.RunUntilIdle();
        Assert.Equal(8, Driver.Find(B + "Tray").transform.Cast<Transform>().Count(t => t.childCount > 0));
        h.NoErrors();
    }

    [Theory]
    // Stage 0 wants MAKEN with its N on the star.
    [InlineData("M112 A113 K114 E115 N116 !", Failure + "Dat klopt nog niet. Leg MAKEN met de N op de ster.")]
    [InlineData("V105 E106 R107 M108 A109 K110 E111 N112 !", Failure + "Dat klopt nog niet. Leg MAKEN met de N op de ster.")]
    // Stage 1 wants VERMAKEN: DE now shows the next sub-slide's text.
    [InlineData("M108 A109 K110 E111 N112 ! D96 !", Failure + "Leg V, E en R voor MAKEN, zodat VERMAKEN ontstaat.")]
    // Stage 2 wants DE with its E right below the star's right neighbour.
    [InlineData("M108 A109 K110 E111 N112 ! V105 E106 R107 ! D96 !", Failure + "Leg de D achter VERMAKEN en de E rechtsonder de ster, zodat DE ontstaat.")]
    // VERMAKEND alone neither scores nor moves on, and is no failure.
    [InlineData("M108 A109 K110 E111 N112 ! V105 E106 R107 ! D113 !", B + "Sub2: Leg de D achter VERMAKEN")]
    public void PracticeBoardWantsItsWordsInOrder(string moves, string shown)
    {
        Harness h = ToBoard();
        Play(h, moves);
        string s = h.Show();
        Assert.Contains(shown, s);
        Assert.Equal(shown.StartsWith(Failure), h.Active("TutorialFailureMsgPopup"));
        if (!shown.StartsWith(Failure))
        {
            Assert.Contains(B + "Header/Total: 60", s);
        }
    }
}
