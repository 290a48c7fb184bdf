/*
 * Feedback form: the send button is shown only while the input has text, and sending posts that
 * text to the app server as a FeedBack command and empties the field.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using SqlAdapter;

internal class FeedBackUIViewLogic : BaseUIViewLogic
{
    [SerializeField]
    private InputField _feedBackInputField;
    [SerializeField]
    private Button _sendFeedBackButton;

    /// <summary>
    /// Disables the component when either serialized reference is missing; both checks run.
    /// </summary>
    private void OnEnable()
    {
        if (!_feedBackInputField)
        {
            UnityEngine.Debug.Log("_feedBackInputField is not set.");
            enabled = false;
        }

        if (!_sendFeedBackButton)
        {
            UnityEngine.Debug.Log("_sendFeedBackButton is not set.");
            enabled = false;
        }
    }

    public void SendFeedBack()
    {
        // Sends only non-empty text of at most 255 characters; longer text stays in the field
        // unsent. The text is copied before the field is cleared.
        if (!String.IsNullOrEmpty(_feedBackInputField.text) && _feedBackInputField.text.Length <= 255)
        {
            string text = _feedBackInputField.text;
            _feedBackInputField.text = String.Empty;
            MainController.AppServerClient.send(CommandEnum.FeedBack, text);
        }
    }

    public void ChangeTextCommand()
    { 
        // Calls SetActive only when the button's visibility and the field's emptiness disagree.
        if(_sendFeedBackButton.gameObject.activeSelf && String.IsNullOrEmpty(_feedBackInputField.text))
		{
			_sendFeedBackButton.gameObject.SetActive(false);
		}
        else if(!_sendFeedBackButton.gameObject.activeSelf && !String.IsNullOrEmpty(_feedBackInputField.text))
        {
            _sendFeedBackButton.gameObject.SetActive(true);
        }
    }
}
