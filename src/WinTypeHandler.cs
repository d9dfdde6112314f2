using Model.Machine;

/// <summary>
/// Sets the celebration tier of the spin just computed, once its math is complete: the size of
/// the win as paid (times the free-spin multiplier) against the total bet decides Big, Mega and
/// Ultimate wins, and a smaller win on a line
/// of five or four equal symbols counts as five or four of a kind.
/// </summary>
public static class WinTypeHandler
{
	public const float bigWinRatio = 10f;
	public const float megaWinRatio = 25f;
	public const float ultimateWinRatio = 50f;

	public static void SetWinType()
	{
		float win = SlotMachineBase.winnedCoins * SlotMachineBase.Multiplier;
		float bet = BetHandler.totalBet;

		if (win <= 0 || bet <= 0)
		{
			SlotMachineBase.winCelebration = WinCelebration.NormalWin;
			return;
		}

		if (win >= bet * ultimateWinRatio)
		{
			SlotMachineBase.winCelebration = WinCelebration.UltimateWin;
			return;
		}
		if (win >= bet * megaWinRatio)
		{
			SlotMachineBase.winCelebration = WinCelebration.MegaWin;
			return;
		}
		if (win >= bet * bigWinRatio)
		{
			SlotMachineBase.winCelebration = WinCelebration.BigWin;
			return;
		}

		int longestLine = 0;
		foreach (MatchingData match in SlotMachineBase.matchData)
		{
			if (match.matchedSymbolCount > longestLine)
				longestLine = match.matchedSymbolCount;
		}

		if (longestLine >= 5)
			SlotMachineBase.winCelebration = WinCelebration.FiveOfaKind;
		else if (longestLine == 4)
			SlotMachineBase.winCelebration = WinCelebration.FourOfaKind;
		else
			SlotMachineBase.winCelebration = WinCelebration.NormalWin;
	}
}
