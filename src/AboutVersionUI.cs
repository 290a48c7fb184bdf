/*
 * Shows a panel listing what changed in each game version, driven by the static AboutVersionInfo
 * list. InitAboutPanel runs once: it gives the scrolling list SetRatingItemData and the item
 * prefab, writes each version string onto its tab button, and shows the current version through
 * UpdateList. A tab click stores the tab index and calls UpdateList again, which retitles the
 * panel and hands that version's Records to the list. SetRatingItemData then fills one row per
 * record with a type icon, the record's own picture and its text. Tab i and entry i of
 * AboutVersionInfo always mean the same version.
 */
using SqlAdapter;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// окошко информации о последних версиях
/// </summary>
class AboutVersionUI : BaseUIViewLogic, IAlertUI
{
    [SerializeField] private Text _titleText;
    [SerializeField] private ListUI _scrollView;
    [SerializeField] private RatingItemUI _listItemPrefab;
    /// <summary>
    /// One Text per version tab, in the same order as AboutVersionInfo; InitAboutPanel writes the
    /// version string of entry i into element i, which is why OnEnable requires the two counts to
    /// match.
    /// </summary>
    [SerializeField] private List<Text> _tabButtonTextList;
    /// <summary>
    /// Starts at the last entry of AboutVersionInfo, so with the four entries below the panel opens
    /// on "0.3.1". It must stay within 0..Count-1 because every read indexes AboutVersionInfo with
    /// it. Close does not reset it, so reopening shows the last chosen tab.
    /// </summary>
    private int _currentVersionIndex = AboutVersionInfo.Count - 1;

