/*
 * Finds an item by its name and supplies the current server time or a converted one.
 */
using System;

namespace SqlAdapter
{
    public interface IDataSource
    {
        Item GetItemByItemName(string itemName);
        DateTime GetCurrentServerTime();
        DateTime GetServerTime(DateTime dateTimeForConvert);
    }
}
