/*
 * List entry for one story item. A click broadcasts its serialized title and message to whatever
 * shows the story window, with no listener required. Show and Hide switch its GameObject on and
 * off.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoryItem : MonoBehaviour
{
    [SerializeField] UISprite informationSprite;
    [SerializeField] string titleLabel;
    [SerializeField] string messageLabel;
    [SerializeField] public UISprite colorSprite;
    [SerializeField] public UISprite line;
    [SerializeField] public GameObject container;

    [SerializeField] List<UISprite> openedLines = new List<UISprite>();

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void OnClick()
    {
        Messenger<string, string>.Broadcast("ShowStoryWindow", titleLabel, messageLabel, MessengerMode.DONT_REQUIRE_LISTENER);
    }
}
