using UnityEngine;

/// <summary>
/// A manoeuvring thruster of a ship or drone; shown while it moves.
/// </summary>
internal class Thruster : MonoBehaviour
{
}
