/// <summary>
/// The payload of CommandEnum.Move: which object goes where.
/// </summary>
public class SetNewDest
{
    public SqlAdapter.SpaceObjectType ObjectType;
    /// <summary>
    /// The character; for a drone, its slot number as text.
    /// </summary>
    public string Character;
    public string ShipName;
    public int ObjectId;
    public double X;
    public double Y;
    public bool IsWarping { get; set; }
}
