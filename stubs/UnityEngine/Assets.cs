// Plain stand-in for the Unity engine: assets and plain components (TextAsset, AudioClip, AudioSource,
// Texture2D, Sprite, Mesh, Camera, Canvas, CanvasGroup), PlayerPrefs (a JSON file) and JsonUtility.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string content;

        public TextAsset(string text)
        {
            content = text;
        }

        public string text
        {
            get { return content; }
        }
    }

    /// <summary>A sound with no samples.</summary>
    public sealed class AudioClip : Object
    {
    }

    public sealed class AudioSource : Behaviour
    {
        public float volume = 1;
        /// <summary>For tests: the last clip played and how many PlayOneShot calls there were.</summary>
        public AudioClip LastClip;
        public int PlayCount;

        /// <summary>
        /// Only records the clip and counts the call; no sound plays and volume is unused, whereas
        /// Unity's PlayOneShot plays the clip at the source's volume.
        /// </summary>
        public void PlayOneShot(AudioClip clip)
        {
            LastClip = clip;
            PlayCount++;
        }
    }

    /// <summary>Holds a size and, when loaded, the encoded image bytes; no pixels.</summary>
    public sealed class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }
        internal byte[] data;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// The format and mip chain arguments are ignored, whereas Unity builds the texture in that
        /// pixel format and, when asked, with mipmap levels.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height)
        {
        }

        /// <summary>Keeps the bytes; the size comes from a PNG or JPEG header, else 1x1.</summary>
        public bool LoadImage(byte[] bytes)
        {
            data = bytes;
            int w, h;
            bool ok = ReadSize(bytes, out w, out h);
            width = ok ? w : 1;
            height = ok ? h : 1;
            return ok;
        }

        /// <summary>
        /// This is an empty body: unlike Unity, nothing is copied from the screen into the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }

        /// <summary>The loaded bytes, or a JPEG header that only states the size (nothing is drawn here).</summary>
        public byte[] EncodeToJPG()
        {
            // Loaded bytes come back unchanged, so a loaded PNG stays PNG, whereas Unity encodes
            // the texture's pixels as a new JPEG.
            if (data != null)
                return data;
            return new byte[]
            {
                0xFF, 0xD8,
                0xFF, 0xC0, 0x00, 0x0B, 0x08, (byte)(height >> 8), (byte)height, (byte)(width >> 8), (byte)width, 0x01, 0x01, 0x11, 0x00,
                0xFF, 0xD9
            };
        }

        internal static bool ReadSize(byte[] b, out int w, out int h)
        {
            w = h = 0;
            if (b == null)
                return false;
            if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
            {
                w = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
                h = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
                return w > 0 && h > 0;
            }
            if (b.Length >= 4 && b[0] == 0xFF && b[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < b.Length)
                {
                    if (b[i] != 0xFF)
                        return false;
                    int marker = b[i + 1];
                    if (marker == 0xFF)
                    {
                        i++;
                        continue;
                    }
                    if (marker == 0xD9 || marker == 0xDA)
                        return false;
                    int len = (b[i + 2] << 8) | b[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = (b[i + 5] << 8) | b[i + 6];
                        w = (b[i + 7] << 8) | b[i + 8];
                        return w > 0 && h > 0;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        /// <summary>
        /// The rect and pivot are ignored, whereas Unity's sprite keeps them and shows only that
        /// part of the texture.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite s = new Sprite();
            s.texture = texture;
            return s;
        }
    }

    public sealed class Mesh : Object
    {
        public void Clear(bool keepVertexLayout)
        {
        }
    }

    public sealed class Camera : Behaviour
    {
    }

    public sealed class Canvas : Behaviour
    {
    }

    public sealed class CanvasGroup : Behaviour
    {
        public bool blocksRaycasts = true;
    }

    /// <summary>Kept in memory and written to Host.PrefsPath (JSON) on each change; loaded lazily from it.</summary>
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;

        static Store Data
        {
            get
            {
                if (store == null)
                {
                    if (Host.PrefsPath != null && File.Exists(Host.PrefsPath))
                        store = JsonSerializer.Deserialize<Store>(File.ReadAllText(Host.PrefsPath));
                    if (store == null)
                        store = new Store();
                }
                return store;
            }
        }

        internal static void Unload()
        {
            store = null;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int v;
            return Data.ints.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Data.strings.Remove(key);
            Data.ints[key] = value;
            Save();
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string v;
            return Data.strings.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Data.ints.Remove(key);
            Data.strings[key] = value ?? "";
            Save();
        }

        public static bool HasKey(string key)
        {
            return Data.ints.ContainsKey(key) || Data.strings.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Data.ints.Remove(key);
            Data.strings.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            Data.ints.Clear();
            Data.strings.Clear();
            Save();
        }

        public static void Save()
        {
            if (Host.PrefsPath == null || store == null)
                return;
            File.WriteAllText(Host.PrefsPath, JsonSerializer.Serialize(store));
        }
    }

    /// <summary>FromJson fills public fields by name; numbers may come quoted.</summary>
    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
                return (T)Read(doc.RootElement, typeof(T));
        }

        static object Read(JsonElement e, Type type)
        {
            if (e.ValueKind == JsonValueKind.Null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string))
                return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (type.IsPrimitive)
                return Convert.ChangeType(Number(e), type, CultureInfo.InvariantCulture);
            if (type.IsArray)
            {
                Type et = type.GetElementType();
                if (e.ValueKind != JsonValueKind.Array)
                    return Array.CreateInstance(et, 0);
                Array a = Array.CreateInstance(et, e.GetArrayLength());
                int i = 0;
                foreach (JsonElement item in e.EnumerateArray())
                    a.SetValue(Read(item, et), i++);
                return a;
            }
            // A List<T> field is not handled like an array: it is created empty, and a JSON array
            // leaves it empty, while Unity's JsonUtility fills List fields.
            object obj = Activator.CreateInstance(type, true);
            if (e.ValueKind != JsonValueKind.Object)
                return obj;
            foreach (JsonProperty p in e.EnumerateObject())
            {
                // Only public fields are filled, and nested classes need no Serializable
                // attribute, whereas Unity also fills private fields marked SerializeField and
                // skips classes without Serializable.
                FieldInfo f = type.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public);
                if (f != null && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false))
                    f.SetValue(obj, Read(p.Value, f.FieldType));
            }
            return obj;
        }

        static double Number(JsonElement e)
        {
            if (e.ValueKind == JsonValueKind.Number)
                return e.GetDouble();
            double d;
            if (e.ValueKind == JsonValueKind.String && double.TryParse(e.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                return d;
            return 0;
        }
    }
}
