/*
 * Shows information about a named static item. InitInfoPanel stores the name and passes it to the
 * description, parameters and required-skills tabs. It also sets up up to two optional action
 * buttons and fills the title and icon. DescriptionTabUI rebuilds its text from the item data
 * whenever NeedUpdate is set, either in InitTab or on its next Update. A button click passes the
 * stored name to that button's callback and then hides the panel.
 */
using System;
using SqlAdapter;
using UnityEngine;
using UnityEngine.UI;

internal class DescriptionTabUI : TabUI
{
	[SerializeField]
	private Text _descriptionText;

	public override FastUIType TabType { get { return FastUIType.InfoDescription; } }

	internal string ObjectName = string.Empty;
	
	public override void InitTab(TabTitleButton tabTitleButton)
	{
		base.InitTab(tabTitleButton);
		NeedUpdate = true;
		UpdateTab();
	}

	public override void UpdateTab()
	{
		if (NeedUpdate)
		{
			NeedUpdate = false;
			// An unknown name logs an error and shows a not-found message in place of a
			// description.
			var item = StaticValues.GetItemFromStaticData(ObjectName);
			if (item == null)
			{
				Debug.LogError("Предмет не найден.");
				_descriptionText.text = "Информация не найдена.";
			}
			else
			{
				_descriptionText.text = TextHelper.GetInfoTextByItem(item);
				// External is tested first, so an item that counts as both gets only the external
				// line.
				if (item.Group.IsExternalEquipment())
				{
					_descriptionText.text += "\n" + TextHelper.GetParameterTextForInfoPanel(InfoParameterType.IsExternalEquipment);
				}
				else if (item.Group.IsInternalEquipment())
				{
					_descriptionText.text += "\n" + TextHelper.GetParameterTextForInfoPanel(InfoParameterType.IsInternalEquipment);
				}
			}
		}
	}

	private void Update()
	{
		// Polling here lets InitInfoPanel request a refresh just by setting NeedUpdate.
		if (NeedUpdate)
		{
			UpdateTab();
		}
	}
}

internal class InfoPanelUI : BaseUIViewLogic, IAlertUI
{
	[SerializeField]
	private TabControllerUI _tabControllerUI;
	[SerializeField]
	private Text _titleGroupText;
	[SerializeField]
	private Text _titleNameText;
	[SerializeField]
	private Image _objectImage;
	[SerializeField]
	private Button _actionButton1;
	[SerializeField]
	private Button _actionButton2;

	private string _objectName;
	private InfoPanelType _infoPanelType;
	private System.Action<string> _actionForButton1;
	private System.Action<string> _actionForButton2;

	private void OnEnable()
	{
		if (_tabControllerUI == null)
		{
			Debug.Log("_tabControllerUI is not set.");
			this.enabled = false;
		}
	}

	public void InitInfoPanel(
		InfoPanelType infoPanelType,
		string objectName,
		bool needActionButton1 = false,
		System.Action<string> actionForButton1 = null,
		string actionButton1Title = "",
		SpriteTypeEnum spriteType1 = SpriteTypeEnum.OtherIcon,
		string imageName1 = "",
		bool needActionButton2 = false,
		System.Action<string> actionForButton2 = null,
		string actionButton2Title = "",
		SpriteTypeEnum spriteType2 = SpriteTypeEnum.OtherIcon,
		string imageName2 = ""
	)
	{
		_infoPanelType = infoPanelType;
		if (_infoPanelType == InfoPanelType.Skill)
		{
			// Skill names keep only the part before the first '#', so "Name#x" becomes "Name". A
			// name without '#' is kept whole.
			_objectName = objectName.Split(new[] { '#' })[0];
		}
		else
		{
			_objectName = objectName;
		}
		// Only the description tab is flagged for refresh here. Each cast throws if the view is of
		// another tab type.
		ViewGlobalController.InfoDescriptionTabView.NeedUpdate = true;
		((DescriptionTabUI)ViewGlobalController.InfoDescriptionTabView).ObjectName = _objectName;
		((ParametersTabUI)ViewGlobalController.InfoParametersTabView).ObjectName = _objectName;
		((NeedSkillsTabUI)ViewGlobalController.InfoNeedSkillsTabView).ObjectName = _objectName;

		_actionButton1.gameObject.SetActive(needActionButton1);
		// When a button is not needed it is hidden, and its earlier stored action is left as it
		// was.
		if (needActionButton1)
		{
			_actionForButton1 = actionForButton1;
			var actionButton1Text = _actionButton1.GetComponentInChildren<Text>();
			if (actionButton1Text != null)
			{
				actionButton1Text.text = actionButton1Title;
			}
			var actionButton1Image = _actionButton1.GetComponentInChildren<Image>();
			if (actionButton1Image != null)
			{
				SpriteHelper.LoadPicture(spriteType1, imageName1, actionButton1Image);
			}
		}

		_actionButton2.gameObject.SetActive(needActionButton2);
		if (needActionButton2)
		{
			_actionForButton2 = actionForButton2;
			var actionButton2Text = _actionButton2.GetComponentInChildren<Text>();
			if (actionButton2Text != null)
			{
				actionButton2Text.text = actionButton2Title;
			}
			var actionButton2Image = _actionButton2.GetComponentInChildren<Image>();
			if (actionButton2Image != null)
			{
				SpriteHelper.LoadPicture(spriteType2, imageName2, actionButton2Image);
			}
		}

		switch (_infoPanelType)
		{
			case InfoPanelType.Item:
			case InfoPanelType.Ship:
			case InfoPanelType.Skill:
				// The lookup uses the unsplit objectName, not _objectName. A miss logs and
				// returns, leaving the earlier title and image in place. Other panel types skip
				// this block entirely.
				var item = StaticValues.GetItemFromStaticData(objectName);
				if (item == null)
				{
					Debug.LogError("Предмет не найден " + objectName + ".");
					return;
				}

				_titleGroupText.text = TextHelper.GetNameOfItemGroupForMarket(item.Group) + ": Информация";
				// Skill panels are cut at the first '#' for display. So are names that contain
				// "#skills#" in any letter case and have skill data.
				if (_infoPanelType == InfoPanelType.Skill || (item.Name.ToLower().Contains("#skills#") && item.ItemSkill != null))
				{
					_titleNameText.text = item.Name.Split(new[] { '#' })[0];
				}
				else
				{
					_titleNameText.text = item.Name;
				}

				// A positive Quality appends a level suffix; Quality 2 adds level 2, while 0 adds
				// nothing.
				if (item.Quality > 0)
				{
					_titleNameText.text += ". Уровень " + item.Quality;
				}

				SpriteHelper.SetItemIconForItem(item.Group, item.Name, _objectImage);
				break;
		}
	}

	public void ActionForButton1Click()
	{
		// With no action set, the click does nothing and the panel stays open.
		if (_actionForButton1 != null)
		{
			_actionForButton1(_objectName);
			Close();
		}
	}

	public void ActionForButton2Click()
	{
		if (_actionForButton2 != null)
		{
			_actionForButton2(_objectName);
			Close();
		}
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}
}
