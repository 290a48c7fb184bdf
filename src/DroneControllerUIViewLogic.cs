/*
 * Lists the drones out from the player's current ship and lets the player target, untarget,
 * recall, inspect and launch them. On NeedUpdate, Update filters MainDataModel.Drones by ship id
 * into _userDrones and refreshes the list UI, which calls SetItemData with indexes into that list.
 * Row buttons send requests to the app server only after local checks: a suitable selected target,
 * a target to cancel, or enough free cargo space. Launching opens the shared item-selection view
 * with the drones found in cargo and gets the choice back through SendSelectedDrone, which checks
 * the Drones skill level against the number of drones already out.
 */
using SqlAdapter;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

internal class DroneControllerUIViewLogic : BaseUIViewLogic
{
    [SerializeField]
    private ListUI _scrollView;
    [SerializeField]
    private EquipmentSlotUI _listItemPrefab;
    [SerializeField]
    private EquipmentSlotUI _listSelectedItemPrefab;

    /// <summary>
    /// Snapshot taken on each NeedUpdate; every button handler uses its index into this list.
    /// </summary>
    private List<Drone> _userDrones = new List<Drone>();

    // Use this for initialization
    private void Start()
    {
        // Two prefabs are passed: one for ordinary rows and one for the selected row.
        _scrollView.Init(SetItemData, true, _listItemPrefab.gameObject, null, _listSelectedItemPrefab.gameObject);
    }

    // Update is called once per frame
    private void Update()
    {
        if (NeedUpdate)
        {
            NeedUpdate = false;
            // Only drones whose ShipId matches the player's current ship are shown.
            _userDrones = MainDataModel.Drones.Where(d => d.ShipId == MainDataModel.PlayerShip.ShipId).ToList();
            _scrollView.Refresh(_userDrones);
        }
    }

    private void SetItemData(int index, GameObject listUIItem)
    {
        var itemUI = listUIItem.GetComponent<EquipmentSlotUI>();
        if (itemUI == null)
        {
            Debug.LogError("itemUI not found");
            return;
        }

        var drone = _userDrones[index];
        // Clicking the row selects it through Click; the subtitle shows the cargo volume the drone
        // needs, and the icon name is the drone item's group.
        itemUI.InitItem(() => Click(index), drone.DroneItem.Name, "Места в трюме нужно: " + drone.DroneItem.Volume, SpriteTypeEnum.Equipment, drone.DroneItem.Group.ToString(), true);

        // Buttons are set only for rows whose prefab has them.
        if (itemUI.WithButtons)
        {
            itemUI.SetButton(0, () => ToHangar(index), SpriteTypeEnum.UI, "ToHangar", true);
            // Target is enabled only while the drone has no target, and Untarget only while it has
            // one.
            itemUI.SetButton(1, () => SetTarget(index), SpriteTypeEnum.FastIcon, "Target", drone.CurrentSelectedTarget == null);
            itemUI.SetButton(2, () => CancelTarget(index), SpriteTypeEnum.FastIcon, "Untarget", drone.CurrentSelectedTarget != null);
            itemUI.SetButton(3, () => GetDroneInfo(index), SpriteTypeEnum.UI, "InfoIcon", true);
        }
    }

    private void Click(int index)
    {
        _scrollView.SetSelectedOpenItem(_userDrones, index);
    }

    private void SetTarget(int index)
    {
        // A target must be selected and suit the drone's group; otherwise the alert lists the
        // suitable target types.
        if (MainDataModel.CurrentSelectedTarget != null)
        {
            if (DronesRules.CurrentTargetForDroneIsCorrect(MainDataModel.CurrentSelectedTarget.TargetType, _userDrones[index].DroneItem.Group))
            {
                var updatedDrone = _userDrones[index];
                // A new Target is built from the selected one with its state set to Ready.
                Target newTarget = new Target()
                {
                    CharacterName = MainDataModel.CurrentSelectedTarget.CharacterName,
                    ShipName = MainDataModel.CurrentSelectedTarget.ShipName,
                    TargetType = MainDataModel.CurrentSelectedTarget.TargetType,
                    TargetState = TargetState.Ready,
                    ViewType = MainDataModel.CurrentSelectedTarget.ViewType,
                    ObjectId = MainDataModel.CurrentSelectedTarget.ObjectId
                };
                updatedDrone.CurrentSelectedTarget = newTarget;
                MainController.AppServerClient.send(CommandEnum.SetTargetForDrone, updatedDrone);
                // NeedUpdate makes Update rebuild the list next frame so the button states are
                // redrawn.
                NeedUpdate = true;
                MainController.AlertList.Add(new AlertData() { Title = "Информация", Text = "Цель для дрона устанавливается: " + newTarget.ShipName + "." });
            }
            else
            {
                MainController.AlertList.Add(new AlertData()
                {
                    Title = "Информация",
                    Text = "Данная цель не подходит для данного типа дрона. Подходящие типы целей: " + TextHelper.GetTargetsTextForDroneType(_userDrones[index].DroneItem.Group) + "."
                });
            }
        }
        else
        {
            MainController.AlertList.Add(new AlertData()
            {
                Title = "Информация",
                Text = "Для установки цели для дрона необходимо сначала выбрать какой-то подходящий объект. Подходящие типы целей: " + TextHelper.GetTargetsTextForDroneType(_userDrones[index].DroneItem.Group) + "."
            });
        }       
    }

