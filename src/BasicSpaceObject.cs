using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every object in space: its data, what it does on enable and each frame, and the
/// functions it offers while selected.
/// </summary>
internal class BasicSpaceObject : MonoBehaviour
{
    /// <summary>
    /// The object's data (it has the Id).
    /// </summary>
    internal SqlAdapter.BaseInstanceSpaceObject ThisObject;

    /// <summary>
    /// The functions offered while the object is selected.
    /// </summary>
    internal virtual List<FunctionTypeEnum> GetAvailableFunctions()
    {
        return new List<FunctionTypeEnum> { FunctionTypeEnum.Unselect };
    }

    protected void BaseOnEnable()
    {
    }

    protected void BaseUpdate()
    {
    }
}
