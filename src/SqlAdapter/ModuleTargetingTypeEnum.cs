/*
 * Empty is 0 and the default; DamageToTarget is 1 and SupportToTarget is 2.
 */
namespace SqlAdapter
{
    public enum ModuleTargetingTypeEnum
    {
        Empty,
        DamageToTarget,
        SupportToTarget,
    }
}
