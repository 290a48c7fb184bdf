using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: makes the data source and the server clients and sets them going, and does each
/// frame what the scripts expect of it. Its settings are set by the scene: the servers' addresses
/// ("host:port"), the login name and the number of the character to play.
/// </summary>
internal class MainObjectScript : MonoBehaviour
{
    [SerializeField] private string _loginServerAddress;
    [SerializeField] private string _appServerAddress;
    [SerializeField] private string _loginName;
    /// <summary>
    /// Index in the account's character list (0 is the first).
    /// </summary>
    [SerializeField] private int _characterNumber;

    [SerializeField] private DockPlatform _yourDockPlatform;
    [SerializeField] private DockPlatform _leftDockPlatform;
    [SerializeField] private DockPlatform _rightDockPlatform;
    [SerializeField] private CreateCharacterUIViewLogic _createCharacterView;
    [SerializeField] private VotingUI _votingView;

    [SerializeField] private ShipLogic _shipPrefab;
    [SerializeField] private DroneLogic _dronePrefab;
    [SerializeField] private WreckLogic _wreckPrefab;
    [SerializeField] private ContainerLogic _containerPrefab;
    [SerializeField] private AsteroidLogic _asteroidPrefab;
    [SerializeField] private StationLogic _stationPrefab;

    private const string RemoveMark = "#remove_#";
    private GameObject _stationPlace;
    private ShipBasic _playerShip;
    private readonly List<DroneLogic> _droneObjects = new List<DroneLogic>();
    private readonly List<ContainerLogic> _containerObjects = new List<ContainerLogic>();
    private readonly List<AsteroidLogic> _asteroidObjects = new List<AsteroidLogic>();
    private readonly List<StationLogic> _stationObjects = new List<StationLogic>();
    private bool _isVotingViewInitialised;

    public static GameObject GlobalInstanceObjects;
    public static List<ShipLogic> ShipObjectList = new List<ShipLogic>();
    public static List<WreckLogic> WreckObjectList = new List<WreckLogic>();
    public static List<GameObject> InstanceObjectList = new List<GameObject>();

    public static DockPlatform YourDockPlatform;
    public static DockPlatform LeftDockPlatform;
    public static DockPlatform RightDockPlatform;

    public static string ExceptionForLogString { get; set; }

    public static bool CreatePlayerShip { get; set; }
    public static bool ReloadLocation { get; set; }
    public static bool IsUndocking { get; set; }
    public static bool IsNeedDockContainersUpdate { get; set; }
    /// <summary>
    /// Set by the login client when the account has no character: the create-character view opens.
    /// </summary>
    public static bool IsNeedCreateCharacter { get; set; }
    /// <summary>
    /// Set by the login client when the vote list arrived: the voting view shows it.
    /// </summary>
    public static bool IsNeedVotingUpdate { get; set; }
    /// <summary>
    /// Set by the app client when a dialog node arrived: the dialog view opens and redraws.
    /// </summary>
    public static bool IsNeedDialogUpdate { get; set; }

    private void OnEnable()
    {
        if (_yourDockPlatform == null)
        {
            Debug.Log("_yourDockPlatform is not set.");
            enabled = false;
        }
        if (_leftDockPlatform == null)
        {
            Debug.Log("_leftDockPlatform is not set.");
            enabled = false;
        }
        if (_rightDockPlatform == null)
        {
            Debug.Log("_rightDockPlatform is not set.");
            enabled = false;
        }
        if (_createCharacterView == null)
        {
            Debug.Log("_createCharacterView is not set.");
            enabled = false;
        }
        if (_votingView == null)
        {
            Debug.Log("_votingView is not set.");
            enabled = false;
        }
        if (!_shipPrefab)
        {
            Debug.Log("_shipPrefab is not set.");
            enabled = false;
        }
        if (!_dronePrefab)
        {
            Debug.Log("_dronePrefab is not set.");
            enabled = false;
        }
        if (!_wreckPrefab)
        {
            Debug.Log("_wreckPrefab is not set.");
            enabled = false;
        }
        if (!_containerPrefab)
        {
            Debug.Log("_containerPrefab is not set.");
            enabled = false;
        }
        if (!_asteroidPrefab)
        {
            Debug.Log("_asteroidPrefab is not set.");
            enabled = false;
        }
        if (!_stationPrefab)
        {
            Debug.Log("_stationPrefab is not set.");
            enabled = false;
        }
    }

    private void Start()
    {
        YourDockPlatform = _yourDockPlatform;
        LeftDockPlatform = _leftDockPlatform;
        RightDockPlatform = _rightDockPlatform;
        SqlAdapter.DataSource.Source = new ClientDataSource();
        MainDataModel.Login.Name = _loginName;
        MainController.AppServerClient = new netAPP.AppServerClient();
        MainController.LoginClient = new netAPP.LoginServerClient(_appServerAddress, _characterNumber);
        MainController.LoginClient.start(_loginServerAddress);
    }

