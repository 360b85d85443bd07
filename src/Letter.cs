/*
 * A draggable UI tile that carries a letter, its points and the slot it sits in. While dragged, it
 * is lifted to a drag parent and scaled up, and it follows the pointer. When the drag ends,
 * releaseFromFinger frees the tile's slot and asks a hit test for the slot under the tile. The
 * tile then takes that slot as a tray ("Plank") or board tile, or falls back to its previous slot.
 * The static draggedTile is shared with LetterContainer.OnDrop, which can take the tile and clear
 * it, so OnEndDrag skips its own reset. Tiles in the Laterchecked state ignore drag movement.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Runs in edit mode as well, so Start also runs in the editor, where Value may not be set yet.
/// </summary>
[ExecuteInEditMode]
public class Letter : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// releaseFromFinger sets plate for "Plank" slots and board for any other slot; Laterchecked
    /// makes every drag handler return early after toggling raycast blocking.
    /// </summary>
    public enum letterState{
        plate,
        board,
        placed,
        moving,
        Laterchecked
    };

    private string value;
	private int points;
	private letterState state;
	private letterState oldState;
	private LetterContainer container;
	private LetterContainer oldContainer;

    public Text latterText;
    public Text ScoreText;

    private string statusLabel;
    public int siblingIndex;
    public Transform originalParent;

    /// <summary>
    /// Set in OnBeginDrag and cleared by LetterContainer.OnDrop or OnEndDrag; if it is still
    /// non-null when the drag ends, no container accepted the drop.
    /// </summary>
    public static Letter draggedTile = null;
    /// <summary>
    /// Looked up once in Start; the drag handlers expect the GameObject to carry a CanvasGroup.
    /// </summary>
    private CanvasGroup canvasGroup;

    /// <summary>
    /// -1 marks a tile with no order; Start, OnPopupCancel and returnToTray reset it to that.
    /// </summary>
    private int order;
    private bool theJoker = false;

    /// <summary>
    /// Records the starting slot and sibling index so OnEndDrag can put the tile back in the same
    /// place in its parent's child order.
    /// </summary>
    void Start() {
        canvasGroup = this.gameObject.GetComponent<CanvasGroup>();
        this.name = value;
        this.OldContainer = Container;
        siblingIndex = this.transform.GetSiblingIndex();
        if (!theJoker) {
            // A tile already flagged as joker stays flagged; otherwise it becomes one when its
            // Value matches GameManager.JOKERCHAR.
            theJoker = GameManager.JOKERCHAR.Equals(value);
        }
        if (State != letterState.Laterchecked) {
            order = -1;
        } 
    }

    public string Value {
        get { return value;}
        set { this.value = value; }
    }

    public int Points {
        get { return points;}
        set { points = value; }
    }

    public letterState State {
        get { return state;}
        set { state = value; }
    }

    public letterState OldState {
        get { return oldState;}
        set { oldState = value; }
    }

    public LetterContainer Container {
        get { return container;}
        set { container = value; }
    }
    
    public LetterContainer OldContainer {
        get { return oldContainer;}
        set { oldContainer = value; }
    }

    public string StatusLabel {
        get { return statusLabel;}
        set { statusLabel = value; }
    }

    public int Order {
        get { return order; }
        set { order = value; }
    }

    public bool TheJoker {
        get { return theJoker; }
        set { theJoker = value; }
    }

    public void OnBeginDrag(PointerEventData eventData) {
        // Lets the pointer ray pass through the dragged tile so the LetterContainer underneath
        // gets OnDrop; it runs before the Laterchecked check, and OnEndDrag restores it the same
        // way, so the two stay paired.
        canvasGroup.blocksRaycasts = false;
        if (State == letterState.Laterchecked) {
            return;
        }
		
		// Enlarged to 1.5 while dragged; OnEndDrag or LetterContainer.OnDrop sets the scale back
		// to 1.
		this.transform.localScale = new Vector3(1.5f, 1.5f, 1);
        if (GameManager.Instance.IsForTutorial) {
            this.transform.SetParent(TutorialManager.Instance.dragParent);
        } else {
            this.transform.SetParent(GameManager.Instance.DragParent);
        }
        draggedTile = this;
	}
	
	public void OnDrag(PointerEventData eventData) {
        if (State == letterState.Laterchecked) {
            return;
        }
		
		this.transform.position = eventData.position;
	}
	
	public void OnEndDrag(PointerEventData eventData) {
        canvasGroup.blocksRaycasts = true;

        if (State == letterState.Laterchecked) {
            return;
        }

        // No container consumed the drop: the tile goes back under its old slot at its saved
        // sibling index, then releaseFromFinger decides its final slot by hit test.
        if (draggedTile != null) {
            this.transform.SetParent(oldContainer.transform, false);
            this.transform.SetSiblingIndex(siblingIndex);
            this.transform.localScale = new Vector3(1f, 1f, 1f);
            draggedTile = null;
            releaseFromFinger();
        }
        else {
            releaseFromFinger();
        }
        // Scores are recomputed after every finished drag of a tile that is not Laterchecked.
        GameManager.Instance.ruleValidator.SetScores();
	}

    /// <summary>
    /// Passing false skips the joker popup, so a joker can be placed without asking for its letter.
    /// </summary>
    public void releaseFromFinger(bool isOpenJokerCharPopup = true)
    {
        //이전 글자 칸 점유를 풀어줌.
        if (Container != null) {
            Container.Occupied = false;
            OldContainer = Container;
            Container.Letter = null;
            Container = null;
        }

        //타일 위치를 체크함
        LetterContainer hittest;
        if (GameManager.Instance.IsForTutorial)
        {
            // The tutorial uses its own validator for the hit test; either way a null result means
            // no slot lies under the tile.
            hittest = TutorialRuleValidator.Instance.hitTest(this);
        }
        else
        {
            hittest = GameManager.Instance.ruleValidator.hitTest(this);
        }

        if (hittest != null)
        {
            //조커인 글자인 경우
            if (TheJoker && isOpenJokerCharPopup)
            {
                // On a "Plank" slot the joker is reset to "*" with blank texts instead of asking
                // which letter it stands for.
                if (!hittest.Tile.Equals("Plank"))
                {
                    openJokerlist(this);
                }
                else
                {
                    Value = "*";
                    latterText.text = string.Empty;
                    ScoreText.text = string.Empty;
                    updateTile();
                }
                
            }

            if (Container != null)
            {
                Container = null;
            }

            //타일 위치하고 있음
            hittest.Occupied = true;
            // Both current and old slot become the hit slot, so the next failed drop returns the
            // tile here.
            Container = OldContainer = hittest;
            Container.Letter = this;

            //상태를 바뀜
            if (Container.Tile.Equals("Plank"))
            {
                State = letterState.plate;
                this.gameObject.GetComponent<Image>().color = Color.white;
            }
            else
            {
                State = letterState.board;
                this.gameObject.GetComponent<Image>().color = GameDataManager.Instance.TrayColor;
            }
        }
        else
        {            
            Debug.Log("Tray Latter");
            // For example, a tile dragged off board slot B into empty space: the block above freed
            // B and stored it in OldContainer, so B is occupied again here.
            State = OldState;
            Container = OldContainer;
            Container.Occupied = true;
            Container.Letter = this;
        }
    }

    private void openJokerlist(Letter letter)
    {
        // The tile goes in together with both callbacks; selecting only logs, while cancelling
        // sends the tile back to the tray.
        GameManager.Instance.jokerPopup.Show(letter, OnPopupSelect, OnPopupCancel);
    }

    private void OnPopupSelect()
    {
        Debug.Log("OnPopupSelect Joker Select");
    }

    private void OnPopupCancel()
    {
        // Takes the first unoccupied tray slot in order; if every slot is occupied, the tile is
        // not moved.
        foreach (LetterContainer l in GameManager.Instance.ruleValidator.tray)
            {
                    if (!l.Occupied)
                    {                        
                        returnToTray(l);

                        State = letterState.plate;
                        Order = -1;
                        break;
                    }
 
            }
        Debug.Log("OnPopupCancel Joker Select");
    }

    private void updateTile()
    {
    }

    /// <summary>
    /// 사용자에 의해 잘못 배치된 타일을 타일 보관함으로
    /// 돌려 보내준다.
    /// </summary>
    /// <param name="con">타일 보관함의 컨테이너</param>
    public void returnToTray(LetterContainer con)
    {
        if (Container != null)
        {
            // Frees the slot the tile currently holds before it moves.
            Container.Occupied = false;
            Container.Letter = null;
            Container = null;
        }
        if (TheJoker)
        {
            // A joker loses its chosen letter when returned, so it shows blank until chosen again.
            Value = string.Empty; 
            latterText.text = Value;
            ScoreText.text = string.Empty;
            updateTile();
        }

        // With no slot given, the first free tray slot is used and the tile's order is reset.
        if (con == null)
        {
            Debug.Log("returntotray : con null");
            foreach (LetterContainer l in GameManager.Instance.ruleValidator.tray)
            {
                if (!l.Occupied)
                {
                    Order = -1;
                    con = l;
                    break;
                }
            }
        }

        this.transform.SetParent(con.transform, false);
        con.Occupied = true;
        if (Container)
        {
            Container = null;
        }
        Container = con;
        Container.Letter = this;
        OldContainer = con;

        // Tray tiles are always plate state and shown in white, as in releaseFromFinger.
        State = letterState.plate;
        this.gameObject.GetComponent<Image>().color = Color.white;
    }

    /// <summary>
    /// 섞기에 의해서 타일 보관함의 제일 첫번재 위치로 보낸다.
    /// </summary>
    public void shuffleOnTray()
    {
        // Tray slot 0 is the target: after the validator's trayMoveAllLetters(0), the tile claims
        // that slot. Only slot bookkeeping changes here, not the transform parent or OldContainer.
        int index = 0;

        container.Occupied = false;
        LetterContainer con;
        if (GameManager.Instance.IsForTutorial)
        {
            con = TutorialRuleValidator.Instance.tray[index];
            TutorialRuleValidator.Instance.trayMoveAllLetters(index);
        }
        else
        {
            con = GameManager.Instance.ruleValidator.tray[index];
            GameManager.Instance.ruleValidator.trayMoveAllLetters(index);
        }

        con.Occupied = true;
        if (container != null)
        {
            container = null;
        }
        container = con;
        container.Letter = this;
    }
}
