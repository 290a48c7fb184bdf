using UnityEngine;

/// <summary>
/// The title button of a tab.
/// </summary>
internal class TabTitleButton : MonoBehaviour
{
}
