/// <summary>
/// A container in space.
/// </summary>
internal class ContainerLogic : BasicSpaceObject
{
}
