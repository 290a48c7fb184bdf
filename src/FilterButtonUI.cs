/*
 * A toggleable filter button. OnEnable switches the component off if any of its three UI
 * references is unassigned. StartInit wires the click handler, title and icon once, then
 * SetFilterActive recolours the icon and title to show the on or off state.
 */
using UnityEngine;
using UnityEngine.UI;

public class FilterButtonUI : MonoBehaviour
{
	[SerializeField]
	private Button _button;
	[SerializeField]
	private Image _icon;
	[SerializeField]
	private Text _title;
	[SerializeField]
	private Color32 _activeColor = Color.white;
	[SerializeField]
	private Color32 _notActiveColor = Color.black;

	private bool _isActive = true;

	private void OnEnable()
	{
		if (_button == null)
		{
			Debug.Log("_button is not set.");
			this.enabled = false;
		}
		if (_icon == null)
		{
			Debug.Log("_icon is not set.");
			this.enabled = false;
		}
		if (_title == null)
		{
			Debug.Log("_title is not set.");
			this.enabled = false;
		}
	}

	internal void StartInit(bool isActive, string titleText, SpriteTypeEnum spriteType, string imageName, UnityEngine.Events.UnityAction clickAction)
	{
		// UnityEvent listeners stack, so each further StartInit call adds another copy of the
		// click handler.
		_button.onClick.AddListener(clickAction);
		_title.text = titleText;
		SpriteHelper.LoadPicture(spriteType, imageName, _icon);
		SetFilterActive(isActive);
	}

	internal void SetFilterActive(bool isActive)
	{
		_isActive = isActive;
		_icon.color = isActive ? _activeColor : _notActiveColor;
		_title.color = isActive ? ColorHelper.FastIconSelectColor : ColorHelper.FastIconUnselectColor;
	}
}
