/*
 * Empty is 0, then Line1 through Line5 match their numbers 1 to 5.
 */
namespace SqlAdapter
{
    public enum ProductionLineType
    {
      Empty,
      Line1,
      Line2,
      Line3,
      Line4,
      Line5
    }
}
