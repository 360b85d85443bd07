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
        // Scales the size by the smaller ratio of the parent to an 800×1136 reference, keeping the
        // aspect ratio. For example, a 400×1136 parent gives 0.5. Recomputed every frame.
        float a1 = parentsize.rect.width / 800f;
        float a2 = parentsize.rect.height / 1136f;

        float sacleFactor = 0;
        if(a1 < a2)
        {
            sacleFactor = a1;
        }
        else
        {
            sacleFactor = a2;
        }

        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(realwidth * sacleFactor, realheight * sacleFactor);
    }
}
