using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A draggable letter tile of the classic board. A Cell's OnDrop takes the dragged tile; a tile
/// dropped anywhere else goes back to its rack slot. A disabled tile cannot be dragged.
/// </summary>
public class Tile : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public static GameObject draggedTile;

	public string alphabet;
	public Text t;
	public Text ScoreText;
	public int CharacterScore;
	public int position;
	public int index;
	public bool isJoker;
	public bool isWordChar;
	public Cell cell;
	public Transform originalParent;
	public int siblingIndex;

	void Start ()
	{
		originalParent = transform.parent;
		siblingIndex = transform.GetSiblingIndex ();
	}

	public void OnBeginDrag (PointerEventData eventData)
	{
		if (!enabled) {
			return;
		}
		// Lets the drop reach the cell under the pointer instead of this tile.
		GetComponent<CanvasGroup> ().blocksRaycasts = false;
		draggedTile = gameObject;
	}

	public void OnDrag (PointerEventData eventData)
	{
		if (!enabled) {
			return;
		}
		transform.position = eventData.position;
	}

	public void OnEndDrag (PointerEventData eventData)
	{
		if (!enabled) {
			return;
		}
		GetComponent<CanvasGroup> ().blocksRaycasts = true;
		// Still set: no cell took the tile.
		if (draggedTile == gameObject) {
			transform.SetParent (originalParent, false);
			transform.SetSiblingIndex (siblingIndex);
			transform.localPosition = Vector3.zero;
			draggedTile = null;
		}
	}

	public void TileChangeColor ()
	{
		GetComponent<Image> ().color = GameDataManager.Instance.checkedLetter;
	}

	public void TileOriginalColor ()
	{
		GetComponent<Image> ().color = Color.white;
	}
}
