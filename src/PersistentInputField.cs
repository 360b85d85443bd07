using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// An InputField whose OnDeselect does nothing, so clicking elsewhere doesn't end editing.
/// </summary>
public class PersistentInputField : InputField
{
    public override void OnDeselect(BaseEventData eventData)
    {
        // do nothing
    }
}
