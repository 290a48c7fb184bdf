using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI описание одного слота из горизонтального слайдера
/// </summary>
public class EquipmentSlotUI : MonoBehaviour
{
    /// <summary>
    /// надпись в слоте
    /// </summary>
    [SerializeField] private Text _slotText;
    /// <summary>
    /// надпись в слоте 2
    /// </summary>
    [SerializeField] private Text _slotText2;
    /// <summary>
    /// иконка в слоте
    /// </summary>
    [SerializeField] private Image _slotIcon;
    /// <summary>
    /// иконка фона слота
    /// </summary>
    [SerializeField] private Image _backgroundImage;
    /// <summary>
    /// кнопка этого предмета
    /// </summary>
    [SerializeField] private Button _thisItemButton;
    /// <summary>
    /// список кнопок для баттона-слота
    /// </summary>
    [SerializeField] private List<Button> _buttonsList;
    /// <summary>
    /// список иконок для баттона-слота
    /// </summary>
    [SerializeField] private List<Image> _iconsList;

    /// <summary>
    /// есть кнопки в слоте
    /// </summary>
    private bool _withButtons;
    internal bool WithButtons { get { return _withButtons; } }

    bool _slotIsNotEmpty;

    [SerializeField] private Color _textActiveColor = Color.white;
    [SerializeField] private Color _textNotActiveColor = Color.black;

    private static Color32 _selectedContactColor = new Color32(241, 189, 0, 255);
    private static Color32 _unselectedContactColor = new Color32(165, 239, 237, 255);

    /// <summary>
    /// Инициализация UI слота
    /// </summary>
    private void OnEnable()
    {
        if (!_slotText)
        {
            Debug.Log("_slotText is not set.");
            enabled = false;
        }
        if (!_slotText2)
        {
            Debug.Log("_slotText2 is not set.");
            enabled = false;
        }
        if (!_slotIcon)
        {
            Debug.Log("_slotIcon is not set.");
            enabled = false;
        }
        if (!_backgroundImage)
        {
            Debug.Log("_backgroundImage is not set.");
            enabled = false;
        }
        if (!_thisItemButton)
        {
            Debug.Log("_thisItemButton is not set.");
            enabled = false;
        }
        // Every button starts inactive; callers enable them with SetButton or SetButtonActive.
        if (_buttonsList != null && _buttonsList.Count > 0)
        {
            _withButtons = true;
            for (int i = 0; i < _buttonsList.Count; i++)
            {
                SetButtonActive(i, false);
            }
        }
        if (_withButtons)
        {
            // Each button needs an icon at the same index, because SetButton loads into
            // _iconsList[buttonIndex].
            if (_iconsList == null || _iconsList.Count != _buttonsList.Count)
            {
                Debug.Log("_iconsList is not set.");
                enabled = false;
            }
        }
    }

    /// <summary>
    /// метод для инициализации слота из слайдера
    /// </summary>
    internal void InitItem(Action actionForItemClick, string text, string text2, SpriteTypeEnum spriteType, string imageName, bool slotIsNotEmpty)
    {
        //определение метода обработки клика по этому предмету
        _thisItemButton.onClick.AddListener(() => { actionForItemClick(); });
        _slotText.text = text;
        _slotText2.text = text2;
        SpriteHelper.LoadPicture(spriteType, imageName, _slotIcon);
        _slotIsNotEmpty = slotIsNotEmpty;
        // An empty slot still loads its icon but draws it black.
        _slotIcon.color = slotIsNotEmpty ? Color.white : Color.black;
    }

    internal void SetButtonActive(int buttonIndex, bool isActive)
    {
        _buttonsList[buttonIndex].interactable = isActive;
        // The colours named for text tint the button image here.
        _buttonsList[buttonIndex].image.color = isActive ? _textActiveColor : _textNotActiveColor;
    }

    /// <summary>
    /// метод для инициализации кнопки на слоте из слайдера
    /// </summary>
    internal void SetButton(int buttonIndex, Action actionForItemClick, SpriteTypeEnum spriteType, string imageName, bool isActive)
    {
        SetButtonActive(buttonIndex, isActive);
        //определение метода обработки клика по этой кнопке
        _buttonsList[buttonIndex].onClick.AddListener(() => { actionForItemClick(); });
        SpriteHelper.LoadPicture(spriteType, imageName, _iconsList[buttonIndex]);
    }
}
