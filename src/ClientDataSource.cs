using System;
using SqlAdapter;

/// <summary>
/// The client's data source: items from the static data, times on the server clock.
/// </summary>
internal class ClientDataSource : IDataSource
{
    public Item GetItemByItemName(string itemName)
    {
        return StaticValues.GetItemFromStaticData(itemName);
    }

    public DateTime GetCurrentServerTime()
    {
        return GetServerTime(DateTime.Now);
    }

    public DateTime GetServerTime(DateTime dateTimeForConvert)
    {
        return dateTimeForConvert + ServerTime.Offset;
    }
}