    private void Update()
    {
        UpdateAlerts();
        UpdateLoginViews();
        UpdateLocationObjects();
        // After the location, whose view would otherwise cover a node that came with it.
        UpdateDialogView();
        Hits.UpdateHitList();
    }

    /// <summary>
    /// While no alert is shown, shows the first queued alert in the alert view.
    /// </summary>
    private void UpdateAlerts()
    {
        AlertData alertData;
        if (MainController.AlertViewState || !ViewGlobalController.AlertView || !MainController.AlertList.TryTake(out alertData))
        {
            return;
        }
        MainController.AlertViewState = true;
        // Shown first, so that its OnEnable has found the button captions that InitAlert fills.
        ViewGlobalController.AlertView.SetActive(true);
        ((AlertUI)ViewGlobalController.AlertView).InitAlert(alertData);
    }

    /// <summary>
    /// The view work that the login client's answers ask for.
    /// </summary>
    private void UpdateLoginViews()
    {
        if (IsNeedCreateCharacter)
        {
            IsNeedCreateCharacter = false;
            ViewGlobalController.CloseCurrentAndOpenNewUI(ViewGlobalController.CurrentView, _createCharacterView);
            _createCharacterView.SetDefaultInit(true);
        }
        if (IsNeedVotingUpdate)
        {
            IsNeedVotingUpdate = false;
            _votingView.SetActive(true);
            if (_isVotingViewInitialised)
            {
                _votingView.NeedUpdate = true;
            }
            else
            {
                _isVotingViewInitialised = true;
                _votingView.InitVotingPanel();
            }
        }
    }

    /// <summary>
    /// Opens the dialog view on the node the app server sent and has it draw the node; a null
    /// node has the view end the dialog itself.
    /// </summary>
    private void UpdateDialogView()
    {
        if (!IsNeedDialogUpdate || !ViewGlobalController.DialogView)
        {
            return;
        }
        IsNeedDialogUpdate = false;
        if (MainDataModel.CurrentDialog != null)
        {
            ViewGlobalController.CloseCurrentAndOpenNewUI(ViewGlobalController.CurrentView, ViewGlobalController.DialogView);
        }
        ((DialogUIViewLogic)ViewGlobalController.DialogView).NeedUpdateDialog = true;
    }

