/*
 * Turns clicks on three serialized buttons (accept, add-to-whitelist, survey) into plain C# events
 * that carry this view as sender, so a controller can subscribe without touching the buttons.
 * Listeners are added on enable and removed on disable, so toggling the object does not stack
 * them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DisclaimeryView : MonoBehaviour
{
    [SerializeField] private Button _acceptButton = default;
    [SerializeField] private Button _addWhiteListButton = default;
    [SerializeField] private Button _surveyButton = default;

    public event EventHandler onAcceptButtonClick;
    public event EventHandler onSurveyButtonClick;
    public event EventHandler onAddWhiteListButtonClick;

    private void OnEnable()
    {
       // Only the accept button is null-checked, so the other two buttons must be assigned before
       // the object is enabled.
       _acceptButton?.onClick.AddListener(OnAcceptButtonClick); 
       _addWhiteListButton.onClick.AddListener(OnAddWhiteListButtonClick);
       _surveyButton.onClick.AddListener(OnSurveyButtonClick);
    }

    private void OnDisable()
    {
        _acceptButton?.onClick.RemoveListener(OnAcceptButtonClick);
        _addWhiteListButton.onClick.RemoveListener(OnAddWhiteListButtonClick);
        _surveyButton.onClick.RemoveListener(OnSurveyButtonClick);   
    }

    private void OnAcceptButtonClick()
    {       
        onAcceptButtonClick?.Invoke(this, EventArgs.Empty);
    }
    private void OnAddWhiteListButtonClick()
    {
        onAddWhiteListButtonClick?.Invoke(this, EventArgs.Empty);
    }

    private void OnSurveyButtonClick()
    {
        onSurveyButtonClick?.Invoke(this, EventArgs.Empty);
    }
}
