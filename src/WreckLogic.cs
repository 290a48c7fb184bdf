/// <summary>
/// A wreck in space.
/// </summary>
internal class WreckLogic : BasicSpaceObject
{
}
