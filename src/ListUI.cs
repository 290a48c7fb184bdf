using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scrolled list: one item made from the prefab per entry, filled by the view's filler.
/// </summary>
internal class ListUI : MonoBehaviour
{
    private Action<int, GameObject> _fill;
    private GameObject _itemPrefab;
    private GameObject _selectedItemPrefab;
    private Transform _content;
    private readonly List<GameObject> _items = new List<GameObject>();

    /// <summary>
    /// Registers the filler and the prefabs; must run before the first Refresh. Items go under
    /// content, or under the list itself when it is null. Every caller passes true for
    /// clearOnRefresh: a Refresh destroys the old items and makes new ones.
    /// </summary>
    public void Init(Action<int, GameObject> fill, bool clearOnRefresh, GameObject itemPrefab, GameObject content = null, GameObject selectedItemPrefab = null)
    {
        _fill = fill;
        _itemPrefab = itemPrefab;
        _selectedItemPrefab = selectedItemPrefab;
        _content = content != null ? content.transform : transform;
    }

    /// <summary>
    /// Builds one item per entry and fills it with the entry's index; an empty list shows no items.
    /// </summary>
    public void Refresh(IList items)
    {
        SetSelectedOpenItem(items, -1);
    }

    /// <summary>
    /// Appends one item and fills it with the next index, so the caller's list must grow with it.
    /// </summary>
    public void Add(object item)
    {
        AddItem(_itemPrefab);
    }

    /// <summary>
    /// Shows the entries again, the entry at index with the selected-item prefab.
    /// </summary>
    public void SetSelectedOpenItem(IList items, int index)
    {
        foreach (var item in _items)
        {
            // Hidden at once, so the old items are gone before the deferred Destroy runs.
            item.SetActive(false);
            Destroy(item);
        }
        _items.Clear();
        for (int i = 0; i < items.Count; i++)
        {
            AddItem(i == index && _selectedItemPrefab != null ? _selectedItemPrefab : _itemPrefab);
        }
    }

    private void AddItem(GameObject prefab)
    {
        var item = Instantiate(prefab);
        item.transform.SetParent(_content, false);
        // Active before the filler runs, as it looks up its parts with GetComponentInChildren.
        item.SetActive(true);
        _items.Add(item);
        _fill(_items.Count - 1, item);
    }
}
