/*
 * Five contact categories numbered implicitly, from Pilots as 0 to MyContacts as 4.
 */
namespace SqlAdapter
{
    public enum ContactType
    {
        Pilots,
        Passengers,
        EmptyCabin,
        Agents,
        MyContacts
    }
}
