/*
 * Checks the board's zoom, score tool tips, switch handle, opponents popup and input field lift by
 * driving them as a player through a Harness, asserting the board's scale, which popups are active
 * and the positions that result. Where the driver's commands do not reach, the tests make raw
 * input: Pinch puts two touches in Input.Current for one Host frame and then clears them, and At
 * builds pointer data for drag events sent straight to the switch handle.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The board view's gestures, the score tool tips, the opponents popup, the switch handle and
// the input field lift.
public class GestureTests
{
    static PointerEventData At(float x, float y)
    {
        // Only the position is set; the drag events below carry nothing else.
        PointerEventData data = new PointerEventData(null);
        data.position = new Vector2(x, y);
        return data;
    }

    static void Pinch(float spread)
    {
        // Two touches 200 apart, each moving outward by half the spread, so they widen by spread
        // in one frame; Pinch(40) moves each by 20.
        Input.Current = new Touch[]
        {
            new Touch { position = new Vector2(100, 100), deltaPosition = new Vector2(-spread / 2, 0) },
            new Touch { position = new Vector2(300, 100), deltaPosition = new Vector2(spread / 2, 0) },
        };
        Host.RunFrame();
        Input.Current = new Touch[0];
    }

    [Fact]
    public void BoardZoomsOnDoubleTapAndPinchAndHoldsShowToolTipsAndTheSwitchFlips()
    {
        Harness h = new Harness();
        h.Register("Gijs");
        h.Do("tap GenericPopup/Ok", "tap Menu/NewGame", "tap CreateGame/GameType", "tap CreateGame/GameTypePopup/Type1",
            "pick CreateGame/BoardType 1", "tap CreateGame/Create", "tap SoloGamePopup/Ok", "tap Menu/Games/Content/Game0");
        Transform board = Driver.Find("GameScreen/BoardView/Board").transform;
        Vector3 start = board.position;

        // A single tap leaves scale 1; the double tap goes to 2 and back to 1, with the board back
        // at its first position.
        h.Do("tap GameScreen/BoardView/Board/100");
        Assert.Equal(1f, board.localScale.x);
        h.Do("tap GameScreen/BoardView/Board/100 2");
        Assert.Equal(2f, board.localScale.x);
        h.Do("tap GameScreen/BoardView/Board/100 2");
        Assert.Equal(1f, board.localScale.x);
        Assert.Equal(start, board.position);

        // Pinch: fingers twice as far apart zoom in by 1, half as far out by 0.5; scrolling is on again
        // after the fingers lift; two fingers with the pointer outside the view do nothing.
        h.Do("pinch GameScreen/BoardView 2");
        Assert.Equal(2f, board.localScale.x, 3);
        h.Do("pinch GameScreen/BoardView 0.5");
        // The change is added, not multiplied: 2 minus 0.5 gives 1.5, compared to three decimals.
        Assert.Equal(1.5f, board.localScale.x, 3);
        Assert.True(Driver.Find("GameScreen/BoardView").GetComponent<ScrollRect>().enabled);
        Pinch(40);
        Assert.Equal(1.5f, board.localScale.x, 3);

        foreach (string score in new[] { "Word", "Round", "Total", "Opponents" })
        {
            h.Do("hold GameScreen/Scores/" + score);
            Assert.True(h.Active("GameScreen/Scores/" + score + "ToolTip"));
            // While any one score is held, exactly one tool tip may be open.
            Assert.Single(Array.FindAll(new[] { "Word", "Round", "Total", "Opponents" }, s => h.Active("GameScreen/Scores/" + s + "ToolTip")));
            h.Do("release GameScreen/Scores/" + score);
            Assert.False(h.Active("GameScreen/Scores/" + score + "ToolTip"));
        }

        // The switch handle follows the finger sideways within the switch; each release flips it.
        GameObject handle = Driver.Find("GameScreen/Switch/Handle");
        Toggle toggle = Driver.Find("GameScreen/Switch").GetComponent<Toggle>();
        h.Do("hold GameScreen/Switch/Handle");
        // A drag to (5000, 5000) lands far outside the switch; after release the handle must sit
        // at x 100 with y still 0, and the toggle on.
        ExecuteEvents.Execute(handle, At(5000, 5000), ExecuteEvents.dragHandler);
        h.Do("release GameScreen/Switch/Handle");
        Assert.Equal(100f, handle.transform.localPosition.x);
        Assert.Equal(0f, handle.transform.localPosition.y);
        Assert.True(toggle.isOn);
        h.Do("hold GameScreen/Switch/Handle");
        // Then far to the left: the handle stops at x -100 and the toggle is off.
        ExecuteEvents.Execute(handle, At(-5000, 0), ExecuteEvents.dragHandler);
        h.Do("release GameScreen/Switch/Handle");
        Assert.Equal(-100f, handle.transform.localPosition.x);
        Assert.False(toggle.isOn);

        // A solo game has no opponents to show; leaving the board zooms it out.
        h.Do("hold GameScreen/Header/PlayersButton");
        Assert.False(h.Active("GenericOpponentPopup"));
        h.Do("release GameScreen/Header/PlayersButton");
        // Zoomed in first, so leaving through the menu button has a zoom to undo.
        h.Do("tap GameScreen/BoardView/Board/100 2", "tap GameScreen/Header/MenuButton");
        Assert.Equal(1f, board.localScale.x);
        Assert.False(GameView.Instance.zoomed);
        h.NoErrors();
    }

    [Fact]
    public void PlayersButtonInAGameOfThreeShowsTheOpponentsUnderTheFingerWhileHeld()
    {
        Harness h = new Harness();
        h.Register("Bob");
        int bob = SceneBuilder.Api.userId;
        h = new Harness();
        h.Register("Cas");
        int cas = SceneBuilder.Api.userId;
        string ann = Harness.TempPrefs();
        h = new Harness(prefs: ann);
        h.Register("Ann");
        APIManager.Instance.CreateGame("1", "1", "standard", bob + "," + cas, null);
        h.D.RunUntilIdle();

        h = new Harness(prefs: ann);
        h.Do("tap TutorialPopup/CloseButton", "tap Menu/Games/Content/Game0", "hold GameScreen/Header/PlayersButton");
        Assert.Contains("GenericOpponentPopup/Opponents: Bob, Cas", h.Show());
        // The popup's y must be the button's y minus 7.84 percent of the screen height, within two
        // decimals.
        float y = Driver.Find("GameScreen/Header/PlayersButton").transform.position.y - Screen.height * 7.84f / 100f;
        Assert.Equal(y, Driver.Find("GenericOpponentPopup").transform.position.y, 2);
        h.Do("release GameScreen/Header/PlayersButton");
        Assert.False(h.Active("GenericOpponentPopup"));
        h.NoErrors();
    }

    [Fact]
    public void InputFieldLiftsTheScreenWhileEditingWhenTheKeyboardHidesIt()
    {
        Harness h = new Harness();
        // The scene keeps the phone's input line only for the password field here.
        Driver.Find("Login/Password").GetComponent<InputField>().shouldHideMobileInput = false;
        h.Do("tap Welcome/Login");
        RectTransform login = (RectTransform)Driver.Find("Login").transform;
        h.Do("hold Login/Email");
        // Holding the email field lifts the login panel to y 300; finishing the typing puts it
        // back at 0.
        Assert.Equal(300f, login.anchoredPosition.y);
        h.Do("type Login/Email ann@example.nl");
        Assert.Equal(0f, login.anchoredPosition.y);
        // A field that keeps the phone's input line does not lift the screen.
        h.Do("hold Login/Password");
        Assert.Equal(0f, login.anchoredPosition.y);
        h.NoErrors();
    }
}
