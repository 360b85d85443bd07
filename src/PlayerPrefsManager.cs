/*
 * A singleton wrapper over Unity PlayerPrefs. It stores word flags through PlayerPrefsX, keyed by
 * the lowercased word, and reads int and string prefs with defaults. It also encodes a string
 * dictionary as "k:v,k:v" and a list as "a,b,c" in a single string pref. A null or empty
 * collection is stored as an empty string, which reads back as null.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class PlayerPrefsManager : MonoBehaviour
{
    public static PlayerPrefsManager Instance;
    void Awake()
    {
        // Instance holds the last component whose Awake ran; callers before any Awake see null.
        Instance = this;
    }

    public bool correctWord(string word)
    {
        // Lowercasing makes "Cat" and "cat" share one key; a word never stored reads false.
        return PlayerPrefsX.GetBool(word.ToLower(), false);
    }

    public bool addWord(string word)
    {
        return PlayerPrefsX.SetBool(word.ToLower(), true);
    }

    public bool addWrongWord(string word)
    {
        // Stores false, which correctWord reads the same as a word never stored.
        return PlayerPrefsX.SetBool(word.ToLower(), false);
    }

    public void SetIntPlayerPref(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public int GetIntPlayerPref(string key)
    {
        return GetIntPlayerPref(key, 0);
    }

    public int GetIntPlayerPref(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public void SetStringPlayerPref(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    public string GetStringPlayerPref(string key)
    {
        return GetStringPlayerPref(key, string.Empty);
    }

    public string GetStringPlayerPref(string key, string defaultValue)
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public void SetDictionaryPlayerPref(Dictionary<string, string> dictionary, string key) {
        string line = string.Empty;
        // A null or empty dictionary writes an empty string, and GetDictionaryPlayerPref returns
        // null for it rather than an empty dictionary.
        if (dictionary != null && dictionary.Count > 0) {
            line = GetLine(dictionary);
        }
        PlayerPrefs.SetString(key, line);
    }

    public Dictionary<string, string> GetDictionaryPlayerPref(string key) {
        string dictionaryStr = PlayerPrefs.GetString(key, string.Empty);

        if (dictionaryStr != null && dictionaryStr.Length > 0) {
            return GetDict(dictionaryStr);
        }

        return null;
    }

    private string GetLine(Dictionary<string, string> d) {
        StringBuilder sb = new StringBuilder();
        foreach (KeyValuePair<string, string> kvp in d) {
            // Example: {a:1, b:2} builds "a:1,b:2," and the trim leaves "a:1,b:2".
            sb.Append(kvp.Key).Append(':').Append(kvp.Value).Append(',');
        }

        string line = sb.ToString();
        line = line.TrimEnd(',');

        return line;
    }

    private Dictionary<string, string> GetDict(string dictionaryStr) {
        Dictionary<string, string> d = new Dictionary<string, string>();
        // Empty pieces are kept, so an empty value reads back as an empty string.
        string[] words = dictionaryStr.Split(new char[] { ':', ',' }, System.StringSplitOptions.None);
        // Pieces are read two at a time: "a:1,b:2" splits into [a,1,b,2]. A repeated key appends
        // its value, so "a:1,a:2" gives a = "12".
        for (int i = 0; i < words.Length; i+=2) {
            string key = words[i];
            string value = words[i+1];
            if (d.ContainsKey(key)) {
                d[key] = d[key] + value;
            } else {
                d.Add(key, value);
            }
        }

        return d;
    }

    public void SetListPlayerPref(List<string> list, string key) {
        string line = string.Empty;
        // As with dictionaries, a null or empty list is written as an empty string and read back
        // as null.
        if (list != null && list.Count > 0) {
            line = GetListLine(list);
        }
        PlayerPrefs.SetString(key, line);
    }

    public List<string> GetListPlayerPref(string key) {
        string listStr = PlayerPrefs.GetString(key, string.Empty);

        if (listStr != null && listStr.Length > 0) {
            return GetList(listStr);
        }

        return null;
    }

    private string GetListLine(List<string> l) {
        StringBuilder sb = new StringBuilder();
        foreach (string s in l) {
            sb.Append(s).Append(',');
        }

        string line = sb.ToString();
        line = line.TrimEnd(',');

        return line;
    }

    private List<string> GetList(string listStr) {
        List<string> list = new List<string>();
        // Empty items are dropped and repeats are kept once in first-seen order, so "x,,y,x" gives
        // [x, y].
        string[] words = listStr.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < words.Length; i++) {
            if (!list.Contains(words[i])) {
                list.Add(words[i]);
            }
        }
        return list;
    }
}
