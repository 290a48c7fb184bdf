/*
 * Holds what identifies a targeted object (its type, owning character, ship, station or object id)
 * along with the lock's state, number and start and finish times.
 */
using System;

namespace SqlAdapter
{
    /// <summary>
    /// A targeted object and the state of the lock on it.
    /// </summary>
    public class Target
    {
        public SpaceObjectType TargetType;
        public TargetState TargetState;
        public string CharacterName;
        public string ShipName;
        public string StationName;
        public int ObjectId;
        public int ViewType;
        public int TargetNumber;
        public DateTime TargetingStartTime;
        public DateTime TargetingFinishTime;

        public Target()
        {
        }

        /// <summary>
        /// Only the identity fields are set here; TargetState, ViewType, TargetNumber and both
        /// targeting times keep their default values until set.
        /// </summary>
        public Target(SpaceObjectType targetType, string characterName, string shipName, string stationName, int objectId)
        {
            TargetType = targetType;
            CharacterName = characterName;
            ShipName = shipName;
            StationName = stationName;
            ObjectId = objectId;
        }
    }
}
