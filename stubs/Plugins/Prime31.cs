// Stand-in for the device's photo album (Prime31 EtceteraAndroid). The "album" holds one picture:
// the file named by EtceteraAndroid.AlbumPicturePath (the start's --picture option). With none set,
// or a missing file, the prompt does nothing, as if the user cancelled it.
using System;
using System.IO;
using UnityEngine;

namespace Prime31
{
    public static class EtceteraAndroidManager
    {
        public static event Action<string> albumChooserSucceededEvent;

        internal static void RaiseAlbumChooserSucceeded(string path)
        {
            if (albumChooserSucceededEvent != null)
                albumChooserSucceededEvent(path);
        }
    }

    public static class EtceteraAndroid
    {
        // The picture the album prompt hands back; null means the prompt is cancelled.
        public static string AlbumPicturePath;

        public static void promptForPictureFromAlbum(string name)
        {
            if (string.IsNullOrEmpty(AlbumPicturePath) || !File.Exists(AlbumPicturePath))
                return;
            EtceteraAndroidManager.RaiseAlbumChooserSucceeded(AlbumPicturePath);
        }

        // Width and height from the PNG or JPEG header (the engine's Texture2D.LoadImage reads it).
        public static Vector2 getImageSizeAtPath(string path)
        {
            Texture2D t = textureFromFileAtPath(path);
            return new Vector2(t.width, t.height);
        }

        // No-op: nothing is drawn here, so the file is left as it is.
        public static void scaleImageAtPath(string path, float scale)
        {
        }

        // A texture holding the file's bytes and the size from its header.
        public static Texture2D textureFromFileAtPath(string path)
        {
            Texture2D t = new Texture2D(2, 2);
            t.LoadImage(File.ReadAllBytes(path));
            return t;
        }
    }
}
