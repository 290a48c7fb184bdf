/// <summary>
/// The on-screen pointers to the selected object.
/// </summary>
internal static class TargetPointersController
{
    /// <summary>
    /// The object the pointers point at; null when nothing is selected.
    /// </summary>
    internal static BasicSpaceObject PointersTarget;

    public static void UpdatePointers(BasicSpaceObject target)
    {
        PointersTarget = target;
    }
}
