/*
 * Shows one target slot of a space HUD: the selected target's icon, name and range, a fade overlay
 * that tracks targeting progress, a spinning selection frame and, for ships, shield and armor
 * bars. The static request fields are shared by every slot. A caller sets NeedUpdateTarget and
 * NeedUpdateTargetNumber, and only the slot whose CurrentTargetNumber matches looks up
 * MainDataModel.CurrentSelectedTarget again in the model lists during Update. Update recomputes
 * the range every frame, but it calls SetActive to apply visibility only when NeedIsUpdate is set.
 * TargetClick makes this slot the selected one and points
 * MainPlayerController.CurrentSelectedSpaceObject at the matching scene object.
 */
using System;
using System.Linq;
using SqlAdapter;
using UnityEngine;
using UnityEngine.UI;

public class TargetUI : MonoBehaviour
{
    /// <summary>
    /// Number of the slot whose frame is shown. Update compares it with CurrentTargetNumber, and
    /// TargetClick sets it; it is static, so all slots share it.
    /// </summary>
    internal static int CurrentSelectedTargetNumber = 0;

    [SerializeField]
    internal ProgressBar ShieldProgressBar;

    [SerializeField]
    internal ProgressBar ArmorProgressBar;

    [SerializeField]
    internal Image TargetImage;

    [SerializeField]
    internal Image FrameImage;

    [SerializeField]
    internal Text NameText;

    [SerializeField]
    internal Text RangeText;

    [SerializeField]
    internal Image FadeImage;

    [SerializeField]
    Image _backgroundImage;

    [SerializeField]
    Button _button;

    [SerializeField]
    Text _targetNumberText;

    /// <summary>
    /// Slot number that should handle the next lookup request. The slot that handles it resets it
    /// to 0.
    /// </summary>
    internal static int NeedUpdateTargetNumber;

    /// <summary>
    /// Static request flag, cleared by the slot whose number matches, so a single slot consumes
    /// each request.
    /// </summary>
    internal static bool NeedUpdateTarget;

    /// <summary>
    /// Range written to RangeText; -1 means no target.
    /// </summary>
    internal int Range = -1;

    /// <summary>
    /// This slot's own number, compared with the static slot numbers above.
    /// </summary>
    internal int CurrentTargetNumber;

    /// <summary>
    /// When set, the end of Update applies NeedSetActive through SetActive and clears the flag.
    /// </summary>
    internal bool NeedIsUpdate;

    internal bool NeedSetActive;

    ShipBasic _targetShip;

    /// <summary>
    /// Object used for the range of asteroid, wreck and container targets.
    /// </summary>
    DraggableLoot _lootObject;

    /// <summary>
    /// Each missing reference logs and disables the component, so Update does not run with any of
    /// these null. The checks do not return early, so every missing reference is logged in one
    /// pass.
    /// </summary>
    void OnEnable()
    {
        if (!ShieldProgressBar)
        {
            Debug.Log("ShieldProgressBar is not set.");
            enabled = false;
        }

        if (!ArmorProgressBar)
        {
            Debug.Log("ArmorProgressBar is not set.");
            enabled = false;
        }

        if (!TargetImage)
        {
            Debug.Log("TargetImage is not set.");
            enabled = false;
        }

        if (!FrameImage)
        {
            Debug.Log("FrameImage is not set.");
            enabled = false;
        }

        if (!NameText)
        {
            Debug.Log("NameText is not set.");
            enabled = false;
        }

        if (!RangeText)
        {
            Debug.Log("RangeText is not set.");
            enabled = false;
        }

        if (!FadeImage)
        {
            Debug.Log("FadeImage is not set.");
            enabled = false;
        }

        if (!_targetNumberText)
        {
            Debug.Log("_targetNumberText is not set.");
            enabled = false;
        }
    }

