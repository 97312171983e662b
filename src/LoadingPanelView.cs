/*
 * Shows a full-screen loading panel with a random localized tip on show_loading_view and hides it
 * on hide_loading_view. GiftByLevelView sends the show message before loading a scene, and
 * MainMenuController sends the hide message in Start.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

public class LoadingPanelView : MonoBehaviour
{

    #region Serialized fields
    [SerializeField] private UILabel messageOfSpeaker;
    #endregion  

    #region Private fields
    readonly List<string> messagesKeys = new List<string>() { "loading_message_data_0", "loading_message_data_1", "loading_message_data_2", "loading_message_data_3",
        "loading_message_data_4", "loading_message_data_5", "loading_message_data_6", "loading_message_data_7", "loading_message_data_8", "loading_message_data_9" };
    readonly string LoadingKey = "loading_title";
    readonly string LoadingTabKey = "loading/";
    #endregion  

    void Awake()
    {
        Messenger.AddListener("show_loading_view", ShowLoadingView);
        Messenger.AddListener("hide_loading_view", HideLoadingView);
    }

    private void OnDestroy()
    {
        Messenger.RemoveListener("show_loading_view", ShowLoadingView);
        Messenger.RemoveListener("hide_loading_view", HideLoadingView);
    }

    public void HideLoadingView()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// BringForward raises the panel's depth so it draws over the other panels.
    /// </summary>
    public void ShowLoadingView()
    {
        gameObject.SetActive(true);
        NGUITools.BringForward(gameObject);

        // Random.Range with int arguments excludes the maximum, so the index runs 0 to 9 over the
        // ten keys; each key gets the loading/ prefix.
        messageOfSpeaker.text = ScriptLocalization.Get(LoadingTabKey + messagesKeys[Random.Range(0, messagesKeys.Count)]);
    }
}
