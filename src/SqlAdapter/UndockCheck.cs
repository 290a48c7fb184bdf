namespace SqlAdapter
{
    /// <summary>
    /// A reason why the ship cannot undock.
    /// </summary>
    public class UndockCheck
    {
    }
}
