/*
 * Lists celebration kinds numbered from 0, with UltimateWin first and SpecialWin at 6.
 */
namespace Model.Machine
{
	public enum WinCelebration
	{
		UltimateWin,
		MegaWin,
		BigWin,
		FiveOfaKind,
		FourOfaKind,
		NormalWin,
		SpecialWin
	}
}
