/// <summary>
/// A tab of a tabbed panel: its type, its init from the tab's title button and its redraw.
/// </summary>
internal class TabUI : BaseUIViewLogic
{
    protected TabTitleButton TabTitleButton;

    public virtual FastUIType TabType { get { return FastUIType.Empty; } }

    /// <summary>
    /// Opens the tab; the subclasses then draw it.
    /// </summary>
    public virtual void InitTab(TabTitleButton tabTitleButton)
    {
        TabTitleButton = tabTitleButton;
        gameObject.SetActive(true);
    }

    public virtual void UpdateTab()
    {
    }
}
