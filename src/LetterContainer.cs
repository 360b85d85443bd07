/*
 * A grid slot, in the tray or on the board, that accepts dropped Letter tiles. OnDrop reads the
 * static Letter.draggedTile. A tray slot that already holds a tile picks a target slot, moves it
 * to the drop index in the sibling order and animates all slots to their new places. A board slot
 * takes the tile only when empty. Clearing draggedTile signals Letter.OnEndDrag that the drop was
 * taken. OnTransformChildrenChanged stretches a lone child to fill the slot.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

public class LetterContainer : MonoBehaviour, IDropHandler, System.IComparable<LetterContainer>
{

    private Transform originalCenter;
	private string value;
	private string tile;
	private int points;
	private Letter letter;
    private bool isBoardLetterContainer;
    
    private bool occupied;

    public Vector3 oldPos;
    public Vector3 newPos;

    /// <summary>
    /// Tray slots per row: row = sibling index / 10, so index 23 is in row 2.
    /// </summary>
    private const int cols = 10;
	
	/// <summary>
	/// Returns 1 whenever either slot has no letter; otherwise it orders by the letters' Value
	/// strings using string.CompareTo.
	/// </summary>
	public int CompareTo(LetterContainer comparePart) {

        if (comparePart.Letter == null || this.Letter == null) {
            return 1;
        }

        return this.Letter.Value.CompareTo(comparePart.Letter.Value);
    }

    public Transform OriginalCenter {
        get { return originalCenter;}
        set { originalCenter = value; }
    }

    public string Value {
        get { return value;}
        set { this.value = value; }
    }

    public string Tile {
        get { return tile;}
        set { tile = value; }
    }

    public int Points {
        get { return points;}
        set { points = value; }
    }

    public Letter Letter {
        get { return letter;}
        set { letter = value; }
    }

    public bool Occupied {
        get { return occupied;}
        set { occupied = value; }
    }

    public bool IsBoardLetterContainer {
        get { return isBoardLetterContainer;}
        set { isBoardLetterContainer = value; }
    }

    /// <summary>
    /// Every sibling's world position is stored as oldPos before the sibling order changes, because
    /// the layout moves them once the order changes; every child of the parent must carry a
    /// LetterContainer.
    /// </summary>
    void TweenPositions(LetterContainer emptyContainer, int newIndex) {
        List<LetterContainer> containersToAnimate = new List<LetterContainer>();
        foreach (Transform child in this.transform.parent) {
            LetterContainer container = child.GetComponent<LetterContainer>();
            container.oldPos = child.position;
            containersToAnimate.Add(container);
        }

        // Moving the chosen slot shifts the slots in between, for example slot 2 moved to index 5
        // shifts slots 3 to 5 back by one.
        emptyContainer.transform.SetSiblingIndex(newIndex);
        StartCoroutine(AnimatePositions(containersToAnimate));
    }
 
    public IEnumerator AnimatePositions(List<LetterContainer> containers) {
 
        yield return null; // wait for layout mechanism to set new position
        foreach (LetterContainer container in containers) {
            container.newPos = container.transform.position;
        }

        // The grid layout is turned off so it does not snap slots during the lerp; turning it back
        // on afterwards puts them at the layout positions recorded as newPos.
        this.transform.parent.GetComponent<GridLayoutGroup>().enabled = false;
 
        float time = 0;
        // Moves each slot from its old to its new position over half a second.
        while (time < 1) {
            // At 60 frames per second time grows by about 0.033 per frame, so the loop runs about
            // 30 frames; Vector3.Lerp clamps time above 1 to the end position.
            time += Time.deltaTime / 0.5f;
            foreach (LetterContainer container in containers) {
                container.transform.position = Vector3.Lerp(container.oldPos, container.newPos, time);
            }
            yield return null;
        }

        this.transform.parent.GetComponent<GridLayoutGroup>().enabled = true;
    }

	public void OnDrop(PointerEventData eventData)
    {
        Debug.Log("############## LetterContainer OnDrop ##############");
        // Reacts only while a Letter is being dragged.
        if (Letter.draggedTile == null) {
			return;
		}
        
        if (!isBoardLetterContainer) {
            LetterContainer targetContainer = this;
            // An occupied tray slot needs a reorder; an empty one just receives the tile below.
            if (this.transform.childCount != 0) 
            {
                int newIndex = this.transform.GetSiblingIndex();

                if (Letter.draggedTile.OldContainer.isBoardLetterContainer) 
                {
                    targetContainer = GetEmptyContainer();
                } else {
                    // Example: old index 7 is row 0 and new index 14 is row 1, so the rows differ
                    // and an empty slot in row 1 is sought.
                    int oldIndex = Letter.draggedTile.OldContainer.transform.GetSiblingIndex();

                    int oldRow = oldIndex / cols;
                    int newRow = newIndex / cols;

                    if (oldRow != newRow) {
                        LetterContainer emptyContainerInRow = GetEmptyContainerInRow(newRow);
                        if (emptyContainerInRow == null) {
                            // No free slot in that row: draggedTile stays set, so Letter.OnEndDrag
                            // returns the tile to its old slot.
                            return;
                        }
                        targetContainer = emptyContainerInRow;
                    } else {
                        // Within one row the tile's old slot is reused; it has no child because
                        // the tile was reparented to the drag parent.
                        targetContainer = Letter.draggedTile.OldContainer;
                    }
                }

                TweenPositions(targetContainer, newIndex);
                RuleValidator.Instance.OnTrayReordered();
            }

            // Occupied and the tile's Container are not set here; Letter.releaseFromFinger, called
            // from OnEndDrag, updates them by hit test.
            targetContainer.Letter = Letter.draggedTile;
            Letter.draggedTile.transform.SetParent(targetContainer.transform, false);
            Letter.draggedTile.transform.localScale = new Vector3(1, 1, 1);
            Letter.draggedTile = null;
        } else if (this.transform.childCount == 0) {
            this.letter = Letter.draggedTile;
            Letter.draggedTile.transform.SetParent(this.transform, false);
            Letter.draggedTile.transform.localScale = new Vector3(1, 1, 1);
            Letter.draggedTile = null;
        }
    }

    void OnTransformChildrenChanged() {
        // A single child gets anchors 0 to 1 and zero offsets, so the tile fills the slot whatever
        // its layout was in its previous parent.
        if (this.transform.childCount == 1) {
            RectTransform childRect = this.transform.GetChild(0) as RectTransform;
            if (childRect != null) {
                childRect.anchorMin = Vector2.zero;
                childRect.anchorMax = Vector2.one;
                childRect.offsetMin = Vector2.zero;
                childRect.offsetMax = Vector2.zero;
            }
        }
    }

    /// <summary>
    /// Scans siblings in order and returns the first with no child, or null when all are filled.
    /// </summary>
    private LetterContainer GetEmptyContainer() {
        foreach (Transform child in this.transform.parent) {
            if (child.childCount == 0) {
                return child.GetComponent<LetterContainer>();
            }
        }
        return null;
    }

    private LetterContainer GetEmptyContainerInRow(int row) {
        foreach (Transform child in this.transform.parent) {
            // Same scan, limited to slots whose sibling index falls in the given row.
            if (child.childCount == 0 && row == child.GetSiblingIndex() / cols) {
                return child.GetComponent<LetterContainer>();
            }
        }
        return null;
    }
}
