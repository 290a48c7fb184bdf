/*
 * Runs the five-button quick panel, whose contents depend on whether the player is in space or
 * docked at a station. Each Update points the shared static CurrentFastUIList at the space or
 * station preset. When NeedUpdate is set, it repaints the slots' icons, highlight colours and
 * badge counts. It also tracks the login connection to show an offline marker and start
 * reconnects, and refreshes a server-time clock once per second. Static helpers open panels by
 * FastUI entry or by enum name, clear the active highlight, and run function-panel actions that
 * update MainDataModel and send commands to the app server. Most of these helpers set
 * FastPanelView.NeedUpdate afterwards so the next Update repaints.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using SqlAdapter;

internal class FastPanelUIViewLogic : BaseUIViewLogic
{
    /// <summary>
    /// Number of slots: OnEnable requires at least this many serialized items, Start wires this
    /// many buttons, and GetFastUI rejects indices outside 0 to 4.
    /// </summary>
    internal const int FastUICount = 5;

    /// <summary>
    /// Starts as Empty (value 0), so the first Update in space or on a station sees a mismatch and
    /// loads the matching preset.
    /// </summary>
    private enum TypeFastPanel : int
    {
        Empty = 0,
        Station,
        Space
    }

    /// <summary>
    /// The only assignment in this class is the reset in SetNotActiveStatusForFastUI.
    /// </summary>
    internal static bool CancelButtonIsReady = false;

    /// <summary>
    /// Station preset in slot order, so element 0 backs button 1. The open helpers change these
    /// entries' IsActive flags in place, so a highlight stays on the object when the panel switches
    /// presets and back.
    /// </summary>
    internal static List<FastUI> StationFastUI = new List<FastUI>
    {   
        new FastUI
        {
            TypeUI = FastUIType.CharacterTabController
        },
        new FastUI
        {
            TypeUI = FastUIType.Market
        },

        new FastUI
        {
            TypeUI = FastUIType.ShipAndDock
        },
        new FastUI
        {
            TypeUI = FastUIType.Terminal
        },
        new FastUI
        {
            TypeUI = FastUIType.Chat
        }
    };

    /// <summary>
    /// Space preset; it matches the station preset except that slot two opens Maps instead of
    /// Market.
    /// </summary>
    internal static List<FastUI> SpaceFastUI = new List<FastUI>
    {   
        new FastUI
        {
            TypeUI = FastUIType.CharacterTabController
        },
        new FastUI
        {
           TypeUI = FastUIType.Maps
        },

        new FastUI
        {
            TypeUI = FastUIType.ShipAndDock
        },
        new FastUI
        {
            TypeUI = FastUIType.Terminal
        },
        new FastUI
        {
            TypeUI = FastUIType.Chat
        }
    };

    internal static List<FastUI> AllFastUI = new List<FastUI>
    {
        new FastUI
		{
		    TypeUI = FastUIType.FAQ
		},
        new FastUI
        {
            TypeUI = FastUIType.Maps
        }, 

        

        new FastUI
        {
            TypeUI = FastUIType.Equipment
        },
        new FastUI
        {
            TypeUI = FastUIType.Chat
        }, 
        
        new FastUI
        {
            TypeUI = FastUIType.Cargo
        }, 
        new FastUI
        {
            TypeUI = FastUIType.Skills
        }, 
        
        new FastUI
        {
            TypeUI = FastUIType.Character
        },
        new FastUI
        {
            TypeUI = FastUIType.Contacts
        }, 
        new FastUI
        {
            TypeUI = FastUIType.Settings
        }, 
        new FastUI
        {
            TypeUI = FastUIType.FAQ
        }
    };

    /// <summary>
    /// Holds the preset list object itself, not a copy, once Update has picked one; it stays empty
    /// until then.
    /// </summary>
    internal static List<FastUI> CurrentFastUIList = new List<FastUI>();

    /// <summary>
    /// Slot views; element i displays CurrentFastUIList[i].
    /// </summary>
    [SerializeField]
    private List<FastUIItem> _fastUIList;

    [SerializeField]
    private Image _onlineStatusImage;

    [SerializeField]
    private Text _timerText;

    /// <summary>
    /// Starts true, so a client that is already offline triggers the status-change branch on the
    /// first Update.
    /// </summary>
    private bool _lastOnlineStatus = true;

    private TypeFastPanel _currentFastPanelType;

    private DateTime _currentTime;

    /// <summary>
    /// Starts at 0, so the clock is filled on the first Update and then every pauseTime seconds.
    /// </summary>
    private float nextTime;
    private float pauseTime = 1f;

    /// <summary>
    /// Setting enabled to false stops Unity from calling Update, so a missing reference is logged
    /// instead of throwing every frame. Both checks run, so both messages can appear.
    /// </summary>
    private void OnEnable()
    {
        if (_fastUIList == null || _fastUIList.Count < FastUICount)
        {
            UnityEngine.Debug.Log("_fastUIList is not set.");
            enabled = false;
        }

        if (!_onlineStatusImage)
        {
            UnityEngine.Debug.Log("_onlineStatusImage is not set.");
            enabled = false;
        }

    }

    /// <summary>
    /// Wires each button to OpenUI and then calls Update directly, so the slots and clock are drawn
    /// during Start itself.
    /// </summary>
    private void Start()
    {
        NeedUpdate = true;

        for (int i = 0; i < FastUICount; i++)
        {
            // A fresh local per iteration gives each delegate its own value (1 to 5). Capturing i
            // would give every button the loop's final value. It is 1-based because OpenUI
            // subtracts one.
            int index = i + 1;
            _fastUIList[i].Button.onClick.AddListener(delegate { OpenUI(index); });
        }

        this.Update();
    }

    private void Update()
    {
        // The preset changes only when the state is space or station and differs from the one
        // shown; any other game state keeps the last preset.
        if (
                (MainController.GameState == GameStateEnum.GameOnSpace && _currentFastPanelType != TypeFastPanel.Space) ||
                (MainController.GameState == GameStateEnum.GameOnStation && _currentFastPanelType != TypeFastPanel.Station)
            )
        {
            if (MainController.GameState == GameStateEnum.GameOnSpace)
            {
                CurrentFastUIList = SpaceFastUI;
                _currentFastPanelType = TypeFastPanel.Space;
                NeedUpdate = true;
            }
            else
            {
                CurrentFastUIList = StationFastUI;
                _currentFastPanelType = TypeFastPanel.Station;
                NeedUpdate = true;
            }
        }

        if (NeedUpdate)
        {
            // Cleared before painting. Entry i is painted into slot i: icon from its type, colour
            // from IsActive, badge counts from SetCountParametersForFastUI. The slot object is
            // then shown.
            NeedUpdate = false;
            int i = 0;
            foreach (var ui in CurrentFastUIList)
            {
                FastUIType type = ui.TypeUI;
                var fastUI = GetFastUI(i);

                SetIconByFastUIType(type, fastUI.Icon);
                fastUI.SetColorForIcon(ui.IsActive);
                SetCountParametersForFastUI(type, fastUI);

                fastUI.gameObject.SetActive(true);
                i++;
            }
        }
       
        //online
        if (_lastOnlineStatus != MainController.LoginClient.CurrentOnlineStatus)
        {
            // Reacts only to a change. The image is shown only while offline, where it is red; the
            // green colour is set while the image is hidden.
            _lastOnlineStatus = MainController.LoginClient.CurrentOnlineStatus;
            _onlineStatusImage.gameObject.SetActive(!_lastOnlineStatus);
            _onlineStatusImage.color = _lastOnlineStatus ? Color.green : Color.red;

            // Starts one reconnect when going offline, unless one is already running or the client
            // is waiting for a new instance connection.
            if (!_lastOnlineStatus && !netAPP.LoginServerClient.Reconnecting)
            {
                if (!netAPP.LoginServerClient.IsWaitingForNewInstanceConnect)
                {
                    Debug.LogError("new recconect2");
                    netAPP.LoginServerClient.Reconnect();
                }
            }
        }

        //Запасной вариант (при падении клиента не берет следующий раз)
        if (!_lastOnlineStatus && !netAPP.LoginServerClient.Reconnecting)
        {
            // While still offline and idle, this retries once TimeForNextReconnect has passed, so
            // a failed attempt is followed by another without needing a new status change.
            if (netAPP.LoginServerClient.TimeForNextReconnect < DateTime.Now)
            {
                if (!netAPP.LoginServerClient.IsWaitingForNewInstanceConnect)
                {
                    Debug.LogError("new recconect1");
                    netAPP.LoginServerClient.Reconnect();
                }
            }
        }


        if (Time.time > nextTime)
        {
            // Throttles the clock: a refresh at Time.time 10.3 schedules the next one after 11.3.
            // The data source derives the server time from local DateTime.Now.
            nextTime = Time.time + pauseTime;
            _currentTime = SqlAdapter.DataSource.Source.GetServerTime(DateTime.Now);
            // The 24-hour clock: 13:05:00 shows as 13:05:00, not 01:05:00.
            _timerText.text = _currentTime.ToString("HH:mm:ss");
        }
    }


    /// <summary>
    /// Loads the FastIcon sprite named after the enum text, so FastUIType.Chat looks up "Chat".
    /// </summary>
    internal static void SetIconByFastUIType(FastUIType fastUIType, Image icon)
    {
        SpriteHelper.LoadPicture(
           SpriteTypeEnum.FastIcon,
           fastUIType.ToString(),
           icon);
    }

    /// <summary>
    /// Does the same sprite lookup as SetIconByFastUIType.
    /// </summary>
    internal static void SetFastUIIcon(FastUIType fastUIType, Image iconImage)
    {
        SpriteHelper.LoadPicture(
            SpriteTypeEnum.FastIcon,
            fastUIType.ToString(),
            iconImage);
    }

    private FastUIItem GetFastUI(int index)
    {
        // Checks against FastUICount rather than _fastUIList.Count; OnEnable guarantees the list
        // holds at least that many items.
        if (index >= 0 && index < FastUICount)
        {
            return _fastUIList[index];
        }

        UnityEngine.Debug.Log("Ошибка.");
        return null;
    }

    /// <summary>
    /// Maps the game state to the main view for space or for the station; any other state logs an
    /// error and yields null.
    /// </summary>
    private BaseUIViewLogic GetCurrentUIByGameState()
    {
        if (MainController.GameState == GameStateEnum.GameOnSpace)
        {
            return ViewGlobalController.InSpaceView;
        }
        else if (MainController.GameState == GameStateEnum.GameOnStation)
        {
            return ViewGlobalController.StationOnlyDockView;
        }
        UnityEngine.Debug.LogError("UI for close");
        return null;
    }

    private void OpenFastUI(FastUI fastUI)
    {
        OpenFastUIByFastUI(fastUI);
    }

    /// <summary>
    /// UINumber is the 1-based button number from Start's listeners, so 1 opens
    /// CurrentFastUIList[0].
    /// </summary>
    public void OpenUI(int UINumber)
    {
        OpenFastUIByFastUI(CurrentFastUIList[UINumber - 1]);
    }

    /// <summary>
    /// CloseMenu and OpenMenu are matched by exact, case-sensitive enum text. Any other name goes
    /// through case-insensitive Enum.Parse, so "chat" becomes FastUIType.Chat. Parse also accepts
    /// numeric text. An unknown name throws, which the catch logs. Unlike OpenFastUIByName, opening
    /// the menu here also sets its NeedUpdate.
    /// </summary>
    public void OpenUIByName(string UIName)
    {
        if (UIName == FastUIType.CloseMenu.ToString())
        {
            ViewGlobalController.MenuPanelView.SetActive(false);
        }
        else if (UIName == FastUIType.OpenMenu.ToString())
        {
            ViewGlobalController.MenuPanelView.NeedUpdate = true;
            ViewGlobalController.MenuPanelView.SetActive(true);
        }
        else
        {
            try
            {
                FastUI fastUI = new FastUI
                {
                    TypeUI = (FastUIType)Enum.Parse(typeof(FastUIType), UIName, true)
                };
                OpenFastUIByFastUI(fastUI);
            }
            catch
            {
                UnityEngine.Debug.LogError("FastUI имя неверное. " + UIName);
            }
        }
    }

    /// <summary>
    /// Closes the current view first, then starts the exit warp.
    /// </summary>
    public void Quit()
    {
        ViewGlobalController.CloseCurrentUI(ViewGlobalController.CurrentView.gameObject);

        MainObjectScript.WarpForExit();
    }

    /// <summary>
    /// The central opener. It drops the existing highlight and substitutes an invisible Empty entry
    /// for null. It then opens the view and copies the IsActive that the passed object carries
    /// after OpenUIByIndex onto the preset entry of the same type. That copy lets a panel opened by
    /// name, with a new FastUI, highlight its slot. When the passed object is the preset entry
    /// itself, the copy changes nothing.
    /// </summary>
    internal static void OpenFastUIByFastUI(FastUI fastUI)
    {
        // Сбрасываем StatusActive для всех элементов CurrentFastUIList
        FastUI currentActiveFastUI = CurrentFastUIList.FirstOrDefault(item => item.IsActive);
        // FirstOrDefault clears only the first active entry, so the code relies on at most one
        // entry being active at a time.
        if (currentActiveFastUI != null)
        {
            currentActiveFastUI.IsActive = false;
        }

        // Если переданный fastUI равен null, создаем новый FastUI с определенными значениями
        if (fastUI == null)
        {
            fastUI = new FastUI
            {
                IsActive = false,
                IsVisible = false,
                TypeUI = FastUIType.Empty
            };
        }

        ViewGlobalController.OpenUIByIndex(fastUI);

        // Находим соответствующий элемент в CurrentFastUIList
        FastUI selectedFastUI = CurrentFastUIList.FirstOrDefault(item => item.TypeUI == fastUI.TypeUI);
        if (selectedFastUI != null)
        {
            selectedFastUI.IsActive = fastUI.IsActive;
        }
        // The repaint happens on the panel's next Update, not here.
        ViewGlobalController.FastPanelView.NeedUpdate = true;
    }

    /// <summary>
    /// Static twin of OpenUIByName with the same name rules. Its OpenMenu branch shows the menu
    /// without setting the menu's NeedUpdate.
    /// </summary>
    internal static void OpenFastUIByName(string fastUIName)
    {
        if (fastUIName == FastUIType.CloseMenu.ToString())
        {
            ViewGlobalController.MenuPanelView.SetActive(false);
        }
        else if (fastUIName == FastUIType.OpenMenu.ToString())
        {
            ViewGlobalController.MenuPanelView.SetActive(true);
        }
        else
        {
            try
            {
                FastUI fastUI = new FastUI
                {
                    TypeUI = (FastUIType)Enum.Parse(typeof(FastUIType), fastUIName, true)
                };
                OpenFastUIByFastUI(fastUI);
            }
            catch
            {
                UnityEngine.Debug.LogError("FastUI имя неверное. " + fastUIName);
            }
        }
    }

    /// <summary>
    /// Dispatches a function-panel button by its function type; an unknown type only logs. The Loot
    /// and ConnectWithTerminal_TEst branches also refresh the function panel here.
    /// ConnectWithTerminal_TEst sends ModuleOn with a newly constructed ShipEquipment.
    /// </summary>
    internal static void StartFunctionByType(FunctionTypeEnum functionType, int buttonIndex)
    {
        switch (functionType)
        {
            case FunctionTypeEnum.Unselect:
                UnselectFunction();
                break;
            case FunctionTypeEnum.Target:
                SetTargetFunction();
                break;
            case FunctionTypeEnum.Dock:
                DockFunction();
                break;
            case FunctionTypeEnum.Loot:
                OpenLootFunction();
                ViewGlobalController.FunctionPanelView.NeedUpdate = true;
                break;
            case FunctionTypeEnum.OpenOverview:
                OpenOverviewFunction();
                break;
            case FunctionTypeEnum.OpenDroneControllerView:
                OpenDroneControllerView();
                break;
            case FunctionTypeEnum.ConnectWithTerminal_TEst:
                ShipEquipment testEquipment = new ShipEquipment();
                MainController.AppServerClient.send(CommandEnum.ModuleOn, testEquipment);
                ViewGlobalController.FunctionPanelView.NeedUpdate = true;
                break;
            default:
                UnityEngine.Debug.LogError("Function not set. " + functionType);
                break;
        }
    }

    /// <summary>
    /// Builds a Target from the selected object's logic type. Ships become MobShip for bots and
    /// PlayerShip otherwise. Wrecks, containers and asteroids carry their object Id, stations carry
    /// their name, and drones carry their drone id. No selection, or a type not listed, takes the
    /// target-off path. Otherwise a Ready copy is stored as the current target and sent with
    /// TargetOn.
    /// </summary>
    internal static void SetTargetFunction()
    {
        Target selectedTarget = null;

        if (MainPlayerController.CurrentSelectedSpaceObject is ShipLogic)
        {
            var shipLogic = (ShipLogic)MainPlayerController.CurrentSelectedSpaceObject;
            if (shipLogic.ThisShip.IsBot)
            {
                selectedTarget = new Target(SpaceObjectType.MobShip, shipLogic.ThisShip.CharacterName, shipLogic.ThisShip.ShipName, string.Empty, 0);
            }
            else
            {
                selectedTarget = new Target(SpaceObjectType.PlayerShip, shipLogic.ThisShip.CharacterName, shipLogic.ThisShip.ShipName, string.Empty, 0);
            }
            selectedTarget.ViewType = shipLogic.ThisShip.ViewType;

        }        
        else if (MainPlayerController.CurrentSelectedSpaceObject is WreckLogic)
        {
            var wreckLogic = (WreckLogic)MainPlayerController.CurrentSelectedSpaceObject;
            selectedTarget = new Target(SpaceObjectType.Wreck, string.Empty, string.Empty, string.Empty, wreckLogic.ThisObject.Id);
            selectedTarget.ViewType = ((Wreck)wreckLogic.ThisObject).ViewType;
        }
        else if (MainPlayerController.CurrentSelectedSpaceObject is ContainerLogic)
        {
            var containerLogic = (ContainerLogic)MainPlayerController.CurrentSelectedSpaceObject;
            selectedTarget = new Target(SpaceObjectType.Container, string.Empty, string.Empty, string.Empty, containerLogic.ThisObject.Id);
        }
        else if (MainPlayerController.CurrentSelectedSpaceObject is AsteroidLogic)
        {
            var asteroidLogic = (AsteroidLogic)MainPlayerController.CurrentSelectedSpaceObject;
            selectedTarget = new Target(SpaceObjectType.Asteroid, string.Empty, string.Empty, string.Empty, asteroidLogic.ThisObject.Id);
            // A fragment is marked by a negated ViewType: ViewType 3 with IsPartOfAsteroid becomes
            // -3, and a whole asteroid stays 3.
            selectedTarget.ViewType = ((Asteroid)asteroidLogic.ThisObject).ViewType * (((Asteroid)asteroidLogic.ThisObject).IsPartOfAsteroid ? -1 : 1);
        }
        else if (MainPlayerController.CurrentSelectedSpaceObject is StationLogic)
        {
            var stationLogic = (StationLogic)MainPlayerController.CurrentSelectedSpaceObject;
            selectedTarget = new Target(SpaceObjectType.Station, string.Empty, string.Empty, stationLogic.ThisStation.StationName, 0);
        }
        else if (MainPlayerController.CurrentSelectedSpaceObject is DroneLogic)
        {
            var droneLogic = (DroneLogic)MainPlayerController.CurrentSelectedSpaceObject;
            selectedTarget = new Target(SpaceObjectType.Drone, string.Empty, droneLogic.ThisDrone.ShipName, string.Empty, droneLogic.ThisDrone.IdOfDroneForCurrentShip);
            selectedTarget.ViewType = droneLogic.ThisDrone.ViewType;
        }

        if (selectedTarget == null)
        {
            // Drops the target and active flag from every equipment item before the target itself
            // is released.
            var mainPlayerShipMyShipEquipments = MainDataModel.PlayerShip.UserShipEquipment;
            if (mainPlayerShipMyShipEquipments != null)
            {
                foreach (var item in mainPlayerShipMyShipEquipments)
                {
                    item.Target = null;
                    item.IsActiveNow = false;
                }
            }

            // Sent before CurrentSelectedTarget is nulled, so the server receives the target being
            // dropped.
            MainController.AppServerClient.send(CommandEnum.TargetOff, MainDataModel.CurrentSelectedTarget);
            TargetUI.NeedUpdateTargetNumber = 0;
            MainDataModel.CurrentSelectedTarget = null;
            TargetUI.NeedUpdateTarget = true;

            ViewGlobalController.FunctionPanelView.NeedUpdate = true;
        }
        else
        {
            int targetNumber = 0;

            // The stored target is a fresh copy with state Ready and number 0, built from the
            // fields listed here.
            Target OnTarget = new Target()
            {
                CharacterName = selectedTarget.CharacterName,
                ShipName = selectedTarget.ShipName,
                TargetType = selectedTarget.TargetType,
                TargetState = TargetState.Ready,
                ViewType = selectedTarget.ViewType,
                TargetNumber = targetNumber,
                ObjectId = selectedTarget.ObjectId
            };

            MainDataModel.CurrentSelectedTarget = OnTarget;
            TargetUI.NeedUpdateTargetNumber = 0;
            TargetUI.NeedUpdateTarget = true;

            MainController.AppServerClient.send(CommandEnum.TargetOn, OnTarget);
        }
    }

    /// <summary>
    /// Docks only when a station is known and MathHelper.CheckPointOnCircle accepts the ship
    /// position against the station position. Otherwise an alert is queued and the function panel
    /// refreshes.
    /// </summary>
    private static void DockFunction()
    {
        if (MainDataModel.CurrentStation != null &&
            MathHelper.CheckPointOnCircle(MainDataModel.CurrentStation.X, MainDataModel.CurrentStation.Y, MainDataModel.PlayerShip.CurrentX, MainDataModel.PlayerShip.CurrentY, 1.07)){
            // Marks the ship as waiting for the server, switches to the loading view in docking
            // mode, sends Dock with the character name and clears the selection. The loading type
            // is set before the view switch, and the loading state afterwards.
            MainDataModel.PlayerShip.ShipScriptState = ShipScriptStateEnum.WaitingAnswerFromServer;
            ViewGlobalController.LoadingView.NeedUpdate = true;
            ((LoadingUI)ViewGlobalController.LoadingView).Type = LoadingUI.LoadingType.Docking;
            ViewGlobalController.CloseCurrentAndOpenNewUI(ViewGlobalController.CurrentView, ViewGlobalController.LoadingView);
            ((LoadingUI)ViewGlobalController.LoadingView).LoadingState = 1;
            MainController.AppServerClient.send(CommandEnum.Dock, MainDataModel.CurrentCharacter.Name);
            MainPlayerController.CurrentSelectedSpaceObject = null;
        }
        else
        {
            MainController.AlertList.Add(new AlertData
            {
                Title = "Ошибка стыковки",
                Text = "Необходимо находиться в стыковочной зоне"
            });

            ViewGlobalController.FunctionPanelView.NeedUpdate = true;
        }
    }

    /// <summary>
    /// Clears the selection and the pointers, then calls SetTargetFunction. With nothing selected,
    /// that call takes its target-off path and sends TargetOff.
    /// </summary>
    private static void UnselectFunction()
    {
        MainPlayerController.CurrentSelectedSpaceObject = null;

        TargetUI.CurrentSelectedTargetNumber = 0;
        ViewGlobalController.FunctionPanelView.NeedUpdate = true;
        TargetUI.NeedUpdateTarget = true;

        TargetPointersController.UpdatePointers(null);

        SetTargetFunction();
    }

    /// <summary>
    /// Drops the highlight and prefers the preset entry of type Overview, so OpenUIByIndex acts on
    /// the object the panel draws. Otherwise it uses a throwaway FastUI. Unlike OpenFastUIByFastUI,
    /// no IsActive is copied back. The panel is then shown and flagged for repaint.
    /// </summary>
    private static void OpenOverviewFunction()
    {
        SetNotActiveStatusForFastUI();
        var newFastUI = new FastUI { TypeUI = FastUIType.Overview };

        var existingFastUI = CurrentFastUIList.FirstOrDefault(item => item.TypeUI == newFastUI.TypeUI);
        if (existingFastUI != null)
        {
            newFastUI = existingFastUI;
        }

        ViewGlobalController.OpenUIByIndex(newFastUI);

        ViewGlobalController.FastPanelView.SetActive(true);
        ViewGlobalController.FastPanelView.NeedUpdate = true;
    }

    /// <summary>
    /// Follows the same pattern as OpenOverviewFunction, for the drone controller view.
    /// </summary>
    private static void OpenDroneControllerView()
    {
        SetNotActiveStatusForFastUI();
        var newFastUI = new FastUI { TypeUI = FastUIType.DroneControllerView };

        var existingFastUI = CurrentFastUIList.FirstOrDefault(item => item.TypeUI == newFastUI.TypeUI);
        if (existingFastUI != null)
        {
            newFastUI = existingFastUI;
        }

        ViewGlobalController.OpenUIByIndex(newFastUI);

        ViewGlobalController.FastPanelView.SetActive(true);
        ViewGlobalController.FastPanelView.NeedUpdate = true;
    }

    /// <summary>
    /// Handles only wrecks and containers. A null object, or one that NotOtherOwner rejects for the
    /// player's character and ship, does nothing. Out of range, it only turns on the loot radius
    /// display. In range, it opens the matching panel as OpenOverviewFunction does and asks the
    /// server for the loot by object Id.
    /// </summary>
    private static void OpenLootFunction()
    {
        if (MainPlayerController.CurrentSelectedSpaceObject is WreckLogic)
        {
            var wreckLogic = (WreckLogic)MainPlayerController.CurrentSelectedSpaceObject;
            var wreck = wreckLogic.ThisObject;
            if (wreck != null && ((DraggableLoot)wreck).NotOtherOwner(MainDataModel.PlayerShip.CharacterName, MainDataModel.PlayerShip.ShipName))
            {
                if (((DraggableLoot)wreck).RangeIsAvailableForLoot(MainDataModel.PlayerShip.CurrentX, MainDataModel.PlayerShip.CurrentY))
                {
                    SetNotActiveStatusForFastUI();
                    var newFastUI = new FastUI { TypeUI = FastUIType.Wreck };

                    var existingFastUI = CurrentFastUIList.FirstOrDefault(item => item.TypeUI == newFastUI.TypeUI);
                    if (existingFastUI != null)
                    {
                        newFastUI = existingFastUI;
                    }

                    ViewGlobalController.OpenUIByIndex(newFastUI);
                    ViewGlobalController.FastPanelView.SetActive(true);
                    ViewGlobalController.FastPanelView.NeedUpdate = true;

                    wreck = wreckLogic.ThisObject;
                    MainController.AppServerClient.send(CommandEnum.GetWreckForLoot, wreck.Id);
                }
                else
                {
                    MainPlayerController.ViewLootRadius = true;
                }
            }
        }
        else if (MainPlayerController.CurrentSelectedSpaceObject is ContainerLogic)
        {
            var containerLogic = (ContainerLogic)MainPlayerController.CurrentSelectedSpaceObject;
            var container = containerLogic.ThisObject;
            if (container != null && ((DraggableLoot)container).NotOtherOwner(MainDataModel.PlayerShip.CharacterName, MainDataModel.PlayerShip.ShipName))
            {
                if (((DraggableLoot)container).RangeIsAvailableForLoot(MainDataModel.PlayerShip.CurrentX, MainDataModel.PlayerShip.CurrentY))
                {
                    SetNotActiveStatusForFastUI();
                    var newFastUI = new FastUI { TypeUI = FastUIType.Container };

                    var existingFastUI = CurrentFastUIList.FirstOrDefault(item => item.TypeUI == newFastUI.TypeUI);
                    if (existingFastUI != null)
                    {
                        newFastUI = existingFastUI;
                    }

                    ViewGlobalController.OpenUIByIndex(newFastUI);
                    ViewGlobalController.FastPanelView.SetActive(true);
                    ViewGlobalController.FastPanelView.NeedUpdate = true;

                    container = containerLogic.ThisObject;
                    MainController.AppServerClient.send(CommandEnum.GetContainerForLoot, container.Id);
                }
                else
                {
                    MainPlayerController.ViewLootRadius = true;
                }
            }
        }
    }

    /// <summary>
    /// Follows the same pattern as OpenOverviewFunction, for the Logbook panel.
    /// </summary>
    internal static void OpenMissionLogFunction(string agentName)
    {
        SetNotActiveStatusForFastUI();
        var newFastUI = new FastUI { TypeUI = FastUIType.Logbook };

        var existingFastUI = CurrentFastUIList.FirstOrDefault(item => item.TypeUI == newFastUI.TypeUI);
        if (existingFastUI != null)
        {
            newFastUI = existingFastUI;
        }

        ViewGlobalController.OpenUIByIndex(newFastUI);

        ViewGlobalController.FastPanelView.SetActive(true);
        ViewGlobalController.FastPanelView.NeedUpdate = true;
    }

    /// <summary>
    /// Clears the single active entry and the cancel flag. It does not flag a repaint; its callers
    /// set FastPanelView.NeedUpdate themselves.
    /// </summary>
    internal static void SetNotActiveStatusForFastUI()
    {
        // Сбрасываем StatusActive для всех элементов CurrentFastUIList  
        FastUI currentActiveFastUI = CurrentFastUIList.FirstOrDefault(item => item.IsActive);
        if (currentActiveFastUI != null)
        {
            currentActiveFastUI.IsActive = false;
        }
        CancelButtonIsReady = false;
    }

    /// <summary>
    /// Sets badge counts with a number and a counter index (1 or 2). Maps shows the route count
    /// minus one, so a four-element route shows 3. Contacts fills index 1 with contacts and index 2
    /// with agents on the station. Chat shows new messages. Any other type leaves its counts
    /// untouched.
    /// </summary>
    internal static void SetCountParametersForFastUI(FastUIType fastUIType, FastUIItem fastUIObject)
    {
        switch (fastUIType)
        {
            case FastUIType.Maps:
                fastUIObject.SetNewCount(MainController.Route.Count - 1, 1);
                break;
            case FastUIType.Contacts:
                fastUIObject.SetNewCount(MainDataModel.Contacts.Count, 1);
                fastUIObject.SetNewCount(MainDataModel.AgentsOnStation.Count, 2);
                break;
            case FastUIType.Chat:
                {
                    fastUIObject.SetNewCount(((ChatUIViewLogic)ViewGlobalController.ChatView).CountOfNewMessages, 1);
                    break;
                }
        }
    }
}
