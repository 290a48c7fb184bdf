/*
 * Runs the in-space heads-up display: when enabled it checks its serialized references, and then
 * each frame it acts on flags that other code sets. A NeedUpdate pass finishes a pending dock or
 * scanner switch, resets the static selection, and sets which of the space, fast, self-destruct,
 * life-saving and station panels are visible. It decides this from the player ship's warp,
 * jump-rotate and game state. A NeedBarsUpdate pass refreshes the armor, shield, energy and fuel
 * bars against maxima derived from the ship's equipment. Every frame it also drops a selected
 * foreign ship whose armor has reached zero, and on a timer it rewrites the station button with
 * the distance to the current station.
 */
using System.Xml.Linq;
using SqlAdapter;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Script for main panel UI
/// </summary>
class InSpaceUIViewLogic : BaseUIViewLogic
{
    [SerializeField]
    private ProgressBar PlayerShipArmorProgressBar;
    [SerializeField]
    private ProgressBar PlayerShipShieldProgressBar;
    [SerializeField]
    private ProgressBar PlayerShipEnergyProgressBar;
    [SerializeField]
    private ProgressBar PlayerShipFuelProgressBar;

    [SerializeField]
    private GameObject InSpaceUI;
    [SerializeField]
    private GameObject _dockingUI;
    [SerializeField]
    private GameObject _selfDestructUI;
    [SerializeField]
    private GameObject _lifeSavingUI;
    [SerializeField]
    private GameObject _stationPanelUI;
    [SerializeField]
    internal TargetUI _currentTargetUI;

    [SerializeField]
    private FunctionOfShipPanelUI _functionPanelUI;

    /// <summary>
    /// Set true by SelectStationPanel and false when a destroyed ship is deselected in Update.
    /// </summary>
    internal static bool ObjectIsSelected;

    /// <summary>
    /// Starts true so the first Update that has a player ship fills the bars; Update clears it
    /// after one refresh.
    /// </summary>
    internal static bool NeedBarsUpdate = true;

    /// <summary>
    /// Holds the selected ship only when it is not the player's own; it is rebuilt on each
    /// NeedUpdate pass.
    /// </summary>
    internal static ShipLogic SelectedShip = null;

    internal static StationLogic SelectedStation = null;

    /// <summary>
    /// Static copy of the serialized target UI, assigned in Start.
    /// </summary>
    internal static TargetUI CurrentTargetUI = null;

    /// <summary>
    /// Stays -1 until the first distance is computed.
    /// </summary>
    private int _rangeToStation = -1;

    private UnityEngine.UI.Text _stationButtonText = null;

    /// <summary>
    /// A Time.time threshold; zero makes the next Update refresh the distance immediately.
    /// </summary>
    private float _nextTimeUIUpdateRangeToStation = 0;

    /// <summary>
    /// One-shot request, consumed on the next NeedUpdate pass.
    /// </summary>
    internal bool NeedOpenScanner = false;

    /// <summary>
    /// A missing reference logs its name and disables the component, so Update never runs without
    /// it; every check still runs, so all missing references are logged together.
    /// </summary>
    void OnEnable()
    {
        if (!PlayerShipArmorProgressBar)
        {
            Debug.Log("PlayerShipArmorProgressBar is not set.");
            enabled = false;
        }
        if (!PlayerShipShieldProgressBar)
        {
            Debug.Log("PlayerShipShieldProgressBar is not set.");
            enabled = false;
        }
        if (!PlayerShipEnergyProgressBar)
        {
            Debug.Log("PlayerShipEnergyProgressBar is not set.");
            enabled = false;
        }
        if (!PlayerShipFuelProgressBar)
        {
            Debug.Log("PlayerShipFuelProgressBar is not set.");
            enabled = false;
        }
        if (!_dockingUI)
        {
            Debug.Log("_dockingUI is not set.");
            enabled = false;
        }
        if (!InSpaceUI)
        {
            Debug.Log("InSpaceUI is not set.");
            enabled = false;
        }
        if (!_selfDestructUI)
        {
            Debug.Log("_selfDestructUI is not set.");
            enabled = false;
        }
        if (!_lifeSavingUI)
        {
            Debug.Log("_lifeSavingUI is not set.");
            enabled = false;
        }
        if (!_stationPanelUI)
        {
            Debug.Log("_stationPanelUI is not set.");
            enabled = false;
        }
        else
        {
            // The first Text found under the panel becomes the label that the distance text
            // overwrites.
            _stationButtonText = _stationPanelUI.GetComponentInChildren<Text>();
        }
        if (_currentTargetUI == null)
        {
            Debug.Log("_currentTargetUI is not set.");
            enabled = false;
        }
        if (_functionPanelUI == null)
        {
            Debug.Log("_functionPanelUI is not set.");
            enabled = false;
        }
    }

