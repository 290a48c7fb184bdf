/*
 * Phrase kinds numbered implicitly, from Empty as 0 to Exit as 17; the list and single forms for
 * starting, cancelling and finishing missions are separate values.
 */
namespace SqlAdapter
{
    public enum PhraseType
    {
        Empty,
        Root,
        Other,
        BackOnDialogTree,
        BackToRootOfDialogTree,
        StartMissionList,
        StartMission,
        StartMissionToMany,
        AcceptAndToRoot,
        CancelAndToRoot,
        CancelMissionList,
        CancelMission,
        FinishMissionList,
        FinishMission,
        AboutStation,
        News,
        AboutFraction,
        Exit
    }
}
