using System.Collections.Generic;
using SqlAdapter;
using UnityEngine;

/// <summary>
/// The tab of an object's parameters: a row for each parameter that the item's static data or
/// the item rules hold.
/// </summary>
internal class ParametersTabUI : TabUI
{
    [SerializeField]
    private ListUI _scrollView;
    [SerializeField]
    private GameObject _listItemPrefab;

    private string _objectName;
    private List<InfoParameterItem> _parametersList = new List<InfoParameterItem>();

    public string ObjectName
    {
        set
        {
            _objectName = value;
            NeedUpdate = true;
        }
    }

    public override void InitTab(TabTitleButton tabTitleButton)
    {
        _scrollView.Init(SetListItemData, true, _listItemPrefab);
        base.InitTab(tabTitleButton);
        UpdateTab();
    }

    public override void UpdateTab()
    {
        NeedUpdate = false;
        _parametersList = new List<InfoParameterItem>();
        var item = StaticValues.GetItemFromStaticData(_objectName);
        if (item == null)
        {
            Debug.LogError("Предмет не найден.");
        }
        else
        {
            SetParameters(item);
        }
        _scrollView.Refresh(_parametersList);
    }

    private void OnEnable()
    {
        if (_scrollView == null)
        {
            Debug.Log("_scrollView is not set.");
            enabled = false;
        }
        if (_listItemPrefab == null)
        {
            Debug.Log("_listItemPrefab is not set.");
            enabled = false;
        }
    }

    private void Update()
    {
        if (NeedUpdate)
        {
            UpdateTab();
        }
    }

    private void SetListItemData(int index, GameObject listUIItem)
    {
        var parametersItemUI = listUIItem.GetComponent<ParametersItemUI>();
        if (parametersItemUI == null)
        {
            Debug.LogError("parametersItemUI not found");
            return;
        }
        parametersItemUI.Init(_parametersList[index].Type, _parametersList[index].Value);
    }

    /// <summary>
    /// Every item has its volume; equipment adds its slot size, an active module the energy a run
    /// takes and its cooldown, and equipment of a hull place whether it is external or internal
    /// (external first, as the description tab tells it).
    /// </summary>
    private void SetParameters(Item item)
    {
        _parametersList.Add(new InfoParameterItem(InfoParameterType.Volume, item.Volume.ToString()));
        if (item.ItemEquipment == null)
        {
            return;
        }
        _parametersList.Add(new InfoParameterItem(InfoParameterType.SlotLevel, item.ItemEquipment.Size.ToString()));
        if (item.Group.IsModuleForActive())
        {
            _parametersList.Add(new InfoParameterItem(InfoParameterType.NeededEnergyForRun, item.ItemEquipment.EnergyNeed.ToString()));
            _parametersList.Add(new InfoParameterItem(InfoParameterType.Cooldown, EquipmentSlot.GetCooldownTime(item.Name).TotalSeconds + " с"));
        }
        if (item.Group.IsExternalEquipment())
        {
            _parametersList.Add(new InfoParameterItem(InfoParameterType.IsExternalEquipment));
        }
        else if (item.Group.IsInternalEquipment())
        {
            _parametersList.Add(new InfoParameterItem(InfoParameterType.IsInternalEquipment));
        }
    }
}