    void Update()
    {
        if (MainDataModel.PlayerShip != null)
        {
            // Slots whose number does not match leave the request in place for the matching slot.
            if (NeedUpdateTarget && NeedUpdateTargetNumber == CurrentTargetNumber)
            {
                NeedUpdateTarget = false;
                // Only a ship target keeps a ship, so its bars do not show for a target after it.
                _targetShip = null;
                if (MainDataModel.CurrentSelectedTarget != null)
                {
                    // If the live object for the target is gone, the selection is cleared and
                    // Range is reset, which hides the panel below. A Station target is always
                    // cleared here, so a station never stays shown in a slot.
                    switch (MainDataModel.CurrentSelectedTarget.TargetType)
                    {
                        case SpaceObjectType.PlayerShip:
                        case SpaceObjectType.MobShip:
                            // A ship is matched on both CharacterName and ShipName.
                            _targetShip = MainDataModel.Ships.FirstOrDefault(item => item.CharacterName == MainDataModel.CurrentSelectedTarget.CharacterName && item.ShipName == MainDataModel.CurrentSelectedTarget.ShipName);
                            if (_targetShip == null)
                            {
                                MainDataModel.CurrentSelectedTarget = null;
                                Range = -1;
                            }
                            break;

                        case SpaceObjectType.Asteroid:
                            _lootObject = MainDataModel.Asteroids.FirstOrDefault(a => a.Id == MainDataModel.CurrentSelectedTarget.ObjectId);
                            if (_lootObject == null)
                            {
                                MainDataModel.CurrentSelectedTarget = null;
                                Range = -1;
                            }
                            break;

                        case SpaceObjectType.Wreck:
                            _lootObject = MainDataModel.Wrecks.FirstOrDefault(a => a.Id == MainDataModel.CurrentSelectedTarget.ObjectId);
                            if (_lootObject == null)
                            {
                                MainDataModel.CurrentSelectedTarget = null;
                                Range = -1;
                            }
                            break;

                        case SpaceObjectType.Container:
                            _lootObject = MainDataModel.Containers.FirstOrDefault(a => a.Id == MainDataModel.CurrentSelectedTarget.ObjectId);
                            if (_lootObject == null)
                            {
                                MainDataModel.CurrentSelectedTarget = null;
                                Range = -1;
                            }
                            break;

                        case SpaceObjectType.Station:
                            MainDataModel.CurrentSelectedTarget = null;
                            Range = -1;
                            break;
                    }
                }

                NeedUpdateTargetNumber = 0;
                NeedIsUpdate = true;
                // When a branch above cleared the target, this is false, so SetActive hides the
                // slot in this same frame.
                NeedSetActive = MainDataModel.CurrentSelectedTarget != null;
            }

            // Range is recomputed every frame. Target types that the switch does not list keep the
            // last value.
            if (MainDataModel.CurrentSelectedTarget != null)
            {
                switch (MainDataModel.CurrentSelectedTarget.TargetType)
                {
                    case SpaceObjectType.PlayerShip:
                    case SpaceObjectType.MobShip:
                        // The planar distance is multiplied by 100 and truncated to an int. For
                        // example, a distance of 1.234 gives 123 and shows as "123 m".
                        Range = (int)(100d * MathHelper.GetDistanceBetweenTwoPoints(MainDataModel.PlayerShip.Move.CurrentParameter.CurrentPosition.x, MainDataModel.PlayerShip.Move.CurrentParameter.CurrentPosition.y, _targetShip.Move.CurrentParameter.CurrentPosition.x, _targetShip.Move.CurrentParameter.CurrentPosition.y));
                        break;

                    case SpaceObjectType.Wreck:
                    case SpaceObjectType.Asteroid:
                    case SpaceObjectType.Container:
                        Range = (int)(100d * MathHelper.GetDistanceBetweenTwoPoints(MainDataModel.PlayerShip.Move.CurrentParameter.CurrentPosition.x, MainDataModel.PlayerShip.Move.CurrentParameter.CurrentPosition.y, _lootObject.X, _lootObject.Y));
                        break;
                }

                RangeText.text = Range + " m";
            }
        }
        else
        {
            // With no player ship, the selection is cleared and the slot is asked to hide on every
            // frame until a ship exists.
            NeedIsUpdate = true;
            MainDataModel.CurrentSelectedTarget = null;
            Range = -1;
            NeedSetActive = false;
        }

        // This runs after both branches above, so a change made earlier in this frame is shown
        // right away.
        if (NeedIsUpdate)
        {
            NeedIsUpdate = false;
            SetActive(NeedSetActive);
        }

        // The spin is scaled by Time.deltaTime, so its speed does not depend on frame rate. The
        // frame shows only on the slot that is currently selected.
        FrameImage.transform.Rotate(0, 0, MainController.TargetFrameRotationVelocity * Time.deltaTime);
        FrameImage.gameObject.SetActive(MainDataModel.CurrentSelectedTarget != null && CurrentSelectedTargetNumber == CurrentTargetNumber);

        if (MainDataModel.CurrentSelectedTarget != null)
        {
            // A fill of 1 covers the icon fully while targeting has not started, and 0 uncovers it
            // once ready. Any other state shows cooldown progress between the start and finish
            // times.
            if (MainDataModel.CurrentSelectedTarget.TargetState == TargetState.None)
            {
                FadeImage.fillAmount = 1;
            }
            else if (MainDataModel.CurrentSelectedTarget.TargetState == TargetState.Ready)
            {
                FadeImage.fillAmount = 0;
            }
            else
            {
                FadeImage.fillAmount = ShipBasic.GetCooldownProgress(MainDataModel.CurrentSelectedTarget.TargetingStartTime, MainDataModel.CurrentSelectedTarget.TargetingFinishTime, true);
                // When the progress reaches 0, the state becomes Ready and the function panel is
                // asked to refresh. Because the state then changes, this happens once per
                // targeting.
                if (FadeImage.fillAmount == 0)
                {
                    MainDataModel.CurrentSelectedTarget.TargetState = TargetState.Ready;
                    ViewGlobalController.FunctionPanelView.NeedUpdate = true;
                }
            }

            // The bars show only for ship targets and only once targeting is Ready. The shield bar
            // also stays hidden when ShieldMax is 0.
            if (_targetShip != null)
            {
                ShieldProgressBar.gameObject.SetActive(_targetShip.ShieldMax > 0 && MainDataModel.CurrentSelectedTarget.TargetState == TargetState.Ready);
                ShieldProgressBar.SetNewValue(_targetShip.ShieldMax, _targetShip.ShipCurrentValues.CurrentShield, false, true, string.Empty);
                ArmorProgressBar.gameObject.SetActive(MainDataModel.CurrentSelectedTarget.TargetState == TargetState.Ready);
                ArmorProgressBar.SetNewValue(_targetShip.ArmorMax, _targetShip.ShipCurrentValues.CurrentArmor, false, true, string.Empty);
            }
        }
    }

