/*
 * Drives the character-creation screen: a story panel that collects name, class and portrait step
 * by step, then a result panel from which the new character is sent to the login server.
 * SetDefaultInit must be called before the screen is shown; it resets the choices, starts the
 * story at step 1 and redraws both panels. NextStoryStep advances the step, checking the name
 * before leaving step 1, and once past step 5 SetStoryStep switches to the result panel. Update
 * polls the static flags IsFailedCharacterCreate and LoginUIViewLogic.NewStateIsSelectCharacter to
 * show an error alert or move to the character selection menu. The name lives in two input fields,
 * and Validation copies the story field into the main one.
 */
using SqlAdapter;
using UnityEngine;
using UnityEngine.UI;

internal class CreateCharacterUIViewLogic : BaseUIViewLogic
{
    [SerializeField]
    private GameObject _resultCreatingPanel;
    [SerializeField]
    private GameObject _startStoryPanel;
    [SerializeField]
    private InputField _nameInputField;
    [SerializeField]
    private Image _portraitImage;
    [SerializeField]
    private Image _classIcon;
    [SerializeField]
    private Text _classInfo;
    [SerializeField]
    private Text _backButtonText;
    [SerializeField]
    private Text _storyStepText;
    //шаг с именем
    [SerializeField]
    private InputField _nameInputFieldStory;
    [SerializeField]
    private Image _portraitImageStory;
    [SerializeField]
    private Text _classInfoStory;
    //расположение картинок
    [SerializeField]
    private GameObject _stepWithNameInput;
    [SerializeField]
    private GameObject _stepWithAvatarSelect;
    [SerializeField]
    private GameObject _stepWithSelectClass;

    /// <summary>
    /// Portrait id shown and sent to the server, kept in 1..22 by NextAvatar.
    /// </summary>
    private int _portraitNumber = 1;
    /// <summary>
    /// Current story step; 1 to 5 are story pages, and any higher value means the story is done.
    /// </summary>
    private int _storyStep = 0;
    /// <summary>
    /// Start class index, kept in 0..6 by NextClass and mapped to an icon by
    /// GetClassImageNameByClassIndex.
    /// </summary>
    private int _startClass = 0;
    /// <summary>
    /// Static flag raised outside this class; Update clears it and shows one alert per raise.
    /// </summary>
    internal static bool IsFailedCharacterCreate = false;
    /// <summary>
    /// Decides whether Back quits the application or returns to character selection.
    /// </summary>
    private bool _isFirstCharacter;
    private CreateCharacterState _panelState;

    private void OnEnable()
    {
        // A missing reference disables the component so Update does not run; only these four
        // fields are checked.
        if (_nameInputField == null)
        {
            Debug.Log("_nameInputField is not set.");
            enabled = false;
        }
        if (_portraitImage == null)
        {
            Debug.Log("_portraitImage is not set.");
            enabled = false;
        }
        if (_classIcon == null)
        {
            Debug.Log("_classIcon is not set.");
            enabled = false;
        }
        if (_classInfo == null)
        {
            Debug.Log("_classInfo is not set.");
            enabled = false;
        }
    }

    /// <summary>
    /// вызывается перед показом формы создания персонажа
    /// </summary>
    internal void SetDefaultInit(bool isFirstCharacter)
    {
        _startClass = 0;
        _portraitNumber = 1;

        _nameInputField.text = string.Empty;
        _backButtonText.text = isFirstCharacter ? "Выход" : "Отмена";

        _nameInputFieldStory.text  = string.Empty;
        _storyStep = 1;
        _isFirstCharacter = isFirstCharacter;
        // The state was just set to StartStory, so the SetStoryStep call below runs on every call
        // of this method.
        _panelState = CreateCharacterState.StartStory;

        Debug.LogWarning("Antimatter включить мелодию");

        SetVisiblePanels();
        UpdateAvatarImage();
        UpdateClassInfo();
        if (_panelState == CreateCharacterState.StartStory)
        {
            SetStoryStep();
        }
    }

    private void Update()
    {
        // This redraws panels, portrait and class info, but not the story step text.
        if (NeedUpdate)
        {
            NeedUpdate = false;
            SetVisiblePanels();
            UpdateAvatarImage();
            UpdateClassInfo();
        }
        if (IsFailedCharacterCreate)
        {
            IsFailedCharacterCreate = false;
            MainController.AlertList.Add(new AlertData() {Title = "Ошибка создания персонажа.", Text = "Скорее всего имя персонажа занято." });
        }
        // The flag is reset before switching, so the switch to the selection menu happens once per
        // raise.
        if (LoginUIViewLogic.NewStateIsSelectCharacter)
        {
            LoginUIViewLogic.NewStateIsSelectCharacter = false;
            MainController.GameState = GameStateEnum.SelectCharacterMenu;
            ViewGlobalController.CloseCurrentAndOpenNewUI(ViewGlobalController.CurrentView, ViewGlobalController.SelectCharacterView);
        }
    }

    #region UI events

    public void CreateCharacter()
    {
        // Validation first overwrites the main name field with the story field, so the name sent
        // is the one typed in the story.
        if (Validation())
        {
            MainController.LoginClient.send(CommandEnum.CharСreation, new SqlAdapter.CreateCharacter()
            {
                CharacterName = _nameInputField.text,
                AvatarId = _portraitNumber,
                StartClass = _startClass
            });
        }
    }