    /// <summary>
    /// Checks the serialized references each time the component is enabled; no check returns early,
    /// so every missing reference is logged in one pass and any one of them leaves the component
    /// disabled.
    /// </summary>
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
        if (_titleText == null)
        {
            Debug.Log("_titleText is not set.");
            enabled = false;
        }
        if (_tabButtonTextList == null || _tabButtonTextList.Count != AboutVersionInfo.Count)
        {
            Debug.Log("_tabButtonTextList is not set.");
            enabled = false;
        }
    }

    /// <summary>
    /// Guards InitAboutPanel so the list setup and tab captions happen once per instance; nothing
    /// sets it back to true, so later calls do nothing.
    /// </summary>
    private bool _isFirstInit = true;

    /// <summary>
    /// вызывается при нажатии на кнопку таба текущей версии
    /// </summary>
    /// <param name="index"></param>
    public void TabButtonClick(int index)
    {
        // index is the tab's position in AboutVersionInfo; it is not range-checked here, and a
        // value outside 0..Count-1 makes UpdateList throw when it indexes the list.
        _currentVersionIndex = index;
        UpdateList();
    }

    /// <summary>
    /// метод для инициализации панели истории версий
    /// </summary>
    internal void InitAboutPanel()
    {
        if (_isFirstInit)
        {
            _isFirstInit = false;
            // The list receives the filler method and the prefab's GameObject before the first
            // Refresh in UpdateList; SetRatingItemData reads the index it receives as a position
            // in the Records list passed to Refresh.
            _scrollView.Init(SetRatingItemData, true, _listItemPrefab.gameObject);
            for (int i = 0; i < AboutVersionInfo.Count; i++)
            {
                // Captions are set by position, e.g. tab 0 shows "0.2.15" and tab 3 shows "0.3.1".
                _tabButtonTextList[i].text = AboutVersionInfo[i].Version;
            }
            UpdateList();
        }
    }

    /// <summary>
    /// обновление списка для вывода по index
    /// </summary>
    private void UpdateList()
    {
        // The title is a fixed prefix plus the version string, e.g. "Новое в версии 0.3.0" for
        // index 2.
        _titleText.text = $"Новое в версии {AboutVersionInfo[_currentVersionIndex].Version}";
        // Only the selected version's records are listed; switching tabs replaces them with
        // another version's records.
        _scrollView.Refresh(AboutVersionInfo[_currentVersionIndex].Records);
    }

    /// <summary>
    /// заполнение данных об истории версий
    /// </summary>
    /// <param name="index">индекс в списке</param>
    /// <param name="listUIItem">UI объекта в списке</param>
    private void SetRatingItemData(int index, GameObject listUIItem)
    {
        // Rows are built from the RatingItemUI prefab, so its avatar, logo and text slots are
        // reused for version records; a row without that component is logged and left unfilled.
        var ratingItemUI = listUIItem.GetComponent<RatingItemUI>();
        if (ratingItemUI == null)
        {
            Debug.LogError("ratingItemUI not found");
            return;
        }
        // Maps the record type to an icon name: Plus gives "Plus", Repair gives "Repair", and any
        // other type, such as Update, falls through to "ToTopLevel".
        var iconType = AboutVersionInfo[_currentVersionIndex].Records[index].RecordType == AboutVersionRecordType.Plus ? "Plus" :
            AboutVersionInfo[_currentVersionIndex].Records[index].RecordType == AboutVersionRecordType.Repair ? "Repair" : "ToTopLevel";
        // The type icon comes from the OtherIcon sprites and goes into the avatar slot, while the
        // record's own SpriteType and ImageName pick the picture for the logo slot.
        SpriteHelper.LoadPicture(SpriteTypeEnum.OtherIcon, iconType, ratingItemUI.AvatarImage);
        SpriteHelper.LoadPicture(AboutVersionInfo[_currentVersionIndex].Records[index].SpriteType, AboutVersionInfo[_currentVersionIndex].Records[index].ImageName, ratingItemUI.FractionLogoImage);
        ratingItemUI.RatingText.text = AboutVersionInfo[_currentVersionIndex].Records[index].Text;
    }

    /// <summary>
    /// закрыть экран
    /// </summary>
    public void Close()
    {
        // Only hides the panel; _isFirstInit and _currentVersionIndex keep their values, so a
        // later InitAboutPanel call does nothing and the last chosen version is still selected.
        gameObject.SetActive(false);
    }





    /// <summary>
    /// вся информация об истории версий
    /// </summary>
    internal static List<AboutVersion> AboutVersionInfo = new List<AboutVersion>()
    {
        new AboutVersion
        {
            // Entry order is tab order, and the last entry is the version the panel opens on.
            // Image names come from enum member names via ToString, so the sprite looked up is
            // named after the member, e.g. "Voting" for FastUIType.Voting.
            Version = "0.2.15",
            Records = new List<AboutVersionRecord>
            {
                new AboutVersionRecord("Встроенная голосовалка в разделе Персонажа.", SpriteTypeEnum.FastIcon, FastUIType.Voting.ToString(), AboutVersionRecordType.Plus),
                new AboutVersionRecord("Новый экран оборудования.", SpriteTypeEnum.FastIcon, FastUIType.Equipment.ToString(), AboutVersionRecordType.Plus),
                new AboutVersionRecord("Возможность заправки, ремонта брони и запуска с экрана информации о станции.", SpriteTypeEnum.FastIcon, FastUIType.Hangar.ToString(), AboutVersionRecordType.Plus),
                new AboutVersionRecord("Обновлен UI рынка (фон ячеек и отступы, некоторые правки для разных размеров экранов).", SpriteTypeEnum.FastIcon, FastUIType.Market.ToString(), AboutVersionRecordType.Update),
                new AboutVersionRecord("Баг с картинкой одного из типа новостей убран (не прогружалась).", SpriteTypeEnum.FastIcon, FastUIType.News.ToString(), AboutVersionRecordType.Repair),
                new AboutVersionRecord("Баг убран: есть момент в чате, когда пишешь сообщение и отправляешь его - то на секунду у тебя же появляется значок о новом сообщении.", SpriteTypeEnum.FastIcon, FastUIType.Chat.ToString(), AboutVersionRecordType.Repair),
                new AboutVersionRecord("При кликах на предупреждения при попытке вылета из ангара - открывается экран оборудования. Не открывался после обновления UI", SpriteTypeEnum.FastIcon, FastUIType.Equipment.ToString(), AboutVersionRecordType.Repair),
            }
        },
        new AboutVersion
        {
            Version = "0.2.15.1",
            Records = new List<AboutVersionRecord>
            {
                new AboutVersionRecord("Система прицеливания переработана: может быть только одна цель, но выбирается объект для цели без длительного процесса прицеливания.", SpriteTypeEnum.Equipment, ItemGroupEnum.Sensor.ToString(), AboutVersionRecordType.Plus),
                new AboutVersionRecord("Убран баг со скрытием данных о щитах на экране оборудования.", SpriteTypeEnum.FastIcon, FastUIType.Equipment.ToString(), AboutVersionRecordType.Repair),
                new AboutVersionRecord("Чистка объектов после прыжков.", SpriteTypeEnum.FastIcon, FastUIType.Maps.ToString(), AboutVersionRecordType.Repair),
            }
        },
        new AboutVersion
        {
            Version = "0.3.0",
            Records = new List<AboutVersionRecord>
            {
                new AboutVersionRecord("На рынке появились новые навыки, связанные с дронами и их контроллем.", SpriteTypeEnum.FastIcon, FastUIType.Skills.ToString(), AboutVersionRecordType.Plus),
                new AboutVersionRecord("На рынке появился предмет для управления дронами (запуск из трюма, возрат в трюм и указание целей): Модуль контроля дронов.", SpriteTypeEnum.Equipment, ItemGroupEnum.DronesController.ToString(), AboutVersionRecordType.Plus),
                new AboutVersionRecord("На рынке появился первый боевой дрон: Легкий боевой лазерный дрон.", SpriteTypeEnum.Equipment, ItemGroupEnum.LightLaserDrone.ToString(), AboutVersionRecordType.Plus),
                new AboutVersionRecord("Обновил работу фильтра по дронам в радарном списке объектов.", SpriteTypeEnum.Equipment, ItemGroupEnum.Sensor.ToString(), AboutVersionRecordType.Plus),
                new AboutVersionRecord("Новая экономическая и производственная система на станциях.", SpriteTypeEnum.FastIcon, FastUIType.Production.ToString(), AboutVersionRecordType.Plus),
                new AboutVersionRecord("Выбор дрона для запуска из трюма при нажатии на выключенный дрон-контроллер.", SpriteTypeEnum.Equipment, ItemGroupEnum.LightLaserDrone.ToString(), AboutVersionRecordType.Plus),
                new AboutVersionRecord("Рейтинг будет полностью скрывать игроков, которых не было более 30 дней.", SpriteTypeEnum.FastIcon, FastUIType.Rating.ToString(), AboutVersionRecordType.Update),
                new AboutVersionRecord("Пункты для голосования теперь сортируются по количеству текущих голосов.", SpriteTypeEnum.FastIcon, FastUIType.Voting.ToString(), AboutVersionRecordType.Update),
                new AboutVersionRecord("Навигационные маяки только в локациях звезд.", SpriteTypeEnum.FastIcon, FastUIType.Maps.ToString(), AboutVersionRecordType.Update),
                new AboutVersionRecord("Иконку двигателей изменил.", SpriteTypeEnum.Equipment, ItemGroupEnum.Drive.ToString(), AboutVersionRecordType.Update),
                new AboutVersionRecord("Если не установлено какое-то обязательное оборудование - раздел типов слотов отмечается серым цветом с крестиком.", SpriteTypeEnum.FastIcon, FastUIType.Equipment.ToString(), AboutVersionRecordType.Update),
                new AboutVersionRecord("Небольшое обновление UI в космосе.", SpriteTypeEnum.FastIcon, FastUIType.Equipment.ToString(), AboutVersionRecordType.Update),
                new AboutVersionRecord("Убрана ошибка инициации оборудования на стартовом корабле.", SpriteTypeEnum.FastIcon, FastUIType.Equipment.ToString(), AboutVersionRecordType.Repair),
                new AboutVersionRecord("Убрана ошибка инициации трюма у ботов.", SpriteTypeEnum.FastIcon, FastUIType.Cargo.ToString(), AboutVersionRecordType.Repair),
                new AboutVersionRecord("Убрана ошибка просвечивания меток объектов сквозь UI.", SpriteTypeEnum.FastIcon, FastUIType.Cargo.ToString(), AboutVersionRecordType.Repair),
                new AboutVersionRecord("Убрана ошибка получения данных о трюме для старта в космосе.", SpriteTypeEnum.FastIcon, FastUIType.Cargo.ToString(), AboutVersionRecordType.Repair),
                new AboutVersionRecord("Убрана ошибка отображения надписи о ненайденных предметах, когда предметы были.", SpriteTypeEnum.FastIcon, FastUIType.Cargo.ToString(), AboutVersionRecordType.Repair),
                new AboutVersionRecord("Убрана ошибка с обновлением отображения UI включенных модулей и статичных кнопок на панели действий корабля.", SpriteTypeEnum.FastIcon, FastUIType.Cargo.ToString(), AboutVersionRecordType.Repair),
            }
        },
        new AboutVersion
        {
            Version = "0.3.1",
            Records = new List<AboutVersionRecord>
            {
                new AboutVersionRecord("Теперь достаточно одного модуля дрон-контролля для всех дронов. При клике на модуль дрон-контролля на панели в космосе - открывается экран управления дронами.", SpriteTypeEnum.Equipment, ItemGroupEnum.LightLaserDrone.ToString(), AboutVersionRecordType.Update),
                new AboutVersionRecord("Голосование перенесено на экран выбора персонажа.", SpriteTypeEnum.FastIcon, FastUIType.Voting.ToString(), AboutVersionRecordType.Update),
                new AboutVersionRecord("В списке истории правок версий теперь видно информацию по четырем версиям (текущая + 3 предыдущие).", SpriteTypeEnum.FastIcon, FastUIType.Voting.ToString(), AboutVersionRecordType.Update),
                new AboutVersionRecord("Небольшие изменения в иконках.", SpriteTypeEnum.FastIcon, FastUIType.Voting.ToString(), AboutVersionRecordType.Update),
                new AboutVersionRecord("Серверный фикс критичный.", SpriteTypeEnum.FastIcon, FastUIType.Equipment.ToString(), AboutVersionRecordType.Repair),
            }
        },
    };
}

/// <summary>
/// версия со списком записей об истории версий
/// </summary>
public class AboutVersion
{
    /// <summary>
    /// Shown both on its tab button and in the panel title.
    /// </summary>
    public string Version;
    /// <summary>
    /// Each record becomes one row of the list, in list order.
    /// </summary>
    public List<AboutVersionRecord> Records;
}

/// <summary>
/// запись об истории версий
/// </summary>
public class AboutVersionRecord
{
    public string Text;
    /// <summary>
    /// SpriteType and ImageName are passed together to SpriteHelper.LoadPicture to fill the row's
    /// logo image.
    /// </summary>
    public SpriteTypeEnum SpriteType;
    public string ImageName;
    public AboutVersionRecordType RecordType;

    /// <summary>
    /// конструктор с полями
    /// </summary>
    /// <param name="text">информация о версии</param>
    /// <param name="spriteType">в каком каталоге искать иконку</param>
    /// <param name="imageName">имя иконки</param>
    /// <param name="recordType">Тип записи</param>
    public AboutVersionRecord(string text, SpriteTypeEnum spriteType, string imageName, AboutVersionRecordType recordType)
    {
	    Text = text;
	    SpriteType = spriteType;
	    ImageName = imageName;
	    RecordType = recordType;
    }
}
