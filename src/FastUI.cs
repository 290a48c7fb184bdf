/// <summary>
/// A slot of the fast panel: the view it opens, whether that view is open and whether the slot shows.
/// </summary>
internal class FastUI
{
    public FastUIType TypeUI;
    public bool IsActive;
    public bool IsVisible;
}
