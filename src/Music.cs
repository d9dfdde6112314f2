/*
 * Names music tracks, numbered implicitly from 0 in declaration order, so Bonus_bgm1 is the
 * default value of an unset field.
 */
using UnityEngine;

public enum Music 
{
    Bonus_bgm1,
    LobbyMusic,
    Pearl,
    Creepy,
    AncientSpin,
    AncientSpin2,
    FairySpin,
    FairySpin2,
    FairySpin3,
    NormalSpin3,
    HorrorSpin2,
    Cascade4,
    HorrorSpin,
    RomanMusic,
    PirateMusic,
    ArabianMusic,
    RacingMusic,
    EgyptianMusic,
    UnderwaterMusic,
    BurlesqueMusic,
    SportsMusic,
    CitiesMusic,
    CasinoMusic,
    RomanBonusMusic,
    PirateBonusMusic,
    ArabianBonusMusic,
    RacingBonusMusic,
    EgyptianBonusMusic,
    UnderwaterBonusMusic,
    BurlesqueBonusMusic,
    SportsBonusMusic,
    CitiesBonusMusic,
    CasinoBonusMusic,
    /// <summary>
    /// NONE comes last at 33, so its value grows whenever a track is added above it.
    /// </summary>
    NONE
}
