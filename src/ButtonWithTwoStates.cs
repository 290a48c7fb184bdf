using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// кнопка, которая может находиться в двух статусах (Активном и не активном)
/// сервис методов позволяет менять и заменить название на кнопке в зависимости от статуса
/// для вывода в зависимости от статуса доступности кнопки из следующих вариантов:
/// 1. Через один Image вывод иконки кнопки (окрашенное или не окрашенное изображение)
/// 2. Через два Image с разными стилями (для ССО - например, голубой цвет и серый цвет) где меняется статус прозрачности
/// 3. В том числе дополнительное изображение может меняться
/// + существует надпись# 1 и, если заполнена, надпись# 2
/// </summary>
public class ButtonWithTwoStates : MonoBehaviour
{
    [SerializeField] private Button _thisButton;
    /// <summary>
    /// только вывод из двух Image (2 вариант)
    /// </summary>
    [SerializeField] private bool _onlyImages;
    /// <summary>
    /// Image для режима с разными Image (2 вариант)
    /// </summary>
    [SerializeField] private Image _imageForActiveStatus;
    /// <summary>
    /// Image для режима с разными Image (2 вариант)
    /// </summary>
    [SerializeField] private Image _imageForDisabledStatus;

    [SerializeField] private Text _textField1;
    [SerializeField] private Text _textField2;

    [SerializeField] private bool _withAnotherImage;
    [SerializeField] private Image _anotherImage;

    [SerializeField] private bool _withWithoutEquipmentStyle;
    [SerializeField] private GameObject _withoutEquipmentObject;

    [SerializeField] private bool _isActive = true;
    [SerializeField] private Color _textActiveColor = Color.white;
    [SerializeField] private Color _textNotActiveColor = Color.black;
    [SerializeField] private Color _hideMask = new Color32(200, 200, 200, 128);
    private Color _visibleColor = new Color(1, 1, 1, 1);
    private Color _hideColor = new Color(0, 0, 0, 0);

    private void Start()
    {
        if (_onlyImages)
        {
            ChangeImageForState(_isActive);
        }
        else
        {
            // Starts from whatever captions are already in the text fields, so only the colours
            // and the interactable state change at startup.
            ChangeActiveState(_isActive, _textField1.text, _textField2 != null ? _textField2.text : string.Empty);
        }
        ChangeActiveStateForAnotherImage(_isActive);
        // Checked after the startup state is applied, so a missing object disables the component
        // only after Start has finished.
        if (_withWithoutEquipmentStyle && _withoutEquipmentObject == null)
        {
            Debug.LogError("_withoutEquipmentObject is not set");
            enabled = false;
        }
    }

    internal void SetAnotherImage(SpriteTypeEnum spriteType, string spriteName)
    {
        SpriteHelper.LoadPicture(spriteType, spriteName, _anotherImage);
    }

    /// <summary>
    /// изменение иконки в зависимости от статуса доступности кнопки (только в режиме _onlyImages для Start)
    /// </summary>
    /// <param name="isActive">true - активна, false - не активна</param>
    internal void ChangeImageForState(bool isActive)
    {
        if (_thisButton != null)
        {
            _thisButton.interactable = isActive;
        }
        ChangeActiveStateForAnotherImage(isActive);
        // The state is shown through colour alpha, not by turning objects on or off: the hidden
        // image becomes fully transparent. Both images must be set even outside the two-image
        // mode, because ChangeActiveState comes here too.
        _imageForActiveStatus.color = isActive ? _visibleColor : _hideColor;
        _imageForDisabledStatus.color = isActive ? _hideColor : _visibleColor;
    }

    /// <summary>
    /// изменение текста и цвета в кнопке в зависимости от статуса доступности кнопки
    /// </summary>
    /// <param name="isActive">true - активна, false - не активна</param>
    /// <param name="text1">надпись 1</param>
    /// <param name="text2">надпись 2</param>
    internal void ChangeActiveState(bool isActive, string text1, string text2)
    {
        if (_thisButton != null)
        {
            _thisButton.interactable = isActive;
        }
        // Sets the images and the extra image as well, so the two-image fields are needed in every
        // mode.
        ChangeImageForState(isActive);
        _textField1.color = isActive ? _textActiveColor : _textNotActiveColor;
        _textField1.text = text1;
        if (_textField2 != null)
        {
            _textField2.color = isActive ? _textActiveColor : _textNotActiveColor;
            _textField2.text = text2;
        }
    }

    /// <summary>
    /// изменение статуса иконки (только для дополнительного Image)
    /// </summary>
    /// <param name="isActive">вкл\выкл</param>
    private void ChangeActiveStateForAnotherImage(bool isActive)
    {
        if (_withAnotherImage)
        {
            // An inactive extra image is tinted with the semi-transparent grey mask, not hidden
            // completely.
            _anotherImage.color = isActive ? _visibleColor : _hideMask;
        }
    }

    internal void SetWithoutStyle(bool isWithoutStyle)
    {
        if (_withWithoutEquipmentStyle)
        {
            _imageForActiveStatus.gameObject.SetActive(!isWithoutStyle);
            // Swaps the active-state image for the no-equipment marker; does nothing unless the
            // style is turned on.
            _withoutEquipmentObject.gameObject.SetActive(isWithoutStyle);
        }
    }
}
