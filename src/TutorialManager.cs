/*
 * Runs a step-by-step tutorial: Start loads step texts from JSON keyed by id and hides every
 * slide, then Show enters tutorial mode and calls OnContinue, which hides the current slide,
 * advances the step and shows the next one with its text in the popup. Once the step passes the
 * last slide, OnBackToGame resets slides, step and screens. A static event table holds one-shot
 * listeners that ReportEvent fires and then removes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TutorialManager : MonoBehaviour
{
	public static TutorialManager Instance;
	public VariablePopup tutorialPopup;
    public BaseTutorialSlide[] slides;

	public Dictionary<int, StepText> stepTexts = new Dictionary<int, StepText>();
	public int currentStep = 0;
    public static bool isTutorialMode = false;
	public TextAsset StepTextsJson;
    public GameObject tutorialScreen;
    public GameObject gameList;
    public GameObject createGame;
    public GameObject SearcFriend;
    public GameObject InterMediate;

    public Transform dragParent;

    /// <summary>
    /// Keyed by event name, so each name holds at most one listener and a later AddListener
    /// replaces the earlier one.
    /// </summary>
    public static Dictionary<tEvent, TutorialEvent> events = new Dictionary<tEvent, TutorialEvent>();

	public TutorialFailureMsgPopup failurePopup;

    void Awake()
    {
        Instance = this;
    }

	void Start()
	{
		StepTexts texts = JsonUtility.FromJson<StepTexts>(StepTextsJson.text);
		for (int i = 0; i < texts.steps.Length; i++)
		{
			StepText text = texts.steps[i];
			stepTexts.Add(text.id, text);
		}

		for (int i = 0; i < slides.Length; i++)
		{
			slides[i].gameObject.SetActive(false);
		}
	}

	void ShowStep(int i)
	{
        if (slides.Length > i)
        {
            StepText text = stepTexts[i];
            // Steps after 5 use text five ids further on, so step 6 reads entry 11; both ids must
            // exist or the lookups throw.
            if (i > 5)
            {
                text = stepTexts[i + 5];
            }
            tutorialPopup.Show(text.title, text.message, slides[i].buttons);

            slides[i].OnShow();

            // Leaves only slide i active.
            for (int j = 0; j < slides.Length; j++)
            {
                slides[j].gameObject.SetActive(i == j);
            }

        }
        else
        {
            OnBackToGame();
        }
	}

    public void OnBackToGame()
    {

        for (int j = 0; j < slides.Length; j++)
        {
            slides[j].gameObject.SetActive(false);
            // Resets the sub-slide position so a later run starts at the first sub-slide.
            slides[j].currentSubSlide = 0;

            for (int k = 0; k < slides[j].subslides.Length; k++)
            {
                slides[j].subslides[k].gameObject.SetActive(false);
            }
        }

		currentStep = 0;
        GameScreen.Instance.gameObject.SetActive(true);
        gameList.SetActive(true);
        createGame.SetActive(false);
        tutorialScreen.SetActive(false);
        SearcFriend.SetActive(false);
        InterMediate.SetActive(false);
        isTutorialMode = false;
		tutorialPopup.Maximize();
        tutorialPopup.gameObject.SetActive(false);
    }

    public void Show()
    {
        GameManager.Instance.IsForTutorial = true;
        GameScreen.Instance.gameObject.SetActive(false);
        gameList.SetActive(true);
        tutorialScreen.SetActive(true);
        isTutorialMode = true;
		// Starting at -1 makes OnContinue skip OnHide and advance to step 0.
		currentStep = -1;
        OnContinue();
    }

	public void OnContinue()
	{
		if (currentStep >= 0)
		{
			slides[currentStep].OnHide();
		}

		currentStep++;
		ShowStep(currentStep);
	}

    public static void AddListener(TutorialEvent tutorialEvent)
    {
        events[tutorialEvent.eventName] = tutorialEvent;
    }

    static void RemoveListener(TutorialEvent tutorialEvent)
    {
        events.Remove(tutorialEvent.eventName);
        tutorialEvent = null;
    }

    public static void ReportEvent(tEvent eventName, object data)
    {
        if (events.ContainsKey(eventName))
        {
            // The listener is removed after its action runs, so it handles one report; reports
            // with no listener are ignored.
            events[eventName].eventAction(data);
            RemoveListener(events[eventName]);
        }
    }
	public void ShowFailureMsg(int index)
	{
		// The index is looked up directly as an id, with no offset.
		StepText text = stepTexts[index];
		failurePopup.Show(text.title, text.failureToastMessage);
	}
}
