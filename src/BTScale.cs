/*
 * Each frame, resizes this object to realwidth by realheight times the smaller of the parent's
 * width/800 and height/1136 ratios, so it keeps its proportions.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BTScale : MonoBehaviour
{
    public RectTransform parentsize;

    public float realwidth;
    public float realheight;

    void Update()
    {
        float widthRatio = parentsize.rect.width / 800f;
        float heightRatio = parentsize.rect.height / 1136f;

        float scaleFactor = 0;
        // Example: a 400x1136 parent gives ratios 0.5 and 1, so 0.5 is used and a 100x50 size
        // becomes 50x25.
        if(widthRatio < heightRatio)
        {
            scaleFactor = widthRatio;
        }
        else
        {
            scaleFactor = heightRatio;
        }

        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(realwidth * scaleFactor, realheight * scaleFactor);
    }
}
