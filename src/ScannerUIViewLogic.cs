using System.Collections.Generic;

/// <summary>
/// The scanner view: the entries marked for refresh.
/// </summary>
internal class ScannerUIViewLogic : BaseUIViewLogic
{
    internal readonly Dictionary<TypeOfScannerList, HashSet<string>> KeysForUpdate = new Dictionary<TypeOfScannerList, HashSet<string>>();

    /// <summary>
    /// Marks one entry of a list (an asteroid id) for refresh.
    /// </summary>
    public void OnlySetTypeAndKeyForUpdate(TypeOfScannerList type, string key)
    {
        lock (KeysForUpdate)
        {
            HashSet<string> keys;
            if (!KeysForUpdate.TryGetValue(type, out keys))
            {
                keys = new HashSet<string>();
                KeysForUpdate[type] = keys;
            }
            keys.Add(key);
        }
        NeedUpdate = true;
    }
}
