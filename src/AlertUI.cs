using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// окошко Предупреждения/Уведомления для игрока
/// </summary>
class AlertUI : BaseUIViewLogic, IAlertUI
{
    [SerializeField] private Text _alertText;
    [SerializeField] private Text _titleText;
    [SerializeField] private Button _okButton;
    [SerializeField] private Button _yesButton;
    [SerializeField] private Button _noButton;
    /// <summary>
    /// Internal so that other code can read the entered text directly.
    /// </summary>
    [SerializeField] internal InputField _textInputField;

    private AlertData _alertData;
    private Text _okButtonTitle;
    private Text _yesButtonTitle;
    private Text _noButtonTitle;

    /// <summary>
    /// Collects button results across alerts: each Yes or No appends ":Yes" or ":No", and only
    /// CloseAlert clears it.
    /// </summary>
    internal static string ResultValue = string.Empty;

    private void OnEnable()
    {
        if (_alertText == null)
        {
            Debug.Log("_notificationText is not set.");
            enabled = false;
        }
        if (_okButton == null)
        {
            Debug.Log("_okButton is not set.");
            enabled = false;
        }
        else
        {
            // The button captions are the first Text found under each button and are looked up
            // once per enable. A button the last alert hid finds none, so the caption found
            // before is kept.
            _okButtonTitle = _okButton.GetComponentInChildren<Text>() ?? _okButtonTitle;
        }
        if (_yesButton == null)
        {
            Debug.Log("_yesButton is not set.");
            enabled = false;
        }
        else
        {
            _yesButtonTitle = _yesButton.GetComponentInChildren<Text>() ?? _yesButtonTitle;
        }
        if (_noButton == null)
        {
            Debug.Log("_noButton is not set.");
            enabled = false;
        }
        else
        {
            _noButtonTitle = _noButton.GetComponentInChildren<Text>() ?? _noButtonTitle;
        }
        if (_textInputField == null)
        {
            Debug.Log("_textInputField is not set.");
            enabled = false;
        }
    }

    private bool _firstInit = true;
    private void Update()
    {
        if (_firstInit)
        {
            _firstInit = false;
            // Calls OnEnable again on the first frame, so the references are checked and the
            // captions looked up even when InitAlert ran before the object was enabled.
            OnEnable();
        }
        if (NeedUpdate)
        {
            NeedUpdate = false;
            // Hides every control first, so only the controls for the current alert type are left
            // visible.
            _okButton.gameObject.SetActive(false);
            _yesButton.gameObject.SetActive(false);
            _noButton.gameObject.SetActive(false);
            _textInputField.gameObject.SetActive(false);

            _alertText.text = _alertData.Text;
            _titleText.text = _alertData.Title;
            _okButtonTitle.text = _alertData.FirstButton;
            // OK and Yes both use the FirstButton caption, so a yes/no alert must set FirstButton
            // itself, or the Yes button reads "OK".
            _yesButtonTitle.text = _alertData.FirstButton;
            _noButtonTitle.text = _alertData.SecondButton;

            // An alert type that matches no case leaves every button hidden.
            switch (_alertData.AlertType)
            {
                case AlertType.AlertOk:
                    _okButton.gameObject.SetActive(true);
                    break;
                case AlertType.AlertYesNo:
                    _yesButton.gameObject.SetActive(true);
                    _noButton.gameObject.SetActive(true);
                    break;
                case AlertType.AlertTextYesCancel:
                    _yesButton.gameObject.SetActive(true);
                    _noButton.gameObject.SetActive(true);
                    _textInputField.contentType = _alertData.ContentType;
                    _textInputField.placeholder.GetComponent<Text>().text = _alertData.Placeholder;
                    _textInputField.text = _alertData.CurrentText;
                    _textInputField.gameObject.SetActive(true);
                    break;
            }
        }
    }

    /// <summary>
    /// метод для инициализации предупреждения
    /// </summary>
    /// <param name="alertData">данные для заполнения окна</param>
    public void InitAlert(AlertData alertData)
    {
        _alertData = alertData;
        NeedUpdate = true;
        // Applies the data right away, not on the next frame, so the window is already filled when
        // the caller returns.
        Update();
    }

    /// <summary>
    /// закрытие уведомления
    /// </summary>
    public void CloseAlert()
    {
        _alertText.text = string.Empty;
        gameObject.SetActive(false);
        // Closing through any button clears the alert view flag on MainController.
        MainController.AlertViewState = false;
        ResultValue = string.Empty;
        // The OK button and the close path both run FirstButtonAction.
        if (_alertData.FirstButtonAction != null)
        {
            _alertData.FirstButtonAction.Invoke();
        }
    }



    /// <summary>
    /// закрытие уведомления и запуск события для нажатия первой кнопки
    /// </summary>
    public void YesResultAlert()
    {
        _alertText.text = string.Empty;
        gameObject.SetActive(false);
        MainController.AlertViewState = false;
        ResultValue += ":Yes";
        if (_alertData.FirstButtonAction != null)
        {
            _alertData.FirstButtonAction.Invoke();
        }
        else if (_alertData.AlertType == AlertType.AlertTextYesCancel && _alertData.ActionWithTextForFirstButton != null)
        {
            _alertData.ActionWithTextForFirstButton.Invoke(_textInputField.text);
        }
    }

    /// <summary>
    /// закрытие уведомления и запуск события для нажатия второй кнопки
    /// </summary>
    public void NoResultAlert()
    {
        _alertText.text = string.Empty;
        gameObject.SetActive(false);
        MainController.AlertViewState = false;
        ResultValue += ":No";
        if (_alertData.SecondButtonAction != null)
        {
            _alertData.SecondButtonAction.Invoke();
        }
        else if (_alertData.AlertType == AlertType.AlertTextYesCancel && _alertData.ActionWithTextForSecondButton != null)
        {
            _alertData.ActionWithTextForSecondButton.Invoke(_textInputField.text);
        }
    }
}

/// <summary>
/// данные для заполнения панели Предупреждения
/// </summary>
public class AlertData
{
	/// <summary>
	/// надпись на первой кнопке
	/// </summary>
    public string FirstButton = "OK";
	/// <summary>
	/// надпись на второй кнопке
	/// </summary>
    public string SecondButton = "Cancel";
	/// <summary>
	/// заголовок окна
	/// </summary>
    public string Title;
	/// <summary>
	/// текст окна
	/// </summary>
	public string Text;
	/// <summary>
	/// тип содержимого поля ввода текста
	/// </summary>
	public UnityEngine.UI.InputField.ContentType ContentType = UnityEngine.UI.InputField.ContentType.Name;
    /// <summary>
    /// подсказка в поле ввода данных
    /// </summary>
    public string Placeholder = "...";
    /// <summary>
    /// текущий текст в поле ввода текста
    /// </summary>
    public string CurrentText = string.Empty;
    /// <summary>
    /// Action для первой кнопки окна
    /// </summary>
    public System.Action FirstButtonAction;
    /// <summary>
    /// Action для второй кнопки окна
    /// </summary>
    public System.Action SecondButtonAction;
    /// <summary>
    /// Action для первой кнопки окна с текстом
    /// </summary>
    public System.Action<string> ActionWithTextForFirstButton;
    /// <summary>
    /// Action для второй кнопки окна с текстом
    /// </summary>
    public System.Action<string> ActionWithTextForSecondButton;
    public AlertType AlertType;
}
