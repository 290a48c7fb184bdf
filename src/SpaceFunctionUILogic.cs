/*
 * Drives one function button on a space HUD panel and holds shared static logic for switching the
 * player's active modules on and off. An instance is configured either by Init, used for the fast
 * panel, or by SetNewValues, used for other panels. Init also attaches the click handler, while
 * SetNewValues also shows or hides the button. Both pick the icon from the equipped module's group
 * or from the function type. Each frame, Update shows a rotating frame while the module is active
 * and fills the shade by its cooldown. The static EquipmentForActive list, rebuilt by
 * UpdateStatic, is indexed by slot number in the static checks and in ModuleOnOff.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SqlAdapter;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Кнопка модуля.
/// </summary>
public class SpaceFunctionUILogic : MonoBehaviour {

    [SerializeField]
    private Button _mainButton; // кнопка действия.

    [SerializeField]
    private Image _functionImage; // иконка.

    [SerializeField]
    private Image _fadeImage; // тень.

    [SerializeField]
    private Image _frameImage; // рамка активного состояния.

    // Флаг, мможно ли кликать c иконки.
    internal bool Clickable = true;

    // Текущий экипированный предмет.
    private ShipEquipment _userShipEquipment;

    // Текущая функция.
    private FunctionTypeEnum _function;

    // Действие, если оно есть, используется для кнопок, имеющих действия отличные от FastPanel (контейнер, корабль и т.д.).
    private Action<int> _actionOnClick;

    // Нужно ли обновлять флаг.
    private bool _isNeedUpdate = true;

    // Хранит индекс для клика. Используется для FastPanel.
    private int _indexForClick = -1;

    // Новый номер кнопки. Если пусто, используется номер центральной панели.
    internal int CurrentButtonUINumber;

    /// <summary>
    /// Each missing image is logged and disables the component, so Update, which uses _frameImage
    /// and _fadeImage, does not run.
    /// </summary>
    void OnEnable()
    {
        if (!_functionImage)
        {
            Debug.Log("_functionImage is not set.");
            enabled = false;
        }

        if (!_fadeImage)
        {
            Debug.Log("_fadeImage is not set.");
            enabled = false;
        }

        if (!_frameImage)
        {
            Debug.Log("_frameImage is not set.");
            enabled = false;
        }
    }

    #region Logic

    /// <summary>
    /// Calls Update once directly, before Unity's first Update call for this component.
    /// </summary>
    private void Start()
    {
        Update();
    }

    private void Update()
    {
        if (_isNeedUpdate)
        {
            _isNeedUpdate = false;
        }
        // The frame shows only while an equipped module with an item is active. Its rotation below
        // runs whenever equipment is assigned, even while the frame is hidden, and is scaled by
        // Time.deltaTime.
        _frameImage.gameObject.SetActive(_userShipEquipment != null && _userShipEquipment.Item != null &&
                                         _userShipEquipment.IsActiveNow);
        if (_userShipEquipment != null)
        {
            // The shade fill follows the module's cooldown from LastUpdate to the finish time
            // StaticValues computes for it. With no equipment the shade is empty.
            _fadeImage.fillAmount = ShipBasic.GetCooldownProgress(_userShipEquipment.LastUpdate, StaticValues.GetModuleOnFinishTime(_userShipEquipment.LastUpdate), true);
            _frameImage.transform.Rotate(0.0f, 0.0f, MainController.TargetFrameRotationVelocity * Time.deltaTime);
        }
        else
        {
            _fadeImage.fillAmount = 0.0F;
        }
    }

    /// <summary>
    /// Holds the player's equipped active-type modules in equipment order. A slot number anywhere
    /// in this class is an index into this list. UpdateStatic replaces the whole list.
    /// </summary>
    internal static List<ShipEquipment> EquipmentForActive = new List<ShipEquipment>(); 

    /// <summary>
    /// Вызывается, если кнопка была нажата.
    /// </summary>
    private void FunctionClick()
    {
        // The custom action is used only when both an action and an index were given. Otherwise a
        // standard button starts its function once, then stays unclickable until Clickable is set
        // again, as Init and SetNewValues do.
        if (_actionOnClick != null && _indexForClick != -1) // что-то отличное от стандартных кнопок.
        {
            _actionOnClick(_indexForClick);
            _isNeedUpdate = true;
        }
        else if (Clickable) // стандартные кнопки. (Может случиться так, что модуль стал неактивен и заюзать его не получится)
        {
            SetFade(true);
            FastPanelUIViewLogic.StartFunctionByType(_function, CurrentButtonUINumber);
        }
    }

    /// <summary>
    /// Устанавливает флаги для тени и таймера
    /// </summary>
    /// <param name="isFade">Используется ли тень? true: да, false: нет.</param>
    private void SetFade(bool isFade)
    {
        // Only the click flag changes; the shade's look comes from Update's cooldown fill.
        Clickable = !isFade;
    }

    /// <summary>
    /// Устанавливает новые значения для кнопки. (используется для конструктора и боковых панелей)
    /// </summary>
    /// <param name="userShipEquipment">Экипированный модуль.</param>
    /// <param name="function">Действие.</param>
    /// <param name="actionForClick">Действие при клике. Если не используется, используется, только при указании определенного типа, например для дронов.</param>
    /// <param name="indexForClick">Индекс клика.</param>
    internal void SetNewValues(ShipEquipment userShipEquipment, FunctionTypeEnum function, Action<int> actionForClick, int indexForClick)
    {
        Debug.LogWarning(function + ":" + (actionForClick != null) + ":" + indexForClick);
        SetFade(false);
        _userShipEquipment = userShipEquipment;
        _function = function;
        _actionOnClick = actionForClick;
        _indexForClick = indexForClick;
        // The button is shown when the equipment slot holds an item or, with no equipment, when
        // the function is not Empty. Otherwise it is hidden.
        if (_userShipEquipment != null ? _userShipEquipment.Item != null : _function != FunctionTypeEnum.Empty)
        {
            // FunctionIsAvailable returns true only for ModuleStartWork and ModuleStopWork, so for
            // Target this check selects the Untarget icon.
            if (_userShipEquipment == null && _function == FunctionTypeEnum.Target)
            {
                var available = FunctionIsAvailable(FunctionTypeEnum.Target);
                SpriteHelper.LoadPicture(SpriteTypeEnum.FastIcon, available ? _function.ToString() : FunctionTypeEnum.Untarget.ToString(), _fadeImage);
                SpriteHelper.LoadPicture(SpriteTypeEnum.FastIcon, available ? _function.ToString() : FunctionTypeEnum.Untarget.ToString(), _functionImage);
            }
            else if (_userShipEquipment == null && _function == FunctionTypeEnum.OpenOverview)
            {
                // Overview buttons reuse the Sensor equipment icon.
                SpriteHelper.LoadPicture(SpriteTypeEnum.Equipment, ItemGroupEnum.Sensor, _fadeImage);
                SpriteHelper.LoadPicture(SpriteTypeEnum.Equipment, ItemGroupEnum.Sensor, _functionImage);
            }
            else
            {
                // Equipment uses its item group's equipment icon; a plain function uses its own
                // function icon. The shade and the main image get the same sprite.
                SpriteHelper.LoadPicture(_userShipEquipment != null ? SpriteTypeEnum.Equipment : SpriteTypeEnum.SpaceFunctionsIcon, _userShipEquipment != null ? _userShipEquipment.Item.Group.ToString() : _function.ToString(), _fadeImage);
                SpriteHelper.LoadPicture(_userShipEquipment != null ? SpriteTypeEnum.Equipment : SpriteTypeEnum.SpaceFunctionsIcon, _userShipEquipment != null ? _userShipEquipment.Item.Group.ToString() : _function.ToString(), _functionImage);
            }
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Иницализирует кнопку модуля для фаствой панели.
    /// </summary>
    /// <param name="data">Данные для инициализации кнопки.</param>
    internal void Init(FunctionDataForUI data)
    {
        // Unlike SetNewValues, this never hides the button when there is nothing to show. It is
        // the only place here that attaches FunctionClick to _mainButton.
        SetFade(false);
        _userShipEquipment = data.UserShipEquipment;
        _function = data.Function;
        _actionOnClick = data.ActionForClick;
        _indexForClick = data.IndexForClick;

        if (_userShipEquipment != null ? _userShipEquipment.Item != null : _function != FunctionTypeEnum.Empty)
        {
            if (_userShipEquipment == null && _function == FunctionTypeEnum.Target)
            {
                var available = FunctionIsAvailable(FunctionTypeEnum.Target);
                SpriteHelper.LoadPicture(SpriteTypeEnum.FastIcon, available ? _function.ToString() : FunctionTypeEnum.Untarget.ToString(), _fadeImage);
                SpriteHelper.LoadPicture(SpriteTypeEnum.FastIcon, available ? _function.ToString() : FunctionTypeEnum.Untarget.ToString(), _functionImage);
            }
            else if (_userShipEquipment == null && _function == FunctionTypeEnum.OpenOverview)
            {
                SpriteHelper.LoadPicture(SpriteTypeEnum.Equipment, ItemGroupEnum.Sensor, _fadeImage);
                SpriteHelper.LoadPicture(SpriteTypeEnum.Equipment, ItemGroupEnum.Sensor, _functionImage);
            }
            else if (_function == FunctionTypeEnum.OpenDroneControllerView)
            {
                SpriteHelper.LoadPicture(SpriteTypeEnum.Equipment, ItemGroupEnum.DronesController, _fadeImage);
                SpriteHelper.LoadPicture(SpriteTypeEnum.Equipment, ItemGroupEnum.DronesController, _functionImage);
            }
            else
            {
                SpriteHelper.LoadPicture(_userShipEquipment != null ? SpriteTypeEnum.Equipment : SpriteTypeEnum.SpaceFunctionsIcon,
                    _userShipEquipment != null ? _userShipEquipment.Item.Group.ToString() : _function.ToString(), _fadeImage);
                SpriteHelper.LoadPicture(_userShipEquipment != null ? SpriteTypeEnum.Equipment : SpriteTypeEnum.SpaceFunctionsIcon,
                    _userShipEquipment != null ? _userShipEquipment.Item.Group.ToString() : _function.ToString(), _functionImage);
            }
            _mainButton.onClick.AddListener(() =>
            {
                FunctionClick();
            });
        }
    }

    #endregion // Logic

    #region Static methods
    /// <summary>
    /// Проверяет, можно ли использовать данную функцию.
    /// </summary>
    /// <param name="functionType">Функция. Список можно просмотреть в енумераторе FunctionTypeEnum.</param>
    /// <param name="equipmentSlotNumber">Если данная функция относится к экипированному модулю, то ищет используемый модуль и определяет доступность его состояния.</param>
    /// <returns>Доступность функции для использования.</returns>
    internal static bool FunctionIsAvailable(FunctionTypeEnum functionType, int equipmentSlotNumber = 0)
    {
        var playerModel = MainDataModel.PlayerShip;
        var available = MainController.GameState == GameStateEnum.GameOnSpace && playerModel.ShipScriptState == ShipScriptStateEnum.Empty;
        var activeMode = MainPlayerController.CurrentSelectedSpaceObject is ShipLogic && ((ShipLogic) MainPlayerController.CurrentSelectedSpaceObject).ThisShip.ShipCurrentValues.CurrentArmor > 0;
        var isStation = MainPlayerController.CurrentSelectedSpaceObject is StationLogic;
        var isWreck = MainPlayerController.CurrentSelectedSpaceObject is WreckLogic;
        var isAsteroid = MainPlayerController.CurrentSelectedSpaceObject is AsteroidLogic;
        // The result comes from the selected object's type, checked in this order: any ship,
        // including the player's own, counts as PlayerShip, then wrecks, containers, asteroids and
        // stations. No selection or any other type gives false.
        if (MainPlayerController.CurrentSelectedSpaceObject is ShipLogic)
        {
            if (MainPlayerController.CurrentSelectedSpaceObject && MainPlayerController.CurrentSelectedSpaceObject is ShipLogic && !((ShipLogic) MainPlayerController.CurrentSelectedSpaceObject).ThisShip.IsCurrentPlayer)
            {
            }
            return ReadyForStartOrStop(SpaceObjectType.PlayerShip, functionType, equipmentSlotNumber);
        }
        if (MainPlayerController.CurrentSelectedSpaceObject is WreckLogic)
        {
            return ReadyForStartOrStop(SpaceObjectType.Wreck, functionType, equipmentSlotNumber);
        }
        if (MainPlayerController.CurrentSelectedSpaceObject is ContainerLogic)
        {
            return ReadyForStartOrStop(SpaceObjectType.Container, functionType, equipmentSlotNumber);
        }
        if (MainPlayerController.CurrentSelectedSpaceObject is AsteroidLogic)
        {
            return ReadyForStartOrStop(SpaceObjectType.Asteroid, functionType, equipmentSlotNumber);
        }
        if (MainPlayerController.CurrentSelectedSpaceObject is StationLogic)
        {
            return ReadyForStartOrStop(SpaceObjectType.Station, functionType, equipmentSlotNumber);
        }
        return false;
    }

    /// <summary>
    /// Готов ли модуль к активации или деактивации. 
    /// </summary>
    /// <param name="objectType">Текущий выбранный объект.</param>
    /// <param name="functionType">Функция для проверки использования.</param>
    /// <param name="equipmentSlotNumber">Номер модуля.</param>
    /// <returns>Состояние функции для модул (доступность функции для использования).</returns>
    private static bool ReadyForStartOrStop(SpaceObjectType objectType, FunctionTypeEnum functionType, int equipmentSlotNumber)
    {
        // A module may start when it is not already running and its group can work on this target
        // type. It may stop only while running. Any other function gives false.
        if (functionType == FunctionTypeEnum.ModuleStartWork)
        {
            if (ModuleIsActive(equipmentSlotNumber))
            {
                return false;
            }
            // Expects equipmentSlotNumber to be an index into EquipmentForActive.
            return StaticValues.CheckIsAvailableForStartWorkByTargetType(objectType, EquipmentForActive[equipmentSlotNumber].Item.Group);
        }
        if (functionType == FunctionTypeEnum.ModuleStopWork)
        {
            return ModuleIsActive(equipmentSlotNumber);
        }
        return false;
    }

    /// <summary>
    /// Перключает состояние модулей активного типа.
    /// </summary>
    /// <param name="equipmentSlotNumber">Номер модуля.</param>
    internal static void ModuleOnOff(int equipmentSlotNumber)
    {
        var equipment = EquipmentForActive[equipmentSlotNumber];
        // The start path needs energy at least equal to the module's need and a start-ready
        // module. If either check fails, the stop branch runs only when the module is already
        // active, so a module that is off and short of energy does nothing.
        if (MainDataModel.PlayerShip.ShipCurrentValues.CurrentEnergy >= equipment.Item.ItemEquipment.EnergyNeed && FunctionIsAvailable(FunctionTypeEnum.ModuleStartWork, equipmentSlotNumber))
        {
            // Untargeted modules turn on at once: the server command is sent, then the module
            // starts locally.
            if (StaticValues.GetTargetingTypeByEquipmentName(equipment.Item.Group) == ModuleTargetingTypeEnum.Empty)
            {
                MainController.AppServerClient.send(CommandEnum.ModuleOn, equipment);
                PlayerFunction.StartUseEquipmentWithoutTarget(equipmentSlotNumber);
            }
            else
            {
                ShipBasic ship = null;
                BaseInstanceSpaceObject objectSpace = null;
                Target currentTarget = null;
                // FunctionIsAvailable has already required a selected ship, wreck, container,
                // asteroid or station, so the selection is not null here.
                if (MainPlayerController.CurrentSelectedSpaceObject is ShipLogic)
                {
                    ship = ((ShipLogic) MainPlayerController.CurrentSelectedSpaceObject).ThisShip;
                }
                else
                {
                    objectSpace = MainPlayerController.CurrentSelectedSpaceObject.ThisObject;
                }
                // For a ship, a target must already be selected, or nothing is sent. For an
                // asteroid, wreck or container, the selected target is taken as it is. A station
                // leaves the target null, so nothing is sent.
                if (ship != null)
                {
                    currentTarget = MainDataModel.CurrentSelectedTarget;
                    if (currentTarget == null)
                    {
                        return;
                    }
                    else
                    {
                        equipment.Target = currentTarget;
                        currentTarget = MainDataModel.CurrentSelectedTarget;
                    }
                }
                else if(objectSpace != null)
                {
                    if(objectSpace is Asteroid)
                    {
                        currentTarget = MainDataModel.CurrentSelectedTarget;
                    }else if(objectSpace is Wreck)
                    {
                        currentTarget = MainDataModel.CurrentSelectedTarget;
                    }else if(objectSpace is Container)
                    {
                        currentTarget = MainDataModel.CurrentSelectedTarget;
                    }
                }
                
                // Only a target in the Ready state turns the module on. The matching entry in the
                // ship's equipment is marked active and given the target, then the
                // EquipmentForActive entry is sent to the server.
                if (currentTarget != null && currentTarget.TargetState == TargetState.Ready)
                {
                    // This filter repeats the one in UpdateStatic, so the same slot number picks
                    // the same module if the equipment has not changed since that call.
                    var activeEquipment = MainDataModel.PlayerShip.UserShipEquipment.Where(item => item.Item != null && StaticValues.IsModuleForActive(item.Item.Group)).ToList()[equipmentSlotNumber];
                    activeEquipment.IsActiveNow = true;
                    activeEquipment.Target = currentTarget;

                    equipment.Target = currentTarget;
                    MainController.AppServerClient.send(CommandEnum.ModuleOn, equipment);
                }
            }
        }
        else if (FunctionIsAvailable(FunctionTypeEnum.ModuleStopWork, equipmentSlotNumber))
        {
            // The stop path tells the server, stops the module locally and asks the function panel
            // to refresh.
            MainController.AppServerClient.send(CommandEnum.ModuleOff, equipment);
            PlayerFunction.StopModule(equipmentSlotNumber);
            ViewGlobalController.FunctionPanelView.NeedUpdate = true;
        }
    }

    /// <summary>
    /// Обновляет список модулей активного типа.
    /// </summary>
    internal static void UpdateStatic()
    {
        // Keeps equipment that has an item whose group is an active module type, in equipment
        // order. For example, slots [non-active X, active A, empty, active B] give [A, B], so A is
        // slot 0 and B is slot 1.
        EquipmentForActive = MainDataModel.PlayerShip.UserShipEquipment.Where(item => item.Item != null && StaticValues.IsModuleForActive(item.Item.Group)).ToList();
    }

    /// <summary>
    /// Возвращает состояние модуля(запущен или нет).
    /// </summary>
    /// <param name="equipmentSlotNumber">Номер модуля в экипированном наборе.</param>
    /// <returns>Модуль активирован? true: да, false: нет.</returns>
    private static bool ModuleIsActive(int equipmentSlotNumber)
    {
        // Out-of-range slot numbers count as inactive.
        if (EquipmentForActive.Count > equipmentSlotNumber)
        {
            return EquipmentForActive[equipmentSlotNumber].IsActiveNow;
        }
        return false;
    }

    /// <summary>
    /// Возвращает состояние модуля активного типа.
    /// </summary>
    /// <param name="onlyForFreeFly">Используется во время свободного полета? true: да, false: нет.</param>
    /// <param name="onlyForLiveShips">Используется ли для кораблей? Не захватывает контейнеры, астероиды и т.д.</param>
    /// <param name="equipmentSlotNumber">Номер модуля в экипированном наборе.</param>
    /// <returns>Модуль готов к активации или деактивации? true: да, false: нет.</returns>
    private static bool FunctionIsAvailableForModule(bool onlyForFreeFly, bool onlyForLiveShips, int equipmentSlotNumber)
    {
        // Damage and support modules need both caller flags, a selected target whose character and
        // ship names match the selected ship, and that target in the Ready state. Untargeted
        // modules are always ready. Other targeting types and out-of-range or empty slots give
        // false.
        if (EquipmentForActive.Count > equipmentSlotNumber && EquipmentForActive[equipmentSlotNumber].Item != null)
        {
            switch (StaticValues.GetTargetingTypeByEquipmentName(EquipmentForActive[equipmentSlotNumber].Item.Group))
            {
                case ModuleTargetingTypeEnum.DamageToTarget:
                    return onlyForFreeFly && onlyForLiveShips && MainDataModel.CurrentSelectedTarget != null && MainDataModel.CurrentSelectedTarget.CharacterName == ((ShipLogic)MainPlayerController.CurrentSelectedSpaceObject).ThisShip.CharacterName && MainDataModel.CurrentSelectedTarget.ShipName == ((ShipLogic)MainPlayerController.CurrentSelectedSpaceObject).ThisShip.ShipName && MainDataModel.CurrentSelectedTarget.TargetState == TargetState.Ready;
                case ModuleTargetingTypeEnum.SupportToTarget:
                    return  onlyForFreeFly && onlyForLiveShips && MainDataModel.CurrentSelectedTarget != null && MainDataModel.CurrentSelectedTarget.CharacterName == ((ShipLogic)MainPlayerController.CurrentSelectedSpaceObject).ThisShip.CharacterName && MainDataModel.CurrentSelectedTarget.ShipName == ((ShipLogic)MainPlayerController.CurrentSelectedSpaceObject).ThisShip.ShipName && MainDataModel.CurrentSelectedTarget.TargetState == TargetState.Ready;
                case ModuleTargetingTypeEnum.Empty:
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Запускает функцию из фаствой панели.
    /// </summary>
    /// <param name="numberOfFunction">Номер функции в клиентской кол-лекции(положение кнопки на панели)</param>
    private static void CallFunction(int numberOfFunction)
    {
        // Branches on the selection: stations first, then ships that are not the current player,
        // where button 1 maps to InviteToWing.
        if (MainPlayerController.CurrentSelectedSpaceObject && MainPlayerController.CurrentSelectedSpaceObject is StationLogic)
        {

        }
        else if (MainPlayerController.CurrentSelectedSpaceObject && MainPlayerController.CurrentSelectedSpaceObject is ShipLogic && !((ShipLogic)MainPlayerController.CurrentSelectedSpaceObject).ThisShip.IsCurrentPlayer) // other ship
        {
            switch (numberOfFunction)
            {
                case 1:
                    {
                        if (FunctionIsAvailable(FunctionTypeEnum.InviteToWing))
                        {

                        }
                        break;
                    }
            }
        }
    }
    #endregion
}
