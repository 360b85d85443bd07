/*
 * Acts as one board square that accepts a dragged tile: it refuses the drop if it already holds a
 * tile or the board's placement rule rejects it, otherwise it takes the tile, records its child
 * index on it and hands it to the board, which opens the joker picker for a joker and checks words
 * for any other tile.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


[ExecuteInEditMode()]
public class Cell : MonoBehaviour, IDropHandler {

    public string type;
    public Image image;
    public int x;
    public int y;
    public int Index;
    public Text CharTxt;
    public string alphabet = string.Empty;
    public Tile tile;

    void Start()
    {

    }


    public void OnDrop(PointerEventData eventData)
    {
        if (this.transform.childCount != 0)
        {
            return;
        }

        if (Tile.draggedTile != null)
        {
            // The cell's child index is the position the board uses throughout.
            if (!GameManager.Instance.board.isCharConnectTedOrCenter(this, this.transform.GetSiblingIndex()))
            {
                return;
            }

            tile = Tile.draggedTile.GetComponent<Tile>();
            tile.position = this.transform.GetSiblingIndex();
            tile.cell = this;
            Debug.Log("position" + this.transform.position);
            RectTransform rt = Tile.draggedTile.transform as RectTransform;
            rt.SetParent(this.transform, false);
            rt.localScale = new Vector3(1f, 1f, 1f);
            AudioManager.Instance.PlayTileDropSound();
            // Clearing the shared dragged tile marks the drag as handled.
            Tile.draggedTile = null;
            Debug.Log("GetSiblingIndex : " + this.transform.GetSiblingIndex());


            if (tile.isJoker)
            {
                GameManager.Instance.board.showJokerPopup(this.transform.GetSiblingIndex());
            }
            else
            {
                GameManager.Instance.board.CheckLater(this, this.transform.GetSiblingIndex());
            }

        }
    }
}
