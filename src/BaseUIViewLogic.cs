using UnityEngine;

/// <summary>
/// Base of every view: a redraw request that other code sets and the view's own Update clears,
/// and showing or hiding the view's object.
/// </summary>
internal class BaseUIViewLogic : MonoBehaviour
{
    public bool NeedUpdate { get; set; }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }
}
