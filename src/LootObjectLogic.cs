/*
 * Space object that offers only the unselect and loot actions.
 */
using System.Collections.Generic;
using UnityEngine;

internal class LootObjectLogic : BasicSpaceObject
{
    internal override List<FunctionTypeEnum> GetAvailableFunctions()
    {
        List<FunctionTypeEnum> functionsList = new List<FunctionTypeEnum>(); 
        functionsList.Add(FunctionTypeEnum.Unselect);
        functionsList.Add(FunctionTypeEnum.Loot);
        return functionsList;
    }
}
