/// <summary>
/// The cargo and wreck (or container) view.
/// </summary>
internal class ItemListViewUIViewLogic : BaseUIViewLogic
{
    internal enum ItemListViewState
    {
        WreckView,
        ContainerView
    }

    internal static ItemListViewState ViewState;
}
