using System.Linq;
using Model.Machine;
using Network.Data;
using UnityEngine;
using Xunit;

/// <summary>The Roman machine's math model drawn through SlotMachine and paid through PayoutCalculation.</summary>
public class SpinMathTests : GameTest
{
	readonly MathModelServerData roman;

	public SpinMathTests()
	{
		EconomyManager.Initialize();
		roman = Resources.LoadAll<MathModelServerData>("Machines/1")[0];
		GameController.ControllerInstance = SlotMachineFactory.CreateController(MachineType.Roman);
		BetHandler.betPerLine = 1;
	}

	SlotMachine Roman()
	{
		var machine = new SlotMachine(MachineType.Roman);
		machine.Setup(roman, 0);
		return machine;
	}

	/// <summary>The coins one line pays for that many of a symbol, as the paytable lists them from five down.</summary>
	float Pays(int symbol, int count)
	{
		return roman.SymbolPayoutGroup[symbol, roman.SymbolPayoutGroup.GetLength(1) - count];
	}

	[Fact]
	public void SpinDrawsItsSymbolsFromTheReelsAndPaysEveryMatchedLine()
	{
		SlotMachine machine = Roman();
		for (int spin = 0; spin < 200; spin++)
		{
			machine.Spin(false);
			int[,] outcome = SlotMachineBase.spinOutcomeSymbols;
			for (int column = 0; column < roman.columnCount; column++)
			{
				int[] reel = SlotMachineBase.reelConfiguration[column];
				Assert.Contains(Enumerable.Range(0, reel.Length), start => Enumerable.Range(0, roman.rowCount)
					.All(row => reel[(start + row) % reel.Length] == outcome[row, column] || outcome[row, column] == 999));
			}
			float lines = 0;
			foreach (MatchingData match in SlotMachineBase.matchData)
			{
				int[] cells = Enumerable.Range(0, roman.columnCount).Where(column => match.matching[column])
					.Select(column => roman.PaylineGroup[match.paylineNumber, column]).ToArray();
				int[] symbols = cells.Select(cell => outcome[cell % roman.rowCount, cell / roman.rowCount]).ToArray();
				int symbol = symbols.FirstOrDefault(s => s != 0);
				Assert.All(symbols, s => Assert.True(s == symbol || s == 0));
				lines += Pays(symbol, cells.Length);
			}
			Assert.Equal(lines * BetHandler.betPerLine, SlotMachineBase.winnedCoins, 3);
		}
	}

	[Fact]
	public void LeftMatcherCountsFromTheFirstReelWithWildsStandingInAndPaysTheBetterOfWildsAndSymbol()
	{
		roman.PaylineGroup = new[,] { { 1, 4, 7, 10, 13 }, { 0, 3, 6, 9, 12 }, { 2, 5, 8, 11, 14 } };
		Roman();
		var payout = new PayoutCalculation(roman, 0, MachineType.Roman);
		payout.CalculatePayout(2f, Board.Paylines(new[,] {
			{ 3, 0, 3, 5, 6 },
			{ 0, 0, 4, 4, 7 },
			{ 0, 0, 0, 8, 1 } }));

		Assert.Equal(new[] { 4, 3, 3 }, SlotMachineBase.matchData.OrderBy(m => m.paylineNumber).Select(m => m.matchedSymbolCount).ToArray());
		float lines = Pays(4, 4) + Pays(3, 3) + System.Math.Max(Pays(0, 3), Pays(8, 4));
		Assert.Equal(lines * 2f, SlotMachineBase.winnedCoins, 3);
	}

	[Fact]
	public void AllWaysMatcherPaysEachWayOfASymbolFromTheFirstReelOnce()
	{
		roman.allPaylines = true;
		Roman();
		var payout = new PayoutCalculation(roman, 0, MachineType.Roman);
		Board.Set(new[,] {
			{ 3, 3, 8, 2, 6 },
			{ 5, 3, 3, 4, 7 },
			{ 6, 7, 1, 5, 8 } });
		payout.CalculatePayout(1000f, null);

		// One 3 on reel 1, two on reel 2 and one on reel 3: two ways of three, whatever reels 4 and 5 show.
		Assert.Equal(2 * Pays(3, 3), SlotMachineBase.winnedCoins, 3);
		Assert.Equal(2, SlotMachineBase.matchData.Count);
	}

	/// <summary>Sets the symbols on the board, as a spin's draw does, and reads them along the paylines.</summary>
	class Board : SpinOutcomeBase
	{
		public static int[,] Paylines(int[,] symbols)
		{
			spinOutcomeSymbols = symbols;
			return new Board().GetSpinOutcomePaylines(symbols);
		}

		public static void Set(int[,] symbols)
		{
			Paylines(symbols);
		}
	}
}
