/*
 * Gives the attached grid layout a fixed square cell size when the object starts.
 */
using UnityEngine;
using UnityEngine.UI;
public class InventoryGrid : MonoBehaviour {

    // Use this for initialization
    void Start()
    {
        GridLayoutGroup glg = this.GetComponent<GridLayoutGroup>();
        float slotSize = 57;
        glg.cellSize = new Vector2(slotSize, slotSize);
    }
	
}
