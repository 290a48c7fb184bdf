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
    private readonly List<GameObject> _items = new List<GameObject>();

    /// <summary>
    /// Registers the filler and the prefabs; must run before the first Refresh.
    /// </summary>
    public void Init(Action<int, GameObject> fill, bool clearOnRefresh, GameObject itemPrefab, GameObject parent = null, GameObject selectedItemPrefab = null)
    {
        _fill = fill;
        _itemPrefab = itemPrefab;
        _selectedItemPrefab = selectedItemPrefab;
    }

    internal List<GameObject> Items
    {
        get { return _items; }
    }

    /// <summary>
    /// Builds one item per entry and fills it with the entry's index.
    /// </summary>
    public void Refresh(IList items)
    {
        Clear();
        for (int i = 0; i < items.Count; i++)
        {
            AddItem(_itemPrefab, i);
        }
    }

    /// <summary>
    /// Appends one item and fills it with the next index.
    /// </summary>
    public void Add(object item)
    {
        AddItem(_itemPrefab, _items.Count);
    }

    /// <summary>
    /// Shows the entries again, entry index with the selected-item prefab.
    /// </summary>
    public void SetSelectedOpenItem(IList items, int index)
    {
        Clear();
        for (int i = 0; i < items.Count; i++)
        {
            AddItem(i == index && _selectedItemPrefab != null ? _selectedItemPrefab : _itemPrefab, i);
        }
    }

    private void Clear()
    {
        foreach (var item in _items)
        {
            Destroy(item);
        }
        _items.Clear();
    }

    private void AddItem(GameObject prefab, int index)
    {
        var item = Instantiate(prefab);
        item.transform.SetParent(transform, false);
        item.SetActive(true);
        _items.Add(item);
        _fill(index, item);
    }
}
