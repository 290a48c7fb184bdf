/*
 * Four mission kinds; OtherMission is 0 and so the default value.
 */
namespace SqlAdapter
{
    public enum MissionType
    {
        OtherMission,
        DeliveryMission,
        GetFromAnySource,
        Passenger
    }
}
