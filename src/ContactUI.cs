/*
 * Holds the references for one contact row and recolors it. OnEnable checks the required
 * serialized references and, only when all are present, runs the one-time Init that caches the
 * button's Image, its child Text and the equipment level Text. StartInit runs the same Init
 * directly, and the setters recolor the online indicator and the row background.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class ContactUI : MonoBehaviour
{
    [SerializeField] internal Image BackgroundImage;
    [SerializeField] internal Button SlotButton;
    internal Image SlotButtonImage;
    internal Text TitleText;
    [SerializeField] internal Image SlotLevelImage;
    [SerializeField] internal Image EquipmentLevelImage;
    [SerializeField] internal Image OnlineIndicator;
    internal Text SlotLevelText;
    internal Text EquipmentLevelText;
    [SerializeField] internal GameObject SlotLevel;
    /// <summary>
    /// Makes Init run once; after the first run, StartInit and later enables leave the cached
    /// references as they are.
    /// </summary>
    private bool _init = true;
    private static Color32 _selectedContactColor = new Color32(70, 126, 48, 255);
    private static Color32 _unselectedContactColor = new Color32(67, 67, 67, 255);

    private void OnEnable()
    {
        if (!BackgroundImage)
        {
            Debug.Log("BackgroundImage is not set.");
            enabled = false;
        }
        if (!SlotButton)
        {
            Debug.Log("SlotButton is not set.");
            enabled = false;
        }
        if (!EquipmentLevelImage)
        {
            Debug.Log("EquipmentLevelImage is not set.");
            enabled = false;
        }
        // Init runs only when every check above passed.
        if (enabled)
        {
            Init();
        }
    }

    /// <summary>
    /// Unlike OnEnable, Init does no null checks of its own, so a call through StartInit needs
    /// SlotButton and EquipmentLevelImage already assigned.
    /// </summary>
    private void Init()
    {
        if (_init)
        {
            _init = false;
            SlotButtonImage = SlotButton.GetComponent<Image>();
            TitleText = SlotButton.GetComponentInChildren<Text>();
            EquipmentLevelText = EquipmentLevelImage.GetComponentInChildren<Text>();
            if (EquipmentLevelText != null)
            {
                EquipmentLevelText.text = "1";
            }
        }
    }

    internal void StartInit()
    {
        Init();
    }

    internal void SetOnlineIndicator(bool setOnline)
    {
        OnlineIndicator.color = setOnline ? Color.green : Color.red;
    }

    /// <summary>
    /// The background and the slot level image always get the same color: _selectedContactColor for
    /// the selected contact, _unselectedContactColor otherwise.
    /// </summary>
    internal void SetContactBackgroundColor(bool isCurrentSelectedContact)
    {
        if (isCurrentSelectedContact)
        {
            BackgroundImage.color = _selectedContactColor;
            SlotLevelImage.color = _selectedContactColor;
        }
        else
        {
            BackgroundImage.color = _unselectedContactColor;
            SlotLevelImage.color = _unselectedContactColor;
        }
    }
}
