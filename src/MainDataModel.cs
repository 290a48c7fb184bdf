/*
 * Holds the client's game model in static properties that the server clients fill and the views
 * and scripts read. Each list starts empty, so it can be enumerated before any data arrives. Each
 * frame MainObjectScript builds scene objects from Ships, Drones, Wrecks, Containers, Asteroids
 * and CurrentStation. It matches data to objects by reference, so swapping an element for a new
 * instance destroys its object and makes a new one.
 */
using System.Collections;
using System.Collections.Generic;
using SqlAdapter;

/// <summary>
/// The game model that the server clients keep in step and the views show.
/// </summary>
internal static class MainDataModel
{
    internal enum CheckDialogEventStatus
    {
        Empty,
        SendedToServer
    }

    /// <summary>
    /// MainObjectScript takes this ship once CreatePlayerShip is set and adds it to the ship
    /// objects apart from Ships.
    /// </summary>
    public static ShipBasic PlayerShip { get; set; }
    /// <summary>
    /// Entries whose CharacterName contains "#remove_#" are dropped on the next frame. Each entry
    /// needs a CharacterName, as that check calls Contains without a null test.
    /// </summary>
    public static List<ShipBasic> Ships { get; set; } = new List<ShipBasic>();
    public static List<ShipBasic> ShipsOnStation { get; set; } = new List<ShipBasic>();
    public static Character CurrentCharacter { get; set; }
    public static List<Character> CharacterList { get; set; } = new List<Character>();
    public static LoginData Login { get; set; } = new LoginData();
    public static int Wallet { get; set; }

    public static Target CurrentSelectedTarget { get; set; }
    /// <summary>
    /// The only station the scene shows. It is set to null when a new location loads while this
    /// station's object is shown.
    /// </summary>
    public static Station CurrentStation { get; set; }
    /// <summary>
    /// A null node makes the dialog view end the dialog instead of opening it.
    /// </summary>
    public static DialogNode CurrentDialog { get; set; }

    public static List<ChatMessage> MessageList { get; set; } = new List<ChatMessage>();
    public static IEnumerable VotingList { get; set; } = new List<Feedback>();
    public static List<UserSkill> UserSkills { get; set; } = new List<UserSkill>();
    public static List<LearningSkill> CurrentLearningUserSkills { get; set; } = new List<LearningSkill>();

    public static List<UserProductionScheme> UserProductionSchemes { get; set; } = new List<UserProductionScheme>();
    public static List<CurrentProduction> UserCurrentProduction { get; set; } = new List<CurrentProduction>();
    public static ProductionLine CurrentStationSelectedLinesByType { get; set; }

    public static List<Drone> Drones { get; set; } = new List<Drone>();
    public static List<Asteroid> Asteroids { get; set; } = new List<Asteroid>();
    /// <summary>
    /// MainPlayerController.WreckClear puts a new empty list here, so the next frame destroys every
    /// wreck object, and code still holding the old list keeps its old contents.
    /// </summary>
    public static List<Wreck> Wrecks { get; set; } = new List<Wreck>();
    public static List<Container> Containers { get; set; } = new List<Container>();
    public static Wreck CurrentSelectedForLootWreck { get; set; }
    public static Container CurrentSelectedForLootContainer { get; set; }

    public static List<CommonItem> CurrentCargo { get; set; } = new List<CommonItem>();
    public static List<CommonItem> CurrentStationStorage { get; set; } = new List<CommonItem>();
    public static List<Ship> CurrentHangar { get; set; } = new List<Ship>();
    public static List<Ship> ShipsOnAroundDock { get; set; } = new List<Ship>();

    public static List<Contact> Contacts { get; set; } = new List<Contact>();
    public static List<Contact> MyContactsList { get; set; } = new List<Contact>();
    public static List<Agent> AgentsOnStation { get; set; } = new List<Agent>();
    public static List<Rating> RatingList { get; set; } = new List<Rating>();
    public static List<MissionInfo> Missions { get; set; } = new List<MissionInfo>();
    public static List<Passenger> PassengersOnCabin { get; set; } = new List<Passenger>();
    public static List<Passenger> PassengersOnCapsulesOnCargo { get; set; } = new List<Passenger>();

    public static List<Market> MarketItems { get; set; } = new List<Market>();
    public static List<Market> MarketOrders { get; set; } = new List<Market>();
    public static List<Market> MarketCharacterGoods { get; set; } = new List<Market>();
    public static List<Market> MarketCharacterOrders { get; set; } = new List<Market>();
    public static List<Mail> UserMails { get; set; } = new List<Mail>();
    public static News SelectedNews { get; set; }

    /// <summary>
    /// The character whose new location is to be loaded.
    /// </summary>
    public static Character NeedLoadLocation { get; set; }
    public static bool JumpRotate { get; set; }
    public static bool LastEquipmentWithCabin { get; set; }
    public static bool LastEquipmentWithCargo { get; set; }

    public static CheckDialogEventStatus CheckNewDialogEventStatus { get; set; }
}
