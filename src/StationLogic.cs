/// <summary>
/// The station of the location.
/// </summary>
internal class StationLogic : BasicSpaceObject
{
    internal SqlAdapter.Station ThisStation;
}
