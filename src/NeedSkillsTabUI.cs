/*
 * Lists the skills an item requires and marks each one as learned or not. InitTab checks the
 * references, registers SetListItemData with the scroll list and builds the list at once; later
 * rebuilds run from Update when NeedUpdate is set. UpdateTab looks the item up by ObjectName.
 * SetParameters then collects up to three skill rows from whichever item data is present. Finally
 * the scroll list asks SetListItemData to draw each row against the player's own skills.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

internal class NeedSkillsTabUI : TabUI
{
    [SerializeField]
    private ListUI _scrollView;
    [SerializeField]
    private GameObject _listItemPrefab;

    private List<InfoParameterItem> _parametersList = new List<InfoParameterItem>();

    public override FastUIType TabType { get { return FastUIType.InfoNeedSkills; } }

    internal string ObjectName = string.Empty;

    public override void InitTab(TabTitleButton tabTitleButton)
    {
        // Calls the reference checks directly. They only log and disable the component; they do
        // not stop the calls that follow.
        OnEnable();
        StartInit();
        base.InitTab(tabTitleButton);
        UpdateTab();
    }

    public override void UpdateTab()
    {
        // Rebuilds every time it is called; NeedUpdate matters only to Update.
        NeedUpdate = false;
        _parametersList = new List<InfoParameterItem>();
        var item = SqlAdapter.StaticValues.GetItemFromStaticData(ObjectName);
        // A missing item logs an error and refreshes with an empty list, without the placeholder
        // row.
        if (item == null)
        {
            Debug.LogError("Предмет не найден.");
        }
        else
        {
            SetParameters(item.Group, item);
            // An item with no required skills gets one Empty row that carries a no-parameters
            // message.
            if (_parametersList.Count == 0)
            {
                _parametersList.Add(new InfoParameterItem(InfoParameterType.Empty, "Не найдено параметров."));
            }
        }
        _scrollView.Refresh(_parametersList);
    }

    private void OnEnable()
    {
        if (_scrollView == null)
        {
            Debug.Log("_scrollView is not set.");
            this.enabled = false;
        }
        if (_listItemPrefab == null)
        {
            Debug.Log("_listItemPrefab is not set.");
            this.enabled = false;
        }
    }

    private void StartInit()
    {
        _scrollView.Init(SetListItemData, true, _listItemPrefab, null, null);
    }

    private void Update()
    {
        if (NeedUpdate)
        {
            NeedUpdate = false;
            UpdateTab();
        }
    }

    /// <summary>
    /// The scroll list calls this with a row index into _parametersList. A prefab without
    /// ParametersItemUI logs an error and leaves that row as it is.
    /// </summary>
    private void SetListItemData(int index, GameObject listUIItem)
    {
        var parametersItemUI = listUIItem.GetComponent<ParametersItemUI>();
        if (parametersItemUI == null)
        {
            Debug.LogError("parametersItemUI not found");
            return;
        }

        // Skills are matched by name. A skill counts as learned when the player has it at the
        // required level or above. For example, a requirement of 3 passes at level 3 or 4, and
        // fails at level 2 or when the player lacks the skill.
        var neededSkill = MainDataModel.UserSkills.FirstOrDefault(s => s.SkillName == _parametersList[index].Value);
        var skillIsLearned = neededSkill != null && !(neededSkill.Level < _parametersList[index].Level);
        // The placeholder row shows its message after the skill label, with the learned icon.
        if (_parametersList[index].Type == InfoParameterType.Empty)
        {
            parametersItemUI.InitSkill(_parametersList[index].Value, true);
            return;
        }
        var skillValue = TextHelper.GetNeededSkillFormat(_parametersList[index].Value, _parametersList[index].Level);
        parametersItemUI.InitSkill(skillValue, skillIsLearned);
    }

    private void SetParameters(SqlAdapter.ItemGroupEnum group, SqlAdapter.Item item)
    {
        // The first kind of item data that is present wins, checked in this order. Ore data adds
        // no rows.
        if (item.ItemEquipment != null)
        {
            // Each skill slot is added only if it names a skill. Rows therefore keep the primary,
            // secondary, tertiary order, and empty slots are skipped.
            if (!string.IsNullOrEmpty(item.ItemEquipment.PrimarySkill))
            {
                _parametersList.Add(new InfoParameterItem(InfoParameterType.Skill, item.ItemEquipment.PrimarySkill, item.ItemEquipment.PrimarySkillLevel));
            }
            if (!string.IsNullOrEmpty(item.ItemEquipment.SecondarySkill))
            {
                _parametersList.Add(new InfoParameterItem(InfoParameterType.Skill, item.ItemEquipment.SecondarySkill, item.ItemEquipment.SecondarySkillLevel));
            }
            if (!string.IsNullOrEmpty(item.ItemEquipment.TertiarySkill))
            {
                _parametersList.Add(new InfoParameterItem(InfoParameterType.Skill, item.ItemEquipment.TertiarySkill, item.ItemEquipment.TertiarySkillLevel));
            }
        }
        else if (item.ItemOre != null)
        {

        }
        else if (item.ItemProductionScheme != null)
        {
            // Same three-slot rule as for equipment.
            if (!string.IsNullOrEmpty(item.ItemProductionScheme.PrimarySkill))
            {
                _parametersList.Add(new InfoParameterItem(InfoParameterType.Skill, item.ItemProductionScheme.PrimarySkill, item.ItemProductionScheme.PrimarySkillLevel));
            }
            if (!string.IsNullOrEmpty(item.ItemProductionScheme.SecondarySkill))
            {
                _parametersList.Add(new InfoParameterItem(InfoParameterType.Skill, item.ItemProductionScheme.SecondarySkill, item.ItemProductionScheme.SecondarySkillLevel));
            }
            if (!string.IsNullOrEmpty(item.ItemProductionScheme.TertiarySkill))
            {
                _parametersList.Add(new InfoParameterItem(InfoParameterType.Skill, item.ItemProductionScheme.TertiarySkill, item.ItemProductionScheme.TertiarySkillLevel));
            }
        }
        else if (item.ItemShipValue != null)
        {
            if (!string.IsNullOrEmpty(item.ItemShipValue.PrimarySkill))
            {
                _parametersList.Add(new InfoParameterItem(InfoParameterType.Skill, item.ItemShipValue.PrimarySkill, item.ItemShipValue.PrimarySkillLevel));
            }
            if (!string.IsNullOrEmpty(item.ItemShipValue.SecondarySkill))
            {
                _parametersList.Add(new InfoParameterItem(InfoParameterType.Skill, item.ItemShipValue.SecondarySkill, item.ItemShipValue.SecondarySkillLevel));
            }
            if (!string.IsNullOrEmpty(item.ItemShipValue.TertiarySkill))
            {
                _parametersList.Add(new InfoParameterItem(InfoParameterType.Skill, item.ItemShipValue.TertiarySkill, item.ItemShipValue.TertiarySkillLevel));
            }
        }
        else if (item.ItemSkill != null)
        {
            // Same three-slot rule as for equipment.
            if (!string.IsNullOrEmpty(item.ItemSkill.PrimarySkill))
            {
                _parametersList.Add(new InfoParameterItem(InfoParameterType.Skill, item.ItemSkill.PrimarySkill, item.ItemSkill.PrimarySkillLevel));
            }
            if (!string.IsNullOrEmpty(item.ItemSkill.SecondarySkill))
            {
                _parametersList.Add(new InfoParameterItem(InfoParameterType.Skill, item.ItemSkill.SecondarySkill, item.ItemSkill.SecondarySkillLevel));
            }
            if (!string.IsNullOrEmpty(item.ItemSkill.TertiarySkill))
            {
                _parametersList.Add(new InfoParameterItem(InfoParameterType.Skill, item.ItemSkill.TertiarySkill, item.ItemSkill.TertiarySkillLevel));
            }
        }
    }
}
