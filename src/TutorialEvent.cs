using System;

/// <summary>
/// A one-shot listener for a tutorial event; TutorialManager.ReportEvent runs it once.
/// </summary>
public class TutorialEvent
{
	public tEvent eventName;
	public Action<object> eventAction;
}
