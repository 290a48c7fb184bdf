/*
 * Shows a grid of items for the player to pick one, then passes a copy of the picked item to a
 * callback the caller supplied. A caller opens the panel through either InitPanel overload. That
 * call stores the callback and texts, resets the selection and rebuilds the grid in
 * UpdateItemList. Each slot's click runs ItemSelected, which highlights the slot, shows the item's
 * info and stores both the static Item and a new CommonItem. Send then checks the user's skills
 * and either invokes the stored callback and closes the panel, or queues an alert and leaves it
 * open. The three-value overload stores its callback and values, then passes null as the
 * single-argument callback, so Send falls through to the three-argument call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SqlAdapter;
using UnityEngine.UI;

/// <summary>
/// Лист итемов.
/// </summary>
internal class SelectItemListUI : BaseUIViewLogic, IAlertUI
{
    [SerializeField]
    private GameObject ItemPrefab; // префаб одного слота.

    [SerializeField]
    private GameObject ItemsForm; // форма для слотов.

    [SerializeField]
    private Text _infoTextForItemSelectingPanel; // информация о выбранном итеме.

    [SerializeField]
    private Text _titleForItemSelectingPanel; // заголовок для выбора итема.

    [SerializeField]
    private Text _itemCountText; // текст количества итемов.

    [SerializeField]
    private Text _notFoundText; // текст при отсутствии итемов.

    [SerializeField]
    private Button _itemSelectedButton; // кнопка выбора итема.

    [SerializeField]
    private Button _itemInfoButton; // кнопка информации об итеме.

    private Text _itemSelectedButtonTitle; // заголовок кнопки выбора итема.
    /// <summary>
    /// UpdateItemList divides the item count by this to get the row count and uses it as the inner
    /// loop's column limit.
    /// </summary>
    private const int ItemsOnRowCount = 4; // кол-во итемов в строке. 
    private const float RowDelta = 135F; // смещение по строкам.
    private const float ColumnDelta = 120F; // смещение по столбцам.
    private string _itemCountTitle; // Текст для характеристики "всего". Нужно, чтобы текст был контекстный.
    private SpriteTypeEnum _spriteType; // тип отображения спрайта предметов.
    private List<GameObject> _itemsUIList = new List<GameObject>(); // список UI итемов.
    /// <summary>
    /// -1 means no slot is picked. InitPanel resets it, and ItemSelected sets it to the clicked
    /// slot's position in _itemsUIList. That position equals the item's index in _currentItemList
    /// because slots are created in list order.
    /// </summary>
    private int _currentSelectedItem = -1; // выбранный итем.
    private List<Item> _shipsList = new List<Item>();
    private List<Item> _itemsList = new List<Item>();
    /// <summary>
    /// Makes InitPanel run OnEnable itself on the first call, so the field checks and the caption
    /// lookup have run before _itemSelectedButtonTitle is written.
    /// </summary>
    private bool _firstInit = true;

    /// <summary>
    /// Defaults for the alert Send raises when skills are missing. InitPanel replaces them only
    /// with non-empty arguments, so a replacement stays in effect for later calls that pass null or
    /// empty text.
    /// </summary>
    private string _alertTitleText = "Не изучен навык";
    private string _alertText = "Нельзя использовать данный предмет, т.к. не был изучен один или несколько навыков, требуемых для использования предмета.";

    /// <summary>
    /// Вызывается, когда компонент переводится в активное состояние.
    /// </summary>
    private void OnEnable()
    {
        // Each missing reference is logged and disables the component. No check returns early, so
        // every missing field is reported in one pass.
        if (ItemPrefab == null)
        {
            Debug.Log("ItemPrefab is not set.");
            enabled = false;
        }

        if (ItemsForm == null)
        {
            Debug.Log("ItemsForm is not set.");
            enabled = false;
        }

        if (!_infoTextForItemSelectingPanel)
        {
            Debug.Log("_infoTextForItemSelectingPanel is not set.");
            enabled = false;
        }

        if (!_titleForItemSelectingPanel)
        {
            Debug.Log("_titleForItemSelectingPanel is not set.");
            enabled = false;
        }

        if (!_itemSelectedButton)
        {
            Debug.Log("_itemSelectedButton is not set.");
            enabled = false;
        }
        else
        {
            // A button the last InitPanel hid finds none, so the caption found before is kept.
            _itemSelectedButtonTitle = _itemSelectedButton.GetComponentInChildren<Text>() ?? _itemSelectedButtonTitle;
            if (!_itemSelectedButtonTitle)
            {
                Debug.Log("_itemSelectedButtonTitle is not set.");
                enabled = false;
            }
        }
    }

    /// <summary>
    /// Stores the callback and the two fixed values that Send passes along with the chosen item,
    /// then delegates with a null single-argument callback.
    /// </summary>
    internal void InitPanel(Action<CommonItem, int, int> actionForSend, int constValueForAction, int constValue2ForAction, List<CommonItem> itemsForSelecting, string titleText, string selectButtonText, SpriteTypeEnum spriteType, string itemCountTitle, bool needSkillIgnore, string alertTitleText, string alertText)
    {
        _actionForSendT2 = actionForSend;
        _constValueForAction = constValueForAction;
        _constValue2ForAction = constValue2ForAction;
        InitPanel(null, itemsForSelecting, titleText, selectButtonText, spriteType, itemCountTitle, needSkillIgnore, alertTitleText, alertText);
    }

    /// <summary>
    /// Resets the panel for a new pick and rebuilds the grid from itemsForSelecting.
    /// needSkillIgnore lets Send skip the skill check.
    /// </summary>
    internal void InitPanel(Action<CommonItem> actionForSend, List<CommonItem> itemsForSelecting, string titleText, string selectButtonText, SpriteTypeEnum spriteType, string itemCountTitle, bool needSkillIgnore, string alertTitleText = null, string alertText = null)
    {
        ViewGlobalController.SetMarkerVisibility(this);

        if (!string.IsNullOrEmpty(alertTitleText))
        {
            this._alertTitleText = alertTitleText;
        }

        if (!string.IsNullOrEmpty(alertText))
        {
            this._alertText = alertText;
        }

        this._needSkillIgnore = needSkillIgnore;

        // Hidden here; UpdateItemList shows it again when no slots are created.
        _notFoundText.gameObject.SetActive(false);

        if (_firstInit)
        {
            _firstInit = false;
            OnEnable();
        }

        _actionForSendT1 = actionForSend;
        _currentItemList = itemsForSelecting;
        _titleForItemSelectingPanel.text = titleText;
        _itemSelectedButtonTitle.text = selectButtonText;
        _itemCountTitle = itemCountTitle;
        _spriteType = spriteType;

        // No slot is selected after a rebuild, so the select and info buttons stay hidden until
        // ItemSelected shows them.
        _currentSelectedItem = -1;
        _itemSelectedButton.gameObject.SetActive(false);
        _itemInfoButton.gameObject.SetActive(false);
        _itemSelectedButton.gameObject.SetActive(false);
        _infoTextForItemSelectingPanel.text = "Выберите предмет для получения информации о нем.";

        UpdateItemList();
    }

    // предмет, который будет добавлен (в определенном UI своем имеют свою конвертацию: общий -> определенный, в соответствии с типом предметов(к примеру торговля, корабли и т.д.), для страницы с торговлей - торгуемый предмет).
    private CommonItem _commonItemForSend;
    // текущий предмет для отправки.
    private Item _currentItemForSend;

    // Игнорировать проверку навыков.
    private bool _needSkillIgnore;

    private Action<CommonItem> _actionForSendT1;

    private Action<CommonItem, int, int> _actionForSendT2;

    //Первое дополнительное значение.
    private int _constValueForAction;

    //Второе дополнительное значение.
    private int _constValue2ForAction;

    /// <summary>
    /// The grid is built from this list; slot i shows entry i, and ItemSelected reads the entry at
    /// that position.
    /// </summary>
    private List<CommonItem> _currentItemList;

    /// <summary>
    /// Передает выбранный итем в заданное действие.
    /// </summary>
    public void Send()
    {
        // Sending goes ahead when no static item was resolved for the selection, when the user's
        // skills allow the item, or when the skill check is ignored. Otherwise only an alert is
        // queued and the panel stays open.
        if (_currentItemForSend == null || SkillsHelper.CheckAvailableWorkWithItem(MainDataModel.UserSkills, _currentItemForSend) || _needSkillIgnore)
        {
            // With no CommonItem stored, the panel closes without invoking a callback.
            if (_commonItemForSend != null)
            {
                // The single-argument callback wins when both are set.
                if (_actionForSendT1 != null)
                {
                    _actionForSendT1(_commonItemForSend);
                }
                else if(_actionForSendT2 != null)
                {
                    _actionForSendT2(_commonItemForSend, _constValueForAction, _constValue2ForAction);
                }
            }

            Close();
        }
        else
        {
            MainController.AlertList.Add(new AlertData
            {
                Title = _alertTitleText,
                Text = _alertText,
                
            });
        }
    }

    /// <summary>
    /// Hides the panel and hands the marker back to the current view, reversing the
    /// SetMarkerVisibility call in InitPanel.
    /// </summary>
    public void Close()
    {
        gameObject.SetActive(false);

        ViewGlobalController.SetMarkerVisibility(ViewGlobalController.CurrentView);
    }

    /// <summary>
    /// Обновляет список итемов.
    /// </summary>
    private void UpdateItemList()
    {
        // Destroys every slot from the previous build before new ones are created.
        while (_itemsUIList.Count > 0)
        {
            UnityEngine.Object.Destroy(_itemsUIList[0]);
            _itemsUIList.Remove(_itemsUIList[0]);
        }

        _itemsUIList = new List<GameObject>();

        if (_currentItemList != null)
        {
            RectTransform form = ItemsForm.GetComponent<RectTransform>();
            // The comparison uses (count - 1) / 4 with integer division. Up to 12 items keep the
            // fixed height of 436; above that the height is 150 per row. For example, 13 items
            // give 12/4 = 3 > 2, so the height is 150 * 4 = 600. An empty list gives -1/4 = 0 in
            // C#, so it also gets 436.
            form.sizeDelta = new Vector2(form.sizeDelta.x,
                (_currentItemList.Count - 1) / ItemsOnRowCount > 2
                    ? 150 * ((_currentItemList.Count - 1) / ItemsOnRowCount + 1)
                    : 436);

            // n counts rows. The outer loop advances i only through the inner loop, which fills up
            // to four columns per row.
            int n = 0;
            for (int i = 0; i < _currentItemList.Count;)
            {
                for (int j = 0; j < ItemsOnRowCount && i < _currentItemList.Count; j++, i++)
                {
                    GameObject newItem = Instantiate(ItemPrefab);
                    newItem.transform.SetParent(ItemsForm.transform, true);
                    newItem.name = i.ToString();

                    //строка-столбец
                    newItem.transform.localPosition = new Vector2(-form.sizeDelta.x / 2f + 45 * (j + 1) + 70 * j,
                        form.sizeDelta.y / 2f - 65 * n - 70 * (n + 1));
                    // The position set above puts column j at x = -width/2 + 45 + 115j and row n
                    // at y = height/2 - 70 - 135n from the form's centre. With the default height
                    // of 436, the first row sits at y = 148.
                    _itemsUIList.Add(newItem);

                    ItemUI itemUI = newItem.GetComponent<ItemUI>();
                    // The item is looked up by the entry's name. A name with no static item is
                    // logged, and its slot gets no click listener, so it cannot be selected.
                    SqlAdapter.Item currentItem = SqlAdapter.StaticValues.GetItemFromStaticData(_currentItemList[i].ItemName);
                    if (currentItem != null)
                    {
                        // Ship icons are looked up by the ship's own view type, not by the item
                        // name.
                        SpriteHelper.LoadPicture(_spriteType, SpriteHelper.ItemSpriteName(currentItem.Group == ItemGroupEnum.Ships ? ("Ship" + currentItem.ItemShipValue.ViewType) : _currentItemList[i].ItemName, currentItem.Group.ToString()), itemUI.SlotButtonImage);
                        if (currentItem.ItemSkill != null || currentItem.ItemProductionScheme != null)
                        {
                            // Split('#')[0] keeps the whole name when it contains no '#'.
                            itemUI.SlotButton.GetComponentInChildren<Text>().text =
                                _currentItemList[i].ItemName.Split('#')[0]; // для скилов отображается только кол-во изучений.
                        }
                        else
                        {
                            itemUI.SlotButton.GetComponentInChildren<Text>().text = _currentItemList[i].ItemName;
                        }
                        // newItem and itemUI are declared inside the loop body, so each listener
                        // captures its own slot.
                        itemUI.SlotButton.onClick.AddListener(() => { ItemSelected(newItem, itemUI); });
                        // Ship items hide the count badge.
                        itemUI.CountBackground.SetActive(currentItem.ItemShipValue == null);
                        // The level badge shows equipment size, or quality for skills and
                        // production schemes. Other items leave the prefab's text unchanged.
                        if (currentItem.ItemEquipment != null)
                        {
                            itemUI.EquipmentLevelText.text = currentItem.ItemEquipment.Size.ToString();
                        }
                        else if (currentItem.ItemSkill != null)
                        {
                            itemUI.EquipmentLevelText.text = currentItem.Quality.ToString();
                        }
                        else if (currentItem.ItemProductionScheme != null)
                        {
                            itemUI.EquipmentLevelText.text = currentItem.Quality.ToString();
                        }
                        itemUI.CountText.text = _currentItemList[i].Count.ToString();
                    }
                    else
                    {
                        Debug.LogError("Предмет не найден: {" + _currentItemList[i].ItemName + "}.");
                    }
                }
                n++;
            }

            _itemCountText.text = _itemCountTitle + ": " + _currentItemList.Count;
        }

        // Shown when no slots were built, whether the list was null or empty.
        _notFoundText.gameObject.SetActive(_itemsUIList.Count == 0);
    }

    /// <summary>
    /// Устанавливает выбранность предмета. 
    /// </summary>
    /// <param name="targetUI">Предмет.</param>
    private void ItemSelected(GameObject targetUI, ItemUI currentItemUI)
    {
        _currentSelectedItem = _itemsUIList.IndexOf(targetUI);
        // Every slot is reset to grey before the clicked one gets the selection colour, so only
        // one slot looks selected.
        foreach (GameObject objectUI in _itemsUIList)
        {
            ItemUI item = objectUI.GetComponent<ItemUI>();
            item.BackgroundImage.color = new Color(67 / 255F, 67 / 255F, 67 / 255F, 1F);
        }
        currentItemUI.BackgroundImage.color = ColorHelper.SelectObjectColor;

        CommonItem commonItem = _currentItemList[_currentSelectedItem];
        // A new CommonItem built from the entry's name, count and current HP is what Send passes
        // on, not the list entry itself.
        CommonItem installedItem = new CommonItem
        {
            ItemName = commonItem.ItemName,
            Count = commonItem.Count,
            CurrentHP = commonItem.CurrentHP
        }; 

        _itemSelectedButton.gameObject.SetActive(true);
        _itemInfoButton.gameObject.SetActive(true);

        // If no static item exists, the info text keeps its previous value and _currentItemForSend
        // becomes null, which lets Send skip the skill check.
        _currentItemForSend = SqlAdapter.StaticValues.GetItemFromStaticData(commonItem.ItemName);
        if (_currentItemForSend != null)
        {
            _infoTextForItemSelectingPanel.text = TextHelper.GetInfoTextByItem(_currentItemForSend, false);
        }
        else
        {
            Debug.LogError("Не найден предмет {" + commonItem.ItemName + "}.");
        }

        _commonItemForSend = installedItem;
    }

    /// <summary>
    /// Открывается панель с информацией по предмету, при этом текущая контекстная зависимость UI сдвигается, чтобы отобразить новую информацию в верхнем слое.
    /// </summary>
    public void OpenInfoPanel()
    {
        // With no CommonItem stored, the info panel is shown without InitInfoPanel being called.
        if (_commonItemForSend != null)
        {
            ((InfoPanelUI)ViewGlobalController.InfoPanelView).InitInfoPanel(InfoPanelType.Item,
                _commonItemForSend.ItemName);
        }

        ViewGlobalController.InfoPanelView.SetActive(true);
    }
}
