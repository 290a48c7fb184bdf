/*
 * Holds the client's state for one ship. The constructor takes the pilot and position from a
 * character and starts the movement at rest. ReCalculateValues copies a received ship and works
 * out the shield and armor maxima from the static values and the fitted equipment. It can be
 * called again with later ship data; given a null ship, it only makes sure the equipment list and
 * the current values are not null. GetCooldownProgress is a static helper that returns the part of
 * a timed interval still left.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The model of a ship in the location: its pilot, ids, equipment, current values, maxima and
/// movement.
/// </summary>
internal class ShipBasic
{
    public string CharacterName { get; set; }
    public string ShipName;
    public bool IsCurrentPlayer;
    public bool IsBot;
    public int ViewType;
    public int ShipId;
    public string ShipType;
    public int HangarNumber { get; set; }
    public int StandingForPlayer { get; set; }
    public bool InStation { get; set; }
    public float CurrentX { get; set; }
    public float CurrentY { get; set; }
    public float ShieldMax;
    public float ArmorMax;
    public ShipScriptStateEnum ShipScriptState { get; set; }
    public MoveInfo Move = new MoveInfo();
    public SqlAdapter.ShipCurrentValues ShipCurrentValues { get; set; }
    public List<SqlAdapter.ShipEquipment> UserShipEquipment { get; set; }

    public ShipBasic(SqlAdapter.Ship ship, SqlAdapter.Character character, bool isBot = false)
    {
        CharacterName = character.Name;
        IsBot = isBot;
        // Only a non-bot whose name matches the logged-in character's name counts as the player's
        // own ship; with no current character this is false.
        IsCurrentPlayer = !isBot && MainDataModel.CurrentCharacter != null && MainDataModel.CurrentCharacter.Name == character.Name;
        InStation = character.InStation;
        CurrentX = (float)character.X;
        CurrentY = (float)character.Y;
        // The destination is set equal to the current position, so the ship starts without moving.
        Move.CurrentParameter.CurrentPosition = new PointD(character.X, character.Y);
        Move.CurrentParameter.DestPosition = new PointD(character.X, character.Y);
        ReCalculateValues(ship);
    }

    /// <summary>
    /// Applies a received ship to the model.
    /// </summary>
    public void ReCalculateValues(SqlAdapter.Ship ship)
    {
        if (ship == null)
        {
            UserShipEquipment = UserShipEquipment ?? new List<SqlAdapter.ShipEquipment>();
            ShipCurrentValues = ShipCurrentValues ?? new SqlAdapter.ShipCurrentValues { CharacterName = CharacterName };
            return;
        }
        ShipName = ship.ShipName;
        ShipId = ship.ShipId;
        ShipType = ship.ShipType;
        ViewType = ship.ViewType;
        HangarNumber = ship.HangarNumber;
        UserShipEquipment = ship.UserShipEquipment ?? new List<SqlAdapter.ShipEquipment>();
        // Received current values are used first, then the ones already held; only when neither
        // exists are new values made with the pilot and ship names.
        ShipCurrentValues = ship.ShipCurrentValues ?? ShipCurrentValues
            ?? new SqlAdapter.ShipCurrentValues { CharacterName = CharacterName, ShipName = ShipName };
        ShieldMax = SqlAdapter.StaticValues.GetMaxShield(UserShipEquipment);
        ArmorMax = SqlAdapter.StaticValues.GetMaxArmor(ShipType, UserShipEquipment);
    }

    /// <summary>
    /// The part of the time from start to finish that is still ahead: 1 at start, 0 once done.
    /// </summary>
    public static float GetCooldownProgress(DateTime start, DateTime finish, bool useServerTime)
    {
        var now = useServerTime ? SqlAdapter.DataSource.Source.GetCurrentServerTime() : DateTime.Now;
        var total = (finish - start).TotalSeconds;
        // An interval of zero or less, or a time at or past the finish, counts as finished.
        if (total <= 0 || now >= finish)
        {
            return 0f;
        }
        if (now <= start)
        {
            return 1f;
        }
        // With a 10 s interval of which 4 s have passed, (10 - 4) / 10 gives 0.6.
        return (float)((finish - now).TotalSeconds / total);
    }
}
