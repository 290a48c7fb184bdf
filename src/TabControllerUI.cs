using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the tabs of a tabbed panel and their title buttons (the same order): one tab is open at
/// a time, and the open one is opened again each time the panel shows.
/// </summary>
internal class TabControllerUI : MonoBehaviour
{
    [SerializeField] private List<TabUI> _tabs;
    [SerializeField] private List<TabTitleButton> _tabTitleButtons;

    private int _currentTabIndex;

    private void OnEnable()
    {
        if (_tabs == null || _tabs.Count == 0 || _tabTitleButtons == null || _tabTitleButtons.Count != _tabs.Count)
        {
            Debug.Log("_tabs is not set.");
            enabled = false;
            return;
        }
        TabButtonClick(_currentTabIndex);
    }

    /// <summary>
    /// вызывается при нажатии на кнопку таба
    /// </summary>
    public void TabButtonClick(int index)
    {
        _currentTabIndex = index;
        for (int i = 0; i < _tabs.Count; i++)
        {
            _tabTitleButtons[i].SetSelected(i == index);
            if (i != index)
            {
                _tabs[i].gameObject.SetActive(false);
            }
        }
        _tabs[index].InitTab(_tabTitleButtons[index]);
    }
}
