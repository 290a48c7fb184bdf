using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The character selection view: the names of the account's characters; choosing one enters the
/// game with it.
/// </summary>
internal class SelectCharacterUIViewLogic : BaseUIViewLogic
{
    /// <summary>
    /// Index into MainDataModel.CharacterList; -1 means none.
    /// </summary>
    internal static int SelectedCharacterNumber = -1;

    [SerializeField]
    private ListUI _scrollView;
    [SerializeField]
    private Button _listItemPrefab;

    private void OnEnable()
    {
        if (_scrollView == null)
        {
            Debug.Log("_scrollView is not set.");
            enabled = false;
        }
        if (_listItemPrefab == null)
        {
            Debug.Log("_listItemPrefab is not set.");
            enabled = false;
        }
    }

    private void Start()
    {
        _scrollView.Init(SetItemData, true, _listItemPrefab.gameObject);
    }

    private void Update()
    {
        if (NeedUpdate)
        {
            NeedUpdate = false;
            _scrollView.Refresh(MainDataModel.CharacterList);
        }
    }

    /// <summary>
    /// An item is a button captioned with the character's name; pressing it chooses the character.
    /// </summary>
    private void SetItemData(int index, GameObject listUIItem)
    {
        listUIItem.GetComponentInChildren<Text>().text = MainDataModel.CharacterList[index].Name;
        listUIItem.GetComponent<Button>().onClick.AddListener(() => MainController.LoginClient.EnterGame(index));
    }
}
