/*
 * Builds a ranked list of vote options from MainDataModel.VotingList and sends votes with the
 * FeedBack command through LoginClient. Each feedback text carrying the VOTE marker is split into
 * option text, sprite type and sprite name. Entries are grouped by option text, with a count and a
 * flag for whether the logged-in user voted. InitVotingPanel binds _scrollView to
 * SetVotingItemData once and must run before the list is shown. After that, setting NeedUpdate
 * rebuilds the list on the next Update.
 */
using System.Collections.Generic;
using System.Linq;
using SqlAdapter;
using UnityEngine;
using UnityEngine.UI;

class VotingUI : BaseUIViewLogic, IAlertUI
{
    [SerializeField]
    ListUI _scrollView;

    [SerializeField]
    VoitingItemUI _listItemPrefab;

    [SerializeField]
    private Button _updateVoitingButton;

    private bool _isFirstInit = true;

    /// <summary>
    /// Rows in display order. SetVotingItemData and Click index into it, so it must match the list
    /// last passed to Refresh.
    /// </summary>
    private List<Voiting> _voiting = new List<Voiting>();

    /// <summary>
    /// Marker removed from incoming texts and put before outgoing votes; ICONTYPE separates the
    /// parts of a text.
    /// </summary>
    private const string VOTE = "#VOTE#";

    private const string ICONTYPE = "#";

    private const string ICONNAME = "#";

    /// <summary>
    /// The button stays hidden until UpdateList runs again, so only one request goes out while
    /// waiting.
    /// </summary>
    public void UpdateVotingButtonClick()
    {
        _updateVoitingButton.gameObject.SetActive(false);
        SendUpdateVotingCommand();
    }

    /// <summary>
    /// Sends the marker alone, whereas Click appends an option's text.
    /// </summary>
    public static void SendUpdateVotingCommand()
    {
        MainController.LoginClient.send(CommandEnum.FeedBack, VOTE);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Only the first call has any effect; later rebuilds go through NeedUpdate or UpdateList.
    /// </summary>
    internal void InitVotingPanel()
    {
        if (_isFirstInit)
        {
            _isFirstInit = false;
            StartInit();
            UpdateList();
        }
    }

    public void UpdateList()
    {
        _voiting = new List<Voiting>();
        foreach (Feedback item in MainDataModel.VotingList)
        {
            var fullText = item.Text.Replace(VOTE, string.Empty);
            // For example, "Faster ships#FastIcon#Dock" splits into the text "Faster ships", the
            // sprite type "FastIcon" and the sprite name "Dock". Later entries with the same text
            // only update the count and user flag, so their icon parts are not checked.
            var strs = fullText.Split(new string[1] { ICONTYPE }, System.StringSplitOptions.None);
            var text = strs[0];
            var voiting = _voiting.FirstOrDefault(v => v.Text == text);
            if (voiting == null)
            {
                // A malformed entry that would start a row is skipped; later entries still show.
                if (strs.Count() != 3)
                {
                    Debug.LogError("wrong voting text");
                    continue;
                }

                var spriteType = SpriteTypeEnum.FastIcon;
                try
                {
                    // Enum.Parse throws when the part is not a SpriteTypeEnum name, and the entry
                    // is then skipped.
                    spriteType = (SpriteTypeEnum)System.Enum.Parse(typeof(SpriteTypeEnum), strs[1]);
                }
                catch
                {
                    Debug.LogError("not found icon for voting");
                    continue;
                }

                voiting = new Voiting()
                {
                    SpriteType = spriteType,
                    SpriteName = strs[2],
                    Text = text,
                    Count = item.CharacterName == "BOT" ? 0 : 1,
                    IsCurrentUser = item.CharacterName == MainDataModel.Login.Name
                };
                _voiting.Add(voiting);
            }
            else
            {
                if (!voiting.IsCurrentUser && item.CharacterName == MainDataModel.Login.Name)
                {
                    voiting.IsCurrentUser = true;
                }

                if (item.CharacterName != "BOT")
                {
                    voiting.Count++;
                }
            }
        }

        // LINQ ordering is stable, so options with equal counts keep the order in which they first
        // appeared.
        _voiting = _voiting.OrderByDescending(r => r.Count).ToList();
        _scrollView.Refresh(_voiting);
        _updateVoitingButton.gameObject.SetActive(true);
    }

    void OnEnable()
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

        if (_updateVoitingButton == null)
        {
            Debug.Log("_updateVoitingButton is not set.");
            enabled = false;
        }
    }

    void StartInit()
    {
        _scrollView.Init(SetVotingItemData, true, _listItemPrefab.gameObject, null, null);
        _updateVoitingButton.gameObject.SetActive(false);
    }

    void Update()
    {
        if (NeedUpdate)
        {
            NeedUpdate = false;
            UpdateList();
        }
    }

    /// <summary>
    /// Fills one list row from _voiting[index]. No background call is made for rows with a count of
    /// 0.
    /// </summary>
    void SetVotingItemData(int index, GameObject listUIItem)
    {
        var voitingItemUI = listUIItem.GetComponent<VoitingItemUI>();
        if (voitingItemUI == null)
        {
            Debug.LogError("voitingItemUI not found");
            return;
        }

        voitingItemUI.CountText.text = _voiting[index].Count.ToString();
        voitingItemUI.CurrentText.text = _voiting[index].Text;
        SpriteHelper.LoadPicture(_voiting[index].SpriteType, _voiting[index].SpriteName, voitingItemUI.LogoImage);

        // The listeners of an earlier fill go first, so a reused item sends only its own vote.
        voitingItemUI.ItemButton.onClick.RemoveAllListeners();
        voitingItemUI.ItemButton.onClick.AddListener(() =>
        {
            Click(index);
        });

        if (_voiting[index].Count > 0)
        {
            if (_voiting[index].IsCurrentUser)
            {
                voitingItemUI.SetRatingBackgroundColor(true);
            }
            else
            {
                voitingItemUI.SetRatingBackgroundColorNew(true);
            }
        }
    }

    /// <summary>
    /// Clicking the option the user already voted for sends nothing.
    /// </summary>
    void Click(int index)
    {
        if (!_voiting[index].IsCurrentUser)
        {
            MainController.LoginClient.send(CommandEnum.FeedBack, VOTE + _voiting[index].Text);
        }
    }

    /// <summary>
    /// One vote option with its tally, its icon and whether the logged-in user chose it.
    /// </summary>
    public class Voiting
    {
        public int Count;
        public string Text;
        public bool IsCurrentUser;
        public SpriteTypeEnum SpriteType;
        public string SpriteName;
    }
}
