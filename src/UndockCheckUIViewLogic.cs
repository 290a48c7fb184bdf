using System.Collections.Generic;

/// <summary>
/// The view of the reasons why the ship cannot undock.
/// </summary>
internal class UndockCheckUIViewLogic : BaseUIViewLogic
{
    internal static List<SqlAdapter.UndockCheck> UndockCheckList = new List<SqlAdapter.UndockCheck>();
}
