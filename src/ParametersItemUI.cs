/*
 * Draws one parameter or skill row. Init writes a labelled value and picks an icon by parameter
 * type. InitSkill writes a skill requirement with a learned or not-learned check icon.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

internal class ParametersItemUI : MonoBehaviour
{
	[SerializeField]
	private Text _parameterText;
	[SerializeField]
	private Image _parameterImage;

	/// <summary>
	/// These types are shown as text only; Init hides the icon for them.
	/// </summary>
	private List<InfoParameterType> _parametersWithoutIcon = new List<InfoParameterType>
	{
		InfoParameterType.Empty,
		InfoParameterType.IsExternalEquipment,
		InfoParameterType.IsInternalEquipment
	};

	internal void Init(InfoParameterType parameterType, string text)
	{
		// Empty rows show the given text as it is, with no label.
		if (parameterType == InfoParameterType.Empty)
		{
			_parameterText.text = text;
		}
		else
		{
			// Otherwise the type's label is shown alone, or as "label: text" when text is given.
			if (string.IsNullOrEmpty(text))
			{
				text = TextHelper.GetParameterTextForInfoPanel(parameterType);
			}
			else
			{
				text = TextHelper.GetParameterTextForInfoPanel(parameterType) + ": " + text;
			}
			_parameterText.text = text;
		}

		_parameterImage.gameObject.SetActive(!_parametersWithoutIcon.Contains(parameterType));
		// Reads back the state just set, so a sprite is loaded only when the icon is visible.
		if (_parameterImage.gameObject.activeSelf)
		{
			SetImageItemNameForParameter(parameterType);
		}
	}

	internal void InitSkill(string text, bool skillIsLearned)
	{
		// The skill label is always prefixed, even for placeholder text passed in as a skill.
		_parameterText.text = TextHelper.GetParameterTextForInfoPanel(InfoParameterType.Skill) + ": " + text;

		// Always shows the icon, whatever state Init left it in.
		_parameterImage.gameObject.SetActive(true);
		SpriteHelper.LoadPicture(SpriteTypeEnum.OtherIcon, skillIsLearned ? "CheckOk" : "CheckWrong", _parameterImage);
	}

	private void SetImageItemNameForParameter(InfoParameterType parameterType)
	{
		// Several types share a sprite. Any type not listed here gets the not-found icon.
		switch (parameterType)
		{
			case InfoParameterType.Skill:
				SpriteHelper.LoadPicture(SpriteTypeEnum.Equipment, "SkillBook", _parameterImage);
				break;
			case InfoParameterType.CPU:
			case InfoParameterType.NeededCPU:
				SpriteHelper.LoadPicture(SpriteTypeEnum.Equipment, "CPU", _parameterImage);
				break;
			case InfoParameterType.PowerGrid:
			case InfoParameterType.NeededPowerGrid:
				SpriteHelper.LoadPicture(SpriteTypeEnum.Equipment, "Capacitor", _parameterImage);
				break;
			case InfoParameterType.NeededEnergyForRun:
				SpriteHelper.LoadPicture(SpriteTypeEnum.Equipment, "Capacitor", _parameterImage);
				break;
			case InfoParameterType.Cooldown:
				SpriteHelper.LoadPicture(SpriteTypeEnum.Equipment, "ShieldGenerator", _parameterImage);
				break;
			case InfoParameterType.WorkingTime:
				SpriteHelper.LoadPicture(SpriteTypeEnum.Equipment, "ShieldGenerator", _parameterImage);
				break;
			case InfoParameterType.Signature:
				SpriteHelper.LoadPicture(SpriteTypeEnum.Equipment, "TargetScanner", _parameterImage);
				break;
			case InfoParameterType.Volume:
				SpriteHelper.LoadPicture(SpriteTypeEnum.Equipment, "CargoSlot", _parameterImage);
				break;
			case InfoParameterType.SlotLevel:
				SpriteHelper.LoadPicture(SpriteTypeEnum.Equipment, "CargoRigSlot", _parameterImage);
				break;
			default:
				SpriteHelper.LoadPicture(SpriteTypeEnum.Equipment, "EquipmentIconNotFound", _parameterImage);
				break;
		}
	}
}
