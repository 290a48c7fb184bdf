using SqlAdapter;

/// <summary>
/// A wreck in space.
/// </summary>
internal class WreckLogic : DraggableLootLogic
{
    protected override SpaceObjectType TargetType
    {
        get { return SpaceObjectType.Wreck; }
    }
}
