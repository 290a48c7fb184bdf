/// <summary>
/// The loading view: what is loading and how many of the load replies have arrived.
/// </summary>
internal class LoadingUI : BaseUIViewLogic
{
    internal enum LoadingType
    {
        Docking
    }

    public LoadingType Type { get; set; }

    public int LoadingState { get; set; }
}
