/*
 * Lets the user pick an Android album photo through Prime31 Etcetera, scales it to cover 640x284,
 * allows 90-degree rotations, then captures the screen area under rectT as a JPEG stored
 * Base64-encoded. OnEnable subscribes imageLoaded to the album event and OnDisable unsubscribes
 * it. imageLoaded passes the path to ScaleTexture, which loads the file into ImagePicked. SetImage
 * starts the ScreenShot coroutine. The textures in tex and texFromFile are destroyed before they
 * are replaced.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using UnityEngine.UI;
using System;

public class ImagePicker : MonoBehaviour
{
    public static ImagePicker Instance;
    public Image image;
    public GameObject setImageButton;
    public RectTransform rectT;

    [NonSerialized]
    public string PhotoEncdeString;
    public Image croppedImage;

    public Vector3[] corners = new Vector3[4];

    public Texture2D tex;
    public Texture2D texFromFile;
    public string imagePath;
    Vector2 imagesize;

    public GameObject popup;

    const float targetWidth = 640f;
    const float targetHeight = 284f;

    float angle = 0;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        setImageButton.SetActive(false);
    }
    public void LoadImage()
    {
        Prime31.EtceteraAndroid.promptForPictureFromAlbum("EventBackground.jpg");
    }

    void OnEnable()
    {
        // listen for image events
        Input.multiTouchEnabled = true;
        Prime31.EtceteraAndroidManager.albumChooserSucceededEvent += imageLoaded;
    }

    void OnDisable()
    {
        Input.multiTouchEnabled = false;
        // remove the event handlers
        Prime31.EtceteraAndroidManager.albumChooserSucceededEvent -= imageLoaded;
    }

    public void Rotate()
    {
        // Wraps into [0, 360): successive calls give 270, 180, 90, 0.
        angle -= 90f;
        if(angle < 0)
        {
            angle += 360f;
        }

        LeanTween.rotate(image.gameObject, new Vector3(0f,0f,angle), 0.2f);
    }
    public void imageLoaded(string _imagePath)
    {
        imagePath = _imagePath;
        // Resets the angle because ImagePicked sets the image's rotation back to zero.
        angle = 0;

        imagesize = Prime31.EtceteraAndroid.getImageSizeAtPath(imagePath);
        ScaleTexture(targetWidth, targetHeight);
    }

    void ScaleTexture(float w, float h)
    {
        // The larger ratio makes both sides reach the target: a 1280x720 photo gives max(0.5,
        // 0.394) = 0.5, so it becomes 640x360.
        float ratio = Mathf.Max(w / imagesize.x, h / imagesize.y);
        imagesize *= ratio;
        Prime31.EtceteraAndroid.scaleImageAtPath(imagePath, ratio);

        ImagePicked(Prime31.EtceteraAndroid.textureFromFileAtPath(imagePath));
    }

    void ImagePicked(Texture2D t)
    {
        if (texFromFile != null)
        {
            Destroy(texFromFile);
            texFromFile = null;
        }

        texFromFile = t;
        setImageButton.SetActive(true);
        image.transform.localScale = Vector3.one;
        image.transform.localEulerAngles = Vector3.zero;

        image.sprite = Sprite.Create(texFromFile, new Rect(0,0,texFromFile.width, texFromFile.height), new Vector2(0.5f, 0.5f));

        // Sizes the RectTransform to the texture's pixel size.
        image.SetNativeSize();

        image.transform.localPosition = Vector3.zero;
    }

    public void SetImage()
    {
        StartCoroutine(ScreenShot());
    }

    IEnumerator ScreenShot()
    {
        if (tex != null)
        {
            Destroy(tex);
            tex = null;
        }

        // ReadPixels copies from the frame buffer, so it has to wait until this frame has finished
        // rendering.
        yield return new WaitForEndOfFrame();

        rectT.GetWorldCorners(corners);

        for (int i = 0; i < 4; i++)
        {
            // A null camera converts the corners as for a Screen Space Overlay canvas.
            this.corners[i] = RectTransformUtility.WorldToScreenPoint(null, this.corners[i]);
        }

        // Corner 0 is bottom-left and corner 2 is top-right. Ceil and floor keep the rectangle
        // inside them: corners (10.4, 20.6) and (650.7, 304.2) give x=11, y=21, w=639, h=283.
        int x = Mathf.CeilToInt(this.corners[0].x);
        int y = Mathf.CeilToInt(this.corners[0].y);
        int w = Mathf.FloorToInt(this.corners[2].x) - x;
        int h = Mathf.FloorToInt(this.corners[2].y) - y;

        tex = new Texture2D(w, h, TextureFormat.RGB24, false);

        tex.ReadPixels(new Rect(x, y, w, h), 0, 0);
        tex.Apply();

        croppedImage.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));

        byte[] bytes = tex.EncodeToJPG();
        PhotoEncdeString = Convert.ToBase64String(bytes);

        popup.SetActive(false);
    }
}
