using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

/// <summary>
/// The current game's chat: one Text row per message ("Naam: tekst"), oldest first, and an input
/// field to send a new one. Sending answers with the whole list, which refills the rows.
/// </summary>
public class ChatPopup : MonoBehaviour
{
    public static ChatPopup Instance;

    public Transform content;
    public GameObject MessagePrefab;
    public InputField MessageInput;

    void Awake()
    {
        Instance = this;
    }

    public void OnChatListShow()
    {
        RectTransform panel = NavigationDrawer.Instance.ChatList;
        panel.anchoredPosition = new Vector3(-panel.sizeDelta.x, panel.anchoredPosition.y);
        LeanTween.move(panel, new Vector3(0f, panel.anchoredPosition.y), 0.25f).setOnComplete(OnShow);
    }

    void OnShow()
    {
        MessageInput.text = string.Empty;
        APIManager.Instance.LoadChat(GameManager.Instance.gameId, OnLoadChat);
    }

    void OnLoadChat(JSONNode data)
    {
        Utilitties.Clear(content);
        for (int i = 0; i < data.Count; i++)
        {
            GameObject row = Instantiate(MessagePrefab);
            row.transform.SetParent(content, false);
            row.GetComponent<Text>().text = data[i]["FirstName"].Value + ": " + data[i]["Description"].Value;
        }
    }

    public void OnSendClick()
    {
        string message = MessageInput.text.Trim();
        if (message.Length == 0)
        {
            return;
        }
        MessageInput.text = string.Empty;
        APIManager.Instance.SendChatMessage(GameManager.Instance.gameId, message, OnLoadChat);
    }

    public void OnCloseClick()
    {
        NavigationDrawer.Instance.HideChatList();
    }
}