    /// <summary>
    /// Runs after OnEnable has validated _currentTargetUI, then exposes it through the static
    /// field.
    /// </summary>
    void Start()
    {
        _currentTargetUI.CurrentTargetNumber = 0;
        CurrentTargetUI = _currentTargetUI;
    }

    void Update()
    {
        if (NeedUpdate)
        {
            NeedUpdate = false;
            // Zeroing the timer makes the distance block below run in this same frame.
            _nextTimeUIUpdateRangeToStation = 0;
            //docked 
            if (MainController.GameState == GameStateEnum.GameFromSpaceToStation)
            {
                // Completes a pending space-to-station transition by switching to the on-station
                // state and the dock view.
                MainController.GameState = GameStateEnum.GameOnStation;
                ViewGlobalController.CloseCurrentAndOpenNewUI(ViewGlobalController.CurrentView, ViewGlobalController.StationOnlyDockView);
            }
            if (NeedOpenScanner)
            {
                NeedOpenScanner = false;
                ViewGlobalController.CloseCurrentAndOpenNewUI(ViewGlobalController.CurrentView, ViewGlobalController.ScannerView);
            }
            //reset
            SelectedShip = null;
            SelectedStation = null;
            // Only a ShipLogic that is not the player's ship becomes SelectedShip; stations and
            // the own ship leave it null.
            if (MainPlayerController.CurrentSelectedSpaceObject)
            {
                var selShip = MainPlayerController.CurrentSelectedSpaceObject as ShipLogic;
                if (selShip != null)
                {
                    if (!selShip.ThisShip.IsCurrentPlayer)
                    {
                        SelectedShip = selShip;
                    }
                }
            }
            // Panel visibility is recomputed only in space; while docked the panels keep their
            // last state.
            if (!MainDataModel.PlayerShip.InStation)
            {
                InSpaceUI.gameObject.SetActive(MainDataModel.PlayerShip.Move.WarpingState == WarpingState.WarpOff
                    && !MainDataModel.JumpRotate
                    && MainController.GameState != GameStateEnum.SelfDestruct);

                // Same conditions as the space UI, with life-saving in space hiding it as well.
                ViewGlobalController.FastPanelView.gameObject.SetActive(MainDataModel.PlayerShip.Move.WarpingState == WarpingState.WarpOff
                    && !MainDataModel.JumpRotate
                    && MainController.GameState != GameStateEnum.SelfDestruct
                    && MainController.GameState != GameStateEnum.LifeSavingOnSpace);

                _selfDestructUI.gameObject.SetActive(MainController.GameState == GameStateEnum.SelfDestruct);

                // Self-destruct fade shows the life-saving panel too, so that panel follows on
                // once self-destruct ends.
                _lifeSavingUI.gameObject.SetActive(MainController.GameState == GameStateEnum.LifeSavingOnSpace
                    || MainController.GameState == GameStateEnum.SelfDestructFade);

                // Reads InSpaceUI.activeSelf as just set above, so this line must stay after that
                // assignment.
                _stationPanelUI.gameObject.SetActive(InSpaceUI.activeSelf && MainDataModel.CurrentStation != null);
            }
            // The function panel is flagged on every NeedUpdate pass, docked or not.
            _functionPanelUI.NeedUpdate = true;
        }
        if (MainDataModel.PlayerShip != null && NeedBarsUpdate)
        {
            NeedBarsUpdate = false;

            var maxShield = StaticValues.GetMaxShield(MainDataModel.PlayerShip.UserShipEquipment);
            var maxEnergy = StaticValues.GetMaxEnergy(MainDataModel.PlayerShip.UserShipEquipment);
            var maxFuel = StaticValues.GetMaxFuel(MainDataModel.PlayerShip.UserShipEquipment);
            var maxArmor = StaticValues.GetMaxArmor(MainDataModel.PlayerShip.ShipType,
                                                        MainDataModel.PlayerShip.UserShipEquipment);

            // During life-saving or self-destruct fade, no bar value is written and all four bars
            // are hidden.
            bool enMainBars = (MainController.GameState != GameStateEnum.LifeSavingOnSpace
                && MainController.GameState != GameStateEnum.SelfDestructFade);

            if (enMainBars)
            {
                PlayerShipArmorProgressBar.SetNewValue(maxArmor, MainDataModel.PlayerShip.ShipCurrentValues.CurrentArmor, false, true);
                PlayerShipShieldProgressBar.SetNewValue(maxShield, MainDataModel.PlayerShip.ShipCurrentValues.CurrentShield, false, true);
                PlayerShipEnergyProgressBar.SetNewValue(maxEnergy, MainDataModel.PlayerShip.ShipCurrentValues.CurrentEnergy, false, true);
                PlayerShipFuelProgressBar.SetNewValue(maxFuel, MainDataModel.PlayerShip.ShipCurrentValues.CurrentFuel, false, true);
            }
            PlayerShipArmorProgressBar.gameObject.SetActive(enMainBars);
            // The shield bar is also hidden when the equipment gives no shield, i.e. maxShield is
            // 0.
            PlayerShipShieldProgressBar.gameObject.SetActive(maxShield > 0 && enMainBars);
            PlayerShipEnergyProgressBar.gameObject.SetActive(enMainBars);
            PlayerShipFuelProgressBar.gameObject.SetActive(enMainBars);
        }
        // Checked every frame. A selected foreign ship with armor at or below zero is deselected,
        // and NeedUpdate is raised so that the next frame clears SelectedShip and re-evaluates the
        // panels.
        if (MainPlayerController.CurrentSelectedSpaceObject)
        {
            ShipLogic shipLogic = MainPlayerController.CurrentSelectedSpaceObject as ShipLogic;
            if (shipLogic != null)
            {
                if (!shipLogic.ThisShip.IsCurrentPlayer
                    && SelectedShip && SelectedShip.ThisShip.ShipCurrentValues.CurrentArmor <= 0)
                {
                    ObjectIsSelected = false;
                    MainPlayerController.CurrentSelectedSpaceObject = null;
                    NeedUpdate = true;
                }
            }
        }
        // Throttles the distance refresh to once every TimeToNextUIUpdateRangeToStation seconds.
        if (Time.time >= _nextTimeUIUpdateRangeToStation)
        {
            _nextTimeUIUpdateRangeToStation = Time.time + MainController.TimeToNextUIUpdateRangeToStation;
            if (MainDataModel.PlayerShip != null)
            {
                // Repeats the visibility rule so the panel follows CurrentStation changes between
                // NeedUpdate passes.
                _stationPanelUI.gameObject.SetActive(InSpaceUI.activeSelf && MainDataModel.CurrentStation != null);
                if (_stationPanelUI.activeSelf && _stationButtonText != null)
                {
                    // The distance is scaled by 100 and truncated to an int, so a distance of
                    // 12.345 shows as "Select Station\n1234 m".
                    _rangeToStation = (int)(100 * MathHelper.GetDistanceBetweenTwoPoints(MainDataModel.PlayerShip.Move.CurrentParameter.CurrentPosition.x,
                                                MainDataModel.PlayerShip.Move.CurrentParameter.CurrentPosition.y,
                                                MainDataModel.CurrentStation.X,
                                                MainDataModel.CurrentStation.Y));
                    _stationButtonText.text = "Select Station\n" + _rangeToStation + " m";
                }
            }
        }
    }

    /// <summary>
    /// Does nothing without a current station. Otherwise it makes the station the selected object,
    /// flags the function panel and the target UI for refresh, and points the target pointers at
    /// it.
    /// </summary>
    public void SelectStationPanel()
    {
        if (MainDataModel.CurrentStation != null)
        {
            // The first BasicSpaceObject found under GlobalInstanceObjects is used as the station;
            // if none is found, nothing is selected.
            var station = MainObjectScript.GlobalInstanceObjects.GetComponentInChildren<BasicSpaceObject>();
            if (station != null)
            {
                MainPlayerController.CurrentSelectedSpaceObject = station;
                ObjectIsSelected = true;
                ViewGlobalController.FunctionPanelView.NeedUpdate = true;
                TargetUI.NeedUpdateTarget = true;
                TargetPointersController.UpdatePointers(station);
            }
        }
    }
}
