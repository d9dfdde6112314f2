/// <summary>
/// Lists slot machines by explicit integer ids, with None at -1 for no machine, so a cast to int
/// gives the written number and not the declaration position.
/// </summary>
public enum MachineType
{
    None = -1,
    Roman = 1,
    Pirate = 2,
    Arabian = 3,
    Racing = 4,
    Egyptian = 5,
    BurlesqueController = 6,
    Underwater = 7,
    Sports = 8,
    Cities = 9,
    Casino = 10,
    Dummy1 = 12,
    Dummy2 = 13,
    Gladiator = 14,
    JungleMadness = 17,
    Mayan = 18,
    KillerCats = 15,
    SnowPrincess = 16,
    Gems = 16
}
