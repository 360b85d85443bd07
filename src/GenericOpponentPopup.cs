/*
 * Moves the popup to a given position and shows a message; disabling it puts it back where it was
 * before the last Show.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GenericOpponentPopup : MonoBehaviour {

    public Text opponents;

    private UnityAction call;
    private Vector2 oldPos;

    public void Show(string _message, float posX, float posY)
    {
        // Only the latest Show's starting position is kept, so two Shows before disabling restore
        // the second one's start.
        oldPos = transform.position;
        transform.position = new Vector2(posX, posY);
        opponents.text = _message;
    }

    void OnDisable()
    {
        transform.position = oldPos;
    }

}
