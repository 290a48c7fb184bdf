/*
 * Shows a conversation with an NPC: portrait and details, the NPC's text, and a list of reply
 * phrases, with a loading panel covering the view while the server answers. Two flags drive
 * Update: NeedUpdate rebuilds the phrase list from MainDataModel.CurrentDialog and blanks the NPC
 * block, and NeedUpdateDialog reads the same dialog to fill the NPC block, end the dialog or ask
 * the server for an event check. Choosing a phrase shows the loading panel and sends only the
 * phrase index, after which the view waits for a flag to be raised. Neither flag is set to true
 * within this class.
 */
using SqlAdapter;
using UnityEngine;
using UnityEngine.UI;

internal class DialogUIViewLogic : BaseUIViewLogic
{
    [SerializeField]
    private Image _currentContactImage;
    [SerializeField]
    private Text _currentContactInfo;
    [SerializeField]
    private Text _npcPhraseText;
    [SerializeField]
    private ListUI _scrollView;
    [SerializeField]
    private GameObject _listItemPrefab;

    [SerializeField]
    private GameObject _loadingPanel;

    internal void SetLoadingPanel(bool visible)
    {
        _loadingPanel.SetActive(visible);
    }

    /// <summary>
    /// Update clears this before acting, so each raise is handled once.
    /// </summary>
    internal bool NeedUpdateDialog;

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

    // Use this for initialization
    private void Start()
    {
        // The view starts blank with the loading panel shown until dialog data arrives.
        _currentContactImage.gameObject.SetActive(false);
        _currentContactInfo.text = string.Empty;
        _npcPhraseText.text = string.Empty;
        _scrollView.Init(SetDialogItemData, true, _listItemPrefab.gameObject);
        SetLoadingPanel(true);
    }

    // Update is called once per frame
    private void Update()
    {
        // NeedUpdate is handled before NeedUpdateDialog, so when both are raised in one frame the
        // NPC block is blanked first and then refilled by SetNpc.
        if (NeedUpdate)
        {
            NeedUpdate = false;
            if (MainDataModel.CurrentDialog != null)
            {
                // The Phrases list sets the row count, and SetDialogItemData reads the same list
                // by index.
                _scrollView.Refresh(MainDataModel.CurrentDialog.Phrases);
            }
            _currentContactImage.gameObject.SetActive(false);
            _currentContactInfo.text = string.Empty;
            _npcPhraseText.text = string.Empty;
        }

        if (NeedUpdateDialog)
        {
            NeedUpdateDialog = false;
            // A null dialog closes the view.
            if (MainDataModel.CurrentDialog == null)
            {
                ClearNpcBlock();
                EndOfDialog();
                return;
            }
            //ValueCapture; BB - это конец диалога, ожидание ответа от сервера и установка данных из него.
            if (MainDataModel.CurrentDialog.NodeName == "BB") 
            {
                ClearNpcBlock();
                SetLoadingPanel(true);
                // The status is set before the request is sent.
                MainDataModel.CheckNewDialogEventStatus = MainDataModel.CheckDialogEventStatus.SendedToServer;
                MainController.AppServerClient.send(CommandEnum.CheckStationEventsAfterDocking, string.Empty);
            }
            else
            {
                // With no phrases the NPC block is cleared and the loading panel is left as it
                // was.
                if (MainDataModel.CurrentDialog.Phrases.Count > 0)
                {
                    //устанавливаем данные NPC и дайджест сообщения от него
                    SetNpc();
                    SetLoadingPanel(false);
                }
                else
                {
                    ClearNpcBlock();
                }
            }
        }
    }

    private void SetDialogItemData(int index, GameObject listUIItem)
    {
        var dialogItemButton = listUIItem.GetComponentInChildren<Button>();
        if (dialogItemButton == null)
        {
            Debug.LogError("dialogItemButton not found");
            return;
        }

        dialogItemButton.GetComponentInChildren<Text>().text = TextHelper.GetDialogTextById(MainDataModel.CurrentDialog.Phrases[index]);
        // The lambda captures this row's index, which PhraseSelect sends to the server as the
        // chosen phrase.
        dialogItemButton.onClick.AddListener(() => PhraseSelect(index));
    }

    private void ClearNpcBlock()
    {
        _currentContactInfo.text = string.Empty;
        _currentContactImage.gameObject.SetActive(false);
        // A placeholder sprite is loaded into the hidden image.
        SpriteHelper.LoadPicture(SpriteTypeEnum.Equipment, "EquipmentIconNotFound", _currentContactImage);
    }

    /// <summary>
    /// Конец диалога, закрываем UI
    /// </summary>
    private void EndOfDialog()
    {
        // Inside a station the docked view replaces the current one; elsewhere the current view is
        // closed. The fast panel is reset in both cases.
        if (MainDataModel.CurrentCharacter.InStation)
        {
            ViewGlobalController.CloseCurrentAndOpenNewUI(ViewGlobalController.CurrentView, ViewGlobalController.StationOnlyDockView);
        }
        else
        {
            ViewGlobalController.CloseView();
        }
        FastPanelUIViewLogic.SetNotActiveStatusForFastUI();
        ViewGlobalController.FastPanelView.NeedUpdate = true;
    }

    private void SetNpc()
    {
        var mission = MainDataModel.CurrentDialog.CurrentMission;
        // With no node text ids the NPC text is the mission summary; without a mission it logs and
        // returns, leaving the contact details unset.
        if (MainDataModel.CurrentDialog.CurrentNodeTextId.Count == 0)
        {
            if (mission == null)
            {
                Debug.LogError("missionInfo = null");
                return;
            }
            _npcPhraseText.text = TextHelper.GetMissionInfoText(mission);
        }
        else
        {
            _npcPhraseText.text = string.Empty;
            for (int i = 0; i < MainDataModel.CurrentDialog.CurrentNodeTextId.Count; i++)
            {
                var item = MainDataModel.CurrentDialog.CurrentNodeTextId[i];
                // Formatted entries are filled with mission data and need a mission; returning
                // midway keeps the partial text and skips the contact details.
                if (TextHelper.IsStringWithFormat(item))
                {
                    if (mission == null)
                    {
                        Debug.LogError("missionInfo = null");
                        return;
                    }
                    // A newline goes only before a formatted entry that is not first; plain
                    // entries are appended directly. Ids [plain A, formatted B] give "A", a
                    // newline, then B's text; [formatted B, plain A] give B's text immediately
                    // followed by "A".
                    if (i > 0)
                    {
                        _npcPhraseText.text += "\n";
                    }
                    _npcPhraseText.text += MissionHelper.GetMissionTagText(item, TextHelper.GetDialogTextById(item), mission);
                }
                else
                {
                    _npcPhraseText.text += TextHelper.GetDialogTextById(item);
                }
            }
        }
        
        // Three lines: name, corporation name and agent level.
        _currentContactInfo.text = "Имя: " + MainDataModel.CurrentDialog.NPC.Name + "\nКорпорация: " + MainDataModel.CurrentDialog.NPC.Corporation.Name + "\nУровень агента: " + MainDataModel.CurrentDialog.NPC.AgentLevel;
        _currentContactImage.gameObject.SetActive(true);
        SpriteHelper.LoadPicture(SpriteTypeEnum.Portrait, MainDataModel.CurrentDialog.NPC.AvatarId, _currentContactImage);
    }

    private void PhraseSelect(int index)
    {
        SetLoadingPanel(true);
        // The index is the phrase's position in CurrentDialog.Phrases.
        MainController.AppServerClient.send(CommandEnum.SelectDialogPhrase, index);
    }
}
