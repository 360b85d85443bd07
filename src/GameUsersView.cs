/*
 * Pressing on this view shows the linked game button's opponent popup, and releasing the press
 * hides it again.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameUsersView : MonoBehaviour , IPointerDownHandler, IPointerUpHandler {

    public GameListBtnItems gameBtn;
    #region Global Decleration
    #endregion


    #region Public Methods



    public void OnPointerDown(PointerEventData eventData)
    {

        gameBtn.ShowOpponentPopup();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        gameBtn.HideOpponentPopup();
    }

    #endregion
}
