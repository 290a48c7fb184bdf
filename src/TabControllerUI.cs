using UnityEngine;

/// <summary>
/// Holds the tabs of a tabbed panel.
/// </summary>
internal class TabControllerUI : MonoBehaviour
{
}
