using SqlAdapter;

/// <summary>
/// A container in space.
/// </summary>
internal class ContainerLogic : DraggableLootLogic
{
    protected override SpaceObjectType TargetType
    {
        get { return SpaceObjectType.Container; }
    }
}
