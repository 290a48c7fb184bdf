/*
 * Builds the ship's function bar. Whenever NeedUpdate is set, Update rebuilds a list of action
 * slots: first the fixed and context functions, then one slot per active-use module. It hands that
 * list to the scroll list, which calls SetListItemData to bind each visible row to its
 * FunctionDataForUI entry.
 */
using System.Collections.Generic;
using System.Linq;
using SqlAdapter;
using UnityEngine;

internal class FunctionOfShipPanelUI : BaseUIViewLogic
{
	[SerializeField]
	private ListUI _scrollView;
	[SerializeField]
	private SpaceFunctionUILogic _listItemPrefab;

	private List<FunctionDataForUI> _functionSlotUIList = new List<FunctionDataForUI>();


	/// <summary>
	/// This list is static, so the last rebuilt version is shared by every instance and by anything
	/// that reads it through the class.
	/// </summary>
	internal static List<FunctionTypeEnum> FunctionList = new List<FunctionTypeEnum>();
	private List<ShipEquipment> _userShipEquipment = new List<ShipEquipment>();

	private void Start()
	{
		_scrollView.Init(SetListItemData, true, _listItemPrefab.gameObject, null, null);
		NeedUpdate = true;
		// Called directly so the list is filled at once instead of on the next frame.
		Update();
	}

	private void Update()
	{
		if (NeedUpdate)
		{
			NeedUpdate = false;
			FunctionList = new List<FunctionTypeEnum>
			{
				FunctionTypeEnum.OpenOverview
			};
			// With nothing selected there are no object functions.
			if (MainPlayerController.CurrentSelectedSpaceObject)
			{
				foreach (var f in MainPlayerController.CurrentSelectedSpaceObject.GetAvailableFunctions())
				{
					FunctionList.Add(f);
				}
			}
			if (MainDataModel.PlayerShip.UserShipEquipment.FirstOrDefault(item => item.Item.Group == ItemGroupEnum.DronesController) != null)
			{
				FunctionList.Add(FunctionTypeEnum.OpenDroneControllerView);
			}

			SpaceFunctionUILogic.UpdateStatic();
			_userShipEquipment =
				MainDataModel.PlayerShip.UserShipEquipment
					.Where(item => item.Item.Group.IsModuleForActive())
					.ToList();
			_functionSlotUIList = new List<FunctionDataForUI>();
			foreach (var f in FunctionList)
			{
				// Function slots carry no equipment, no click action and index -1.
				_functionSlotUIList.Add(new FunctionDataForUI(null, f, null, -1));
			}
			var i = 0;
			foreach (var e in _userShipEquipment)
			{
				// i counts modules only. With 3 functions and 2 modules, the module slots sit at
				// list positions 3 and 4 but get IndexForClick 0 and 1.
				_functionSlotUIList.Add(new FunctionDataForUI(e, FunctionTypeEnum.Empty, SpaceFunctionUILogic.ModuleOnOff, i));
				i++;
			}
			_scrollView.Refresh(_functionSlotUIList);
		}
	}

	private int GetCount()
	{
		// Counts rows of four, rounded up: 5 entries give (5 - 1) / 4 + 1 = 2, and 4 entries give
		// 1.
		return (FunctionList.Count + _userShipEquipment.Count - 1) / 4 + 1;
	}

	private void SetListItemData(int index, GameObject listUIItem)
	{
		var itemUI = listUIItem.GetComponent<SpaceFunctionUILogic>();
		if (itemUI == null)
		{
			Debug.LogError("itemUI not found");
			return;
		}
		itemUI.Init(_functionSlotUIList[index]);
	}
}

internal class FunctionDataForUI
{
	internal ShipEquipment UserShipEquipment;
	internal FunctionTypeEnum Function;
	internal System.Action<int> ActionForClick;
	internal int IndexForClick;

	internal FunctionDataForUI(ShipEquipment userShipEquipment, FunctionTypeEnum function, System.Action<int> actionForClick, int indexForClick)
	{
		UserShipEquipment = userShipEquipment;
		Function = function;
		ActionForClick = actionForClick;
		IndexForClick = indexForClick;
	}
}