    /// <summary>
    /// Makes the scene objects for what the model holds, under GlobalInstanceObjects: the
    /// player's ship once CreatePlayerShip is set, the other ships, drones, wrecks, containers,
    /// asteroids and the station. Data marked "#remove_#" leaves the model, and an object whose
    /// data the model no longer holds is destroyed. A new location takes the old location's
    /// objects out of the model. A reset of the instance builds them all anew.
    /// </summary>
    private void UpdateLocationObjects()
    {
        if (MainDataModel.NeedLoadLocation != null)
        {
            // The old location's objects are those the scene shows; what the app server has sent
            // for the new location since has no object yet and stays.
            MainDataModel.NeedLoadLocation = null;
            RemoveShown(MainDataModel.Ships, ShipObjectList, s => s.ThisShip);
            RemoveShown(MainDataModel.Drones, _droneObjects, d => d.ThisDrone);
            RemoveShown(MainDataModel.Wrecks, WreckObjectList, w => w.ThisObject);
            RemoveShown(MainDataModel.Containers, _containerObjects, c => c.ThisObject);
            RemoveShown(MainDataModel.Asteroids, _asteroidObjects, a => a.ThisObject);
            if (_stationObjects.Any(s => ReferenceEquals(s.ThisStation, MainDataModel.CurrentStation)))
            {
                MainDataModel.CurrentStation = null;
            }
            TargetUI.NeedUpdateTarget = true;
        }
        if (MainPlayerController.NeedResetInstans)
        {
            MainPlayerController.NeedResetInstans = false;
            MainPlayerController.CurrentSelectedSpaceObject = null;
            if (GlobalInstanceObjects)
            {
                Destroy(GlobalInstanceObjects);
            }
            GlobalInstanceObjects = null;
            ShipObjectList.Clear();
            WreckObjectList.Clear();
            _droneObjects.Clear();
            _containerObjects.Clear();
            _asteroidObjects.Clear();
            _stationObjects.Clear();
        }
        if (!GlobalInstanceObjects)
        {
            GlobalInstanceObjects = new GameObject("GlobalInstanceObjects");
            // The station's place is the first child, so the station is the first space object
            // below the root.
            _stationPlace = new GameObject("StationPlace");
            _stationPlace.transform.SetParent(GlobalInstanceObjects.transform, false);
        }
        if (CreatePlayerShip && MainDataModel.PlayerShip != null)
        {
            CreatePlayerShip = false;
            _playerShip = MainDataModel.PlayerShip;
            // The character's ship is out in space: the game goes on there.
            if (!MainDataModel.CurrentCharacter.InStation)
            {
                MainController.GameState = GameStateEnum.GameOnSpace;
                ViewGlobalController.OpenBackgroundUI();
            }
        }
        if (ReloadLocation)
        {
            // The character is docked: the game goes on in the station.
            ReloadLocation = false;
            MainController.GameState = GameStateEnum.GameOnStation;
            ViewGlobalController.OpenBackgroundUI();
        }

        var removed = MainDataModel.Ships.RemoveAll(s => s.CharacterName.Contains(RemoveMark))
            + MainDataModel.Drones.RemoveAll(d => d.CharacterName != null && d.CharacterName.Contains(RemoveMark))
            + MainDataModel.Containers.RemoveAll(c => c.CharacterName != null && c.CharacterName.Contains(RemoveMark));
        if (removed > 0)
        {
            // The target panel looks its target up again and clears it if it has gone; the drone
            // panel lists the drones left.
            TargetUI.NeedUpdateTarget = true;
            ViewGlobalController.DroneControllerView.NeedUpdate = true;
        }

        var ships = MainDataModel.Ships.ToList();
        if (_playerShip != null)
        {
            ships.Add(_playerShip);
        }
        UpdateObjects(ships, _shipPrefab, ShipObjectList, s => s.ThisShip, (s, ship) =>
        {
            s.ThisShip = ship;
            s.transform.position = new Vector3(ship.CurrentX, ship.CurrentY, 0f);
        });
        UpdateObjects(MainDataModel.Drones, _dronePrefab, _droneObjects, d => d.ThisDrone, (d, drone) =>
        {
            d.ThisDrone = drone;
            d.CurrentX = (float)drone.X;
            d.CurrentY = (float)drone.Y;
            // The drone starts at its data's place and stays there until the server sends it a
            // course (one sent already is kept).
            drone.Move.CurrentParameter.CurrentPosition = new PointD(drone.X, drone.Y);
            if (drone.Move.NewDest == null)
            {
                drone.Move.CurrentParameter.DestPosition = new PointD(drone.X, drone.Y);
            }
        });
        UpdateObjects(MainDataModel.Wrecks, _wreckPrefab, WreckObjectList, w => w.ThisObject, (w, wreck) => w.ThisObject = wreck);
        UpdateObjects(MainDataModel.Containers, _containerPrefab, _containerObjects, c => c.ThisObject, (c, container) => c.ThisObject = container);
        UpdateObjects(MainDataModel.Asteroids, _asteroidPrefab, _asteroidObjects, a => a.ThisObject, (a, asteroid) => a.ThisObject = asteroid);
        var stations = new List<SqlAdapter.Station>();
        if (MainDataModel.CurrentStation != null)
        {
            stations.Add(MainDataModel.CurrentStation);
        }
        UpdateObjects(stations, _stationPrefab, _stationObjects, s => s.ThisStation, (s, station) =>
        {
            s.ThisStation = station;
            s.transform.SetParent(_stationPlace.transform, false);
        });

        InstanceObjectList = _stationObjects.Select(s => s.gameObject)
            .Concat(_droneObjects.Select(d => d.gameObject))
            .Concat(_containerObjects.Select(c => c.gameObject))
            .Concat(_asteroidObjects.Select(a => a.gameObject))
            .ToList();
    }

    /// <summary>
    /// Destroys the objects whose data is not in the list and makes, from the prefab, an object
    /// for each data that has none. Data is matched by reference.
    /// </summary>
    private void UpdateObjects<TData, TObject>(List<TData> data, TObject prefab, List<TObject> objects, System.Func<TObject, object> dataOf, System.Action<TObject, TData> setData)
        where TObject : Component
    {
        foreach (var gone in objects.Where(o => !o || !data.Any(d => ReferenceEquals(d, dataOf(o)))).ToList())
        {
            if (gone)
            {
                Destroy(gone.gameObject);
            }
            objects.Remove(gone);
        }
        foreach (var item in data.Where(d => !objects.Any(o => ReferenceEquals(d, dataOf(o)))).ToList())
        {
            var newObject = Instantiate(prefab);
            newObject.transform.SetParent(GlobalInstanceObjects.transform, false);
            // The data is set before the object is shown, so its first Update has it.
            setData(newObject, item);
            newObject.gameObject.SetActive(true);
            objects.Add(newObject);
        }
    }

    /// <summary>
    /// Takes out of the model the data that the objects show.
    /// </summary>
    private static void RemoveShown<TData, TObject>(List<TData> data, List<TObject> objects, System.Func<TObject, object> dataOf)
    {
        data.RemoveAll(d => objects.Any(o => ReferenceEquals(d, dataOf(o))));
    }

    /// <summary>
    /// Quits the game: stops both server clients and ends the frame loop.
    /// </summary>
    public static void Exit()
    {
        if (MainController.LoginClient != null)
        {
            MainController.LoginClient.stop();
            // The app client has a socket to close only once the login client has started it.
            if (MainController.LoginClient.IsAppClientStarted)
            {
                MainController.AppServerClient.stop();
            }
        }
        Application.Quit();
    }

    /// <summary>
    /// Leaves the game by warping out.
    /// </summary>
    public static void WarpForExit()
    {
        Exit();
    }
}