    private void CancelTarget(int index)
    {
        var updatedDrone = _userDrones[index];
        // Without a current target nothing is sent and an alert explains why.
        if (updatedDrone.CurrentSelectedTarget != null)
        {
            updatedDrone.CurrentSelectedTarget = null;
            MainController.AppServerClient.send(CommandEnum.SetTargetForDrone, updatedDrone);
            MainController.AlertList.Add(new AlertData() { Title = "Информация", Text = "Цель дрона отменена." });
            NeedUpdate = true;
        }
        else
        {
            MainController.AlertList.Add(new AlertData() { Title = "Информация", Text = "Для отмены цели дрона необходимо иметь цель. Подходящие типы целей: " + TextHelper.GetTargetsTextForDroneType(_userDrones[index].DroneItem.Group) + "." });
        }
    }

    private void ToHangar(int index)
    {
        // The two lists are parallel: entry i of each belongs to the same cargo item, and items
        // missing from static data are skipped in both so they stay aligned.
        List<int> curCount = new List<int>();
        List<double> curItemVolume = new List<double>();
        List<CommonItem> cargoList = MainDataModel.CurrentCargo;
        //получаем данные о текущих предметах в трюме
        foreach (var existItem in cargoList)
        {
            var item = StaticValues.GetItemFromStaticData(existItem.ItemName);
            if (item != null)
            {
                curItemVolume.Add(item.Volume);
                curCount.Add(existItem.Count);
            }
        }
        //проверяем можно ли обратно в трюм положить дрона.
        var emptyCargoSpace = StaticValues.GetEmptyCargoSpace(MainDataModel.PlayerShip.UserShipEquipment, curCount, curItemVolume);
        // With 10 free and a drone of volume 10 the recall is sent; with 9 free an alert shows and
        // the drone stays out.
        if (emptyCargoSpace >= _userDrones[index].DroneItem.Volume)
        {
            MainController.AppServerClient.send(CommandEnum.DroneToCargo, _userDrones[index]);
        }
        else
        {
            MainController.AlertList.Add(new AlertData() { Title = "Информация", Text = "Нет места в трюме. Дрон продолжает работу." });
        }
    }

    private void GetDroneInfo(int index)
    {
        ((InfoPanelUI)ViewGlobalController.InfoPanelView).InitInfoPanel(InfoPanelType.Item, _userDrones[index].DroneItem.Name);
        ViewGlobalController.InfoPanelView.SetActive(true);
    }

    /// <summary>
    /// получаем список доступных (фильтруем по пилотству дронов) для запуска дронов из трюма
    /// </summary>
    private void OpenFilteredCargoForDroneSelect()
    {
        try
        {
            // Only the item group is checked here; the skill limit is applied in SendSelectedDrone
            // after a drone is chosen.
            var filteredDroneByAccessSkillLevel = new List<CommonItem>();
            //предварительно фильтруем
            foreach (var item in MainDataModel.CurrentCargo)
            {
                var itemInfo = StaticValues.GetItemFromStaticData(item.ItemName);
                if (itemInfo != null && DronesRules.IsDrone(itemInfo.Group))
                {
                    filteredDroneByAccessSkillLevel.Add(item);
                }
            }
            //отображаем выбор слота.
            ViewGlobalController.SelectItemView.SetActive(true);
            ((SelectItemListUI)ViewGlobalController.SelectItemView).InitPanel(SendSelectedDrone, filteredDroneByAccessSkillLevel, "Выбор дрона из трюма для запуска", "Запуск дрона", SpriteTypeEnum.Equipment, "Дронов", false);
        }
        catch (Exception ex)
        {
            // Any exception is only logged with its message.
            Debug.LogError("Error " + ex.Message);
        }
    }

    private void SendSelectedDrone(CommonItem currentSelectedItem)
    {
        // A null selection is ignored without an alert.
        if (currentSelectedItem != null)
        {
            var skill = MainDataModel.UserSkills.FirstOrDefault(s => s.SkillName == "Drones");
            // The skill level caps the drones out from this ship: level 3 with two out allows a
            // launch, with three out it does not; without a Drones skill no launch is allowed.
            if (skill != null && skill.Level > MainDataModel.Drones.Count(d => d.ShipId == MainDataModel.PlayerShip.ShipId))
            {
                // The selection view closes only when the launch is sent; on refusal it stays open
                // and an alert shows.
                ViewGlobalController.SelectItemView.gameObject.SetActive(false);
                MainController.AppServerClient.send(CommandEnum.StartDroneFromCargo, currentSelectedItem);
                return;
            }
            MainController.AlertList.Add(new AlertData() { Title = "Информация", Text = "Невозможно запустить дрона т.к. уровень навыка управления дронов не позволяет запустить больше." });
        }
    }

    public void Close()
    {
        // The current view is closed and the background view opened.
        ViewGlobalController.CloseCurrentUI(ViewGlobalController.CurrentView.gameObject);
        ViewGlobalController.OpenBackgroundUI();
    }

    public void SelectDroneForLaunch()
    {
        OpenFilteredCargoForDroneSelect();
    }
}