    /// <summary>
    /// Refreshes the icon and name when a target exists and shows "? m" until Update writes the
    /// range. The bars are always hidden here, and Update shows them again once targeting is Ready.
    /// The fade fill is reset to 1, so a new target starts fully covered.
    /// </summary>
    void SetActive(bool active)
    {
        if (MainDataModel.CurrentSelectedTarget != null)
        {
            SetTargetIcon();
            NameText.text = GetTargetText();
            RangeText.text = "? m";
        }
        FadeImage.gameObject.SetActive(active);
        FadeImage.fillAmount = 1;
        ShieldProgressBar.gameObject.SetActive(false);
        ArmorProgressBar.gameObject.SetActive(false);
        _button.gameObject.SetActive(active);
        _backgroundImage.gameObject.SetActive(active);
        TargetImage.gameObject.SetActive(active);
        NameText.gameObject.SetActive(active);
        RangeText.gameObject.SetActive(active);
        _targetNumberText.gameObject.SetActive(active);
        TargetImage.fillAmount = 1;
    }

    /// <summary>
    /// The function panel refresh is always requested, but the rest runs only when a slot other
    /// than the selected one is clicked. The scene object is found by type: ships by name pair,
    /// wrecks by ObjectId, stations by StationName through StationLogic. Other types only log. If
    /// nothing is found, CurrentSelectedSpaceObject keeps its old value.
    /// </summary>
    public void TargetClick()
    {
        ViewGlobalController.FunctionPanelView.NeedUpdate = true;
        if (CurrentSelectedTargetNumber != CurrentTargetNumber)
        {
            CurrentSelectedTargetNumber = CurrentTargetNumber;
            BasicSpaceObject s = null;

            if (MainDataModel.CurrentSelectedTarget != null)
            {
                if (MainDataModel.CurrentSelectedTarget.TargetType == SpaceObjectType.PlayerShip || MainDataModel.CurrentSelectedTarget.TargetType == SpaceObjectType.MobShip)
                {
                    s = MainObjectScript.ShipObjectList.FirstOrDefault(item => item.ThisShip.CharacterName == MainDataModel.CurrentSelectedTarget.CharacterName && item.ThisShip.ShipName == MainDataModel.CurrentSelectedTarget.ShipName);
                    // Unity's object truth test, so a destroyed scene object counts as not found.
                    if (s)
                    {
                        MainPlayerController.CurrentSelectedSpaceObject = s;
                        ViewGlobalController.FunctionPanelView.NeedUpdate = true;
                    }
                }
                else if (MainDataModel.CurrentSelectedTarget.TargetType == SpaceObjectType.Wreck)
                {
                    s = MainObjectScript.WreckObjectList.FirstOrDefault(item => item.ThisObject.Id == MainDataModel.CurrentSelectedTarget.ObjectId);
                    if (s)
                    {
                        MainPlayerController.CurrentSelectedSpaceObject = s;
                        ViewGlobalController.FunctionPanelView.NeedUpdate = true;
                    }
                    Debug.Log("SELECTED:targetType: " + MainDataModel.CurrentSelectedTarget.TargetType);
                }
                else if (MainDataModel.CurrentSelectedTarget.TargetType == SpaceObjectType.Station)
                {
                    // Scans every instance object and keeps the first whose StationLogic station
                    // has the target's station name.
                    GameObject targetObject = MainObjectScript.InstanceObjectList.FirstOrDefault(item => item.GetComponent<StationLogic>() != null && item.GetComponent<StationLogic>().ThisStation.StationName == MainDataModel.CurrentSelectedTarget.StationName);
                    if (targetObject)
                    {
                        s = targetObject.GetComponent<StationLogic>();
                        if (s)
                        {
                            MainPlayerController.CurrentSelectedSpaceObject = s;
                            ViewGlobalController.FunctionPanelView.NeedUpdate = true;
                        }
                    }
                    Debug.Log("SELECTED:targetType: " + MainDataModel.CurrentSelectedTarget.TargetType);
                }
                else
                {
                    Debug.Log("targetType: " + MainDataModel.CurrentSelectedTarget.TargetType);
                }
            }
        }
    }

