using UnityEngine.UI;
using SqlAdapter;
using UnityEngine;

/// <summary>
/// Описание компонента одного блока в быстром помощнике
/// </summary>
public class FastUIItem : MonoBehaviour
{
	/// <summary>
	/// Кнопка для блока
	/// </summary>
	[SerializeField] internal Button Button;
	/// <summary>
	/// Иконка для блока
	/// </summary>
	[SerializeField] internal Image Icon;
	/// <summary>
	/// Надпись на кнопке блока
	/// </summary>
	internal Text Title;
	[SerializeField] private bool _withTitle;

	[SerializeField] private GameObject _countBlock;
	[SerializeField] private GameObject _count2Block;
	private Text _countText;
	private Text _count2Text;

    private void OnEnable()
    {
	    if (!Button)
	    {
		    Debug.Log("Button is not set.");
		    enabled = false;
	    }
	    else
	    {
		    Title = Button.GetComponentInChildren<Text>();
            if (Title != null)
            {
			    // Without _withTitle the caption object is hidden, even when it was left active in
			    // the prefab.
			    Title.gameObject.SetActive(_withTitle);
		    }
	    }
	    if (!Icon)
	    {
		    Debug.Log("Icon is not set.");
		    enabled = false;
	    }
	    if (!_countBlock)
	    {
		    Debug.Log("_countBlock is not set.");
		    enabled = false;
	    }
	    else
	    {
		    // Looked up once: on a later enable (the fast panel shown again after a warp) the block
		    // is hidden, and a hidden block gives no Text.
		    if (_countText == null)
		    {
			    _countText = _countBlock.GetComponentInChildren<Text>();
		    }
		    // Both counter blocks start hidden, with the text set to "0".
		    _countBlock.SetActive(false);
            if (_countText != null)
            {
			    _countText.text = "0";
		    }
	    }
	    if (!_count2Block)
	    {
		    Debug.Log("_count2Block is not set.");
		    enabled = false;
	    }
	    else
	    {
		    if (_count2Text == null)
		    {
			    _count2Text = _count2Block.GetComponentInChildren<Text>();
		    }
		    _count2Block.SetActive(false);
            if (_count2Text != null)
            {
			    _count2Text.text = "0";
		    }
        }
    }

    internal void SetColorForIcon(bool isActiveItem)
    {
	    Icon.color = isActiveItem ? ColorHelper.FastIconSelectColor_icon : ColorHelper.FastIconUnselectColor_icon;
    }

    internal void SetNewCount(int newValue, int blockIndex = 1)
    {
	    switch (blockIndex)
	    {
		    case 2:
			    // Zero or a negative value hides the block and keeps the old text, so the last
			    // positive count shows again only after a new positive value.
			    if (newValue > 0)
			    {
				    _count2Text.text = newValue.ToString();
			    }
			    _count2Block.SetActive(newValue > 0);
			    break;
		    // Every index except 2 updates the first counter.
		    default:
			    if (newValue > 0)
			    {
				    _countText.text = newValue.ToString();
			    }
			    _countBlock.SetActive(newValue > 0);
			    break;
	    }
    }
}