    private enum CreateCharacterState
    {
        StartStory,
        ResultPanel
    }

    public void NextStoryStep()
    {
        // Only step 1 is gated: with the name "Al" Validation fails and the step stays 1; with
        // "Ace" it becomes 2.
        if (_storyStep == 1 && !Validation())
        {
            return;
        }
        // Going from step 5 to 6 makes SetStoryStep switch to the result panel.
        _storyStep++;
        SetStoryStep();
    }

    public void Back()
    {
        if (_isFirstCharacter)
        {
            // For a first character Back exits through Quit; otherwise the selection view replaces
            // the current one.
            Quit();
        }
        else
        {
            ViewGlobalController.CloseCurrentAndOpenNewUI(ViewGlobalController.CurrentView, ViewGlobalController.SelectCharacterView);
        }
    }

    public void GetRandomName()
    {              
        _nameInputField.text = TextHelper.GetNewName();
        // The name is written to both fields, so the copy from the story field in Validation keeps
        // it.
        _nameInputFieldStory.text = _nameInputField.text;
    }

    public void NextAvatar(bool isNextAvatar)
    {
        // At 22 moving forward gives 23, which wraps to 1; at 1 moving back gives 0, which wraps
        // to 22.
        _portraitNumber = isNextAvatar ? _portraitNumber + 1 : _portraitNumber - 1;
        if (_portraitNumber < 1)
        {
            _portraitNumber = 22;
        }
        else if (_portraitNumber > 22)
        {
            _portraitNumber = 1;
        }
        UpdateAvatarImage();
    }

    public void NextClass(bool isNextClass)
    {
        // At 6 moving forward wraps to 0; at 0 moving back wraps to 6.
        _startClass = isNextClass ? _startClass + 1 : _startClass - 1;
        if (_startClass < 0)
        {
            _startClass = 6;
        }
        else if (_startClass > 6)
        {
            _startClass = 0;
        }
        UpdateClassInfo();
    }

    #endregion

    private void SetVisiblePanels()
    {
        // Exactly one of the two panels is active at a time.
        _resultCreatingPanel.SetActive(_panelState == CreateCharacterState.ResultPanel);
        _startStoryPanel.SetActive(_panelState == CreateCharacterState.StartStory);
    }

    private void UpdateAvatarImage()
    {
        SpriteHelper.LoadPicture(SpriteTypeEnum.Portrait, _portraitNumber, _portraitImage);
        SpriteHelper.LoadPicture(SpriteTypeEnum.Portrait, _portraitNumber, _portraitImageStory);
    }

    private void UpdateClassInfo()
    {
        // For example class 3 loads the "LaserWeapon" equipment sprite as its icon.
        SpriteHelper.LoadPicture(SpriteTypeEnum.Equipment, GetClassImageNameByClassIndex(_startClass), _classIcon);
        _classInfo.text = TextHelper.GetClassText(_startClass, true);
        _classInfoStory.text = TextHelper.GetClassText(_startClass, true);
    }

    private string GetClassImageNameByClassIndex(int classIndex)
    {
        switch (classIndex)
        {
            case 0:
                return "SkillBook";
            case 1:
                return "Armor";
            case 2:
                return "CargoRigSlot";
            case 3:
                return "LaserWeapon";
            case 4:
                return "CargoSlot";
            case 5:
                return "MinerLaser";
            case 6:
                return "WreckAnalyzer";
            // An out-of-range index gets the same icon as class 0.
            default:
                return "SkillBook";
        }
    }

    private bool Validation()
    {
        // The story field is the source of truth: anything typed only in the main field is
        // replaced here.
        _nameInputField.text = _nameInputFieldStory.text;
        if (string.IsNullOrEmpty(_nameInputField.text))
        {
            // The alert gets an error title only on the result panel; during the story the title
            // is empty.
            MainController.AlertList.Add(new AlertData() { Title = _panelState == CreateCharacterState.ResultPanel ? "Ошибка создания персонажа." : string.Empty, Text = "Введите имя персонажа." });
            return false;
        }
        else if (_nameInputField.text.Length < 3)
        {
            MainController.AlertList.Add(new AlertData() { Title = _panelState == CreateCharacterState.ResultPanel ? "Ошибка создания персонажа." : string.Empty, Text = "Имя персонажа должно быть длиннее 3ех символов." });
            return false;
        }
        return true;
    }

    private void SetStoryStep()
    {
        _storyStepText.text = TextHelper.GetStartStoryText(_storyStep);
        // Step 1 shows the name input, step 2 the class choice and step 4 the portrait choice;
        // steps 3 and 5 show text only.
        _stepWithNameInput.SetActive(_storyStep == 1);
        _stepWithSelectClass.SetActive(_storyStep == 2);
        _stepWithAvatarSelect.SetActive(_storyStep == 4);

        switch (_storyStep)
        {
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
                _storyStepText.text = TextHelper.GetStartStoryText(_storyStep);
                break;
            // Any step outside 1..5 clears the text and switches to the result panel.
            default:
                _storyStepText.text = string.Empty;
                _panelState = CreateCharacterState.ResultPanel;
                SetVisiblePanels();
                break;
        }
    }

    private void Quit()
    {
        MainObjectScript.Exit();
    }
}
