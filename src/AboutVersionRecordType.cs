/// <summary>
/// Kind of a change in the version notes.
/// </summary>
public enum AboutVersionRecordType
{
    Plus,
    Update,
    Repair
}