    internal static GameObject SelectTarget2(int targetNumber)
    {
        Debug.Log("TEST!!!");
        GameObject gameObject = null;

        Debug.Log(targetNumber + "(target number) - выбор цели не работает");

        return gameObject;
    }

    internal static GameObject SelectTarget(int targetNumber)
    {
        return new GameObject();
    }

    /// <summary>
    /// Returns false if either target is null or their types differ. Player ships match on
    /// CharacterName alone, mob ships on both names, stations on StationName and wrecks on
    /// ObjectId. Any other type returns false even for equal values. For example, two MobShip
    /// targets with the same CharacterName but different ShipName give false.
    /// </summary>
    public static bool IsThisTarget(Target currentTarget, Target newTarget)
    {
        if (currentTarget == null || newTarget == null || currentTarget.TargetType != newTarget.TargetType)
        {
            return false;
        }

        switch (newTarget.TargetType)
        {
            case SpaceObjectType.PlayerShip:
                return newTarget.CharacterName == currentTarget.CharacterName;

            case SpaceObjectType.MobShip:
                return newTarget.CharacterName == currentTarget.CharacterName && newTarget.ShipName == currentTarget.ShipName;

            case SpaceObjectType.Station:
                return newTarget.StationName == currentTarget.StationName;

            case SpaceObjectType.Wreck:
                return newTarget.ObjectId == currentTarget.ObjectId;

            default:
                return false;
        }
    }

    /// <summary>
    /// Needs CurrentSelectedTarget to be non-null; SetActive calls it only under that check. Types
    /// other than ships and asteroids show "?".
    /// </summary>
    string GetTargetText()
    {
        switch (MainDataModel.CurrentSelectedTarget.TargetType)
        {
            case SpaceObjectType.PlayerShip:
            case SpaceObjectType.MobShip:
                return MainDataModel.CurrentSelectedTarget.ShipName;

            case SpaceObjectType.Asteroid:
                return "Asteroid";

            default:
                return "?";
        }
    }

    /// <summary>
    /// The same sprite goes on both images, so the fade overlay has the icon's shape.
    /// </summary>
    void SetTargetIcon()
    {
        SetImageByTypeTarget(MainDataModel.CurrentSelectedTarget.TargetType, TargetImage, MainDataModel.CurrentSelectedTarget.ViewType);
        SetImageByTypeTarget(MainDataModel.CurrentSelectedTarget.TargetType, FadeImage, MainDataModel.CurrentSelectedTarget.ViewType);
    }

    /// <summary>
    /// The sprite name is built from the type and viewType. An asteroid with viewType -3 gives
    /// "AsteroidPart-3", and with 5 gives "Asteroid5". Ships use "Ship" plus viewType, drones pass
    /// viewType as is, and unlisted types fall back to "EquipmentIconNotFound" plus viewType.
    /// </summary>
    internal static void SetImageByTypeTarget(SpaceObjectType objectType, Image image, int viewType)
    {
        switch (objectType)
        {
            case SpaceObjectType.PlayerShip:
            case SpaceObjectType.MobShip:
                SpriteHelper.LoadPicture(SpriteTypeEnum.Ship, "Ship" + viewType, image);
                break;
            case SpaceObjectType.Asteroid:
                SpriteHelper.LoadPicture(SpriteTypeEnum.Asteroid, "Asteroid" + (viewType < 0 ? "Part" : string.Empty) + viewType, image);
                break;
            case SpaceObjectType.Station:
                SpriteHelper.LoadPicture(SpriteTypeEnum.FastIcon, "Dock", image);
                break;
            case SpaceObjectType.Wreck:
            case SpaceObjectType.Container:
                SpriteHelper.LoadPicture(SpriteTypeEnum.FastIcon, "Loot", image);
                break;
            case SpaceObjectType.Drone:
                SpriteHelper.LoadPicture(SpriteTypeEnum.Drone, viewType, image);
                break;
            default:
                SpriteHelper.LoadPicture(SpriteTypeEnum.Equipment, "EquipmentIconNotFound" + viewType, image);
                break;
        }
    }
}
