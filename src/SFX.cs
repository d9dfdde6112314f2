/*
 * Names sound effects, numbered implicitly from 0 in declaration order, so Bet_Click is the
 * default value of an unset field.
 */
using UnityEngine;

public enum SFX
{
    Bet_Click,
    Bonus_Select1,
    Bonus_Select2,
    Bonus_Select3,
    FreeSpinBonusWin2,
    Machine_Select,
    WrongBonus_Corrected,
    XpTravel,
    ScatterFlash,
    Ancient_SymbolWin1,
    CascadeFall2,
    RingLoop,
    Jungle_HigherSymbol_Win,
    LowerSymbolWin_Safari,
    HorrorSymbol2,
    NewCollectBonus1,
    MagicalSymbol1,
    Snare2,
    Wheel_Spin6,
    ReelStop,
    MagicSymbol2,
    HorroSymbol5,
    AnyJungleWin,
    SingleReelStop2,
    FourOfKind,
    FiveOfKind,
    BigWin,
    MegaWin,
    UltimateWin,
    WelcomeToSlot,
    Congrats,
    AwesomeDeal,
    LevelUp,
    FreeSpinBonusWin,
    ReelSpinning,
    HitSpin,
	/// <summary>
	/// NONE comes last at 36 and moves up whenever an effect is added before it.
	/// </summary>
	NONE,
}
