/*
 * Two values, the penalty as 0 and the bonus as 1.
 */
namespace SqlAdapter
{
    public enum PenaltyAndBonusType
    {
        ContainerAroundStationPenalty,
        ContainerAroundStationBonus
    }
}
