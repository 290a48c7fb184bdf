using UnityEngine;

/// <summary>
/// The registry of the views, which the scene hands in, and the opening and closing of views.
/// </summary>
internal static class ViewGlobalController
{
    public static BaseUIViewLogic CurrentView;

    public static BaseUIViewLogic LoadingView;
    public static BaseUIViewLogic ScannerView;
    public static BaseUIViewLogic ChatView;
    public static BaseUIViewLogic InfoPanelView;
    public static BaseUIViewLogic InfoDescriptionTabView;
    public static BaseUIViewLogic InfoParametersTabView;
    public static BaseUIViewLogic InfoNeedSkillsTabView;
    public static BaseUIViewLogic SelectItemView;
    public static BaseUIViewLogic FastPanelView;
    public static BaseUIViewLogic FunctionPanelView;
    public static BaseUIViewLogic MenuPanelView;
    public static BaseUIViewLogic InSpaceView;
    public static BaseUIViewLogic StationOnlyDockView;
    public static BaseUIViewLogic SelectCharacterView;
    public static BaseUIViewLogic DroneControllerView;
    public static BaseUIViewLogic EquipmentView;
    public static BaseUIViewLogic ShipAndCargoTabControllerView;
    public static BaseUIViewLogic CargoView;
    public static BaseUIViewLogic CargoAndWreckView;
    public static BaseUIViewLogic UndockCheckView;
    public static BaseUIViewLogic TerminalTabControllerView;
    public static BaseUIViewLogic StorageView;
    public static BaseUIViewLogic HangarView;
    public static BaseUIViewLogic MarketTabControllerView;
    public static BaseUIViewLogic MarketGoodsView;
    public static BaseUIViewLogic MarketOrdersView;
    public static BaseUIViewLogic MarketMyGoodsView;
    public static BaseUIViewLogic MarketMyOrdersView;
    public static BaseUIViewLogic DialogView;

    /// <summary>
    /// The alert window that the alert queue fills.
    /// </summary>
    public static BaseUIViewLogic AlertView;

    /// <summary>
    /// The view that holds the marker.
    /// </summary>
    public static BaseUIViewLogic MarkerView;

    /// <summary>
    /// Closes current and opens next, which becomes the current view.
    /// </summary>
    public static void CloseCurrentAndOpenNewUI(BaseUIViewLogic current, BaseUIViewLogic next)
    {
        if (current && current != next)
        {
            current.SetActive(false);
        }
        CurrentView = next;
        if (next)
        {
            next.SetActive(true);
            next.NeedUpdate = true;
        }
    }

    /// <summary>
    /// Closes that view.
    /// </summary>
    public static void CloseCurrentUI(GameObject view)
    {
        view.SetActive(false);
    }

    /// <summary>
    /// Closes the current view and goes back to the base view of the game state.
    /// </summary>
    public static void CloseView()
    {
        if (CurrentView)
        {
            CurrentView.SetActive(false);
        }
        OpenBackgroundUI();
    }

    /// <summary>
    /// Opens the base view of the game state: in space the in-space view, docked the station view.
    /// Other states have none.
    /// </summary>
    public static void OpenBackgroundUI()
    {
        BaseUIViewLogic background;
        switch (MainController.GameState)
        {
            case GameStateEnum.GameOnSpace:
                background = InSpaceView;
                break;
            case GameStateEnum.GameOnStation:
                background = StationOnlyDockView;
                break;
            default:
                Debug.LogError("Нет основного экрана для состояния " + MainController.GameState + ".");
                return;
        }
        CloseCurrentAndOpenNewUI(CurrentView, background);
    }

    /// <summary>
    /// Opens the view of the fast panel slot's type and marks the slot active. Empty, and a type
    /// without a view in the registry, open none and leave the slot not active.
    /// </summary>
    public static void OpenUIByIndex(FastUI fastUI)
    {
        var view = GetViewByType(fastUI.TypeUI);
        fastUI.IsActive = view;
        if (view)
        {
            CloseCurrentAndOpenNewUI(CurrentView, view);
        }
    }

    private static BaseUIViewLogic GetViewByType(FastUIType type)
    {
        switch (type)
        {
            case FastUIType.Chat:
                return ChatView;
            case FastUIType.Equipment:
                return EquipmentView;
            case FastUIType.Cargo:
                return CargoView;
            case FastUIType.ShipAndDock:
                return ShipAndCargoTabControllerView;
            case FastUIType.Hangar:
                return HangarView;
            case FastUIType.Market:
                return MarketTabControllerView;
            case FastUIType.Terminal:
                return TerminalTabControllerView;
            case FastUIType.Overview:
                return ScannerView;
            case FastUIType.DroneControllerView:
                return DroneControllerView;
            case FastUIType.Wreck:
            case FastUIType.Container:
                return CargoAndWreckView;
            default:
                return null;
        }
    }

    /// <summary>
    /// Hands the marker to that view.
    /// </summary>
    public static void SetMarkerVisibility(BaseUIViewLogic view)
    {
        MarkerView = view;
    }
}
