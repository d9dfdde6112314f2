/*
 * Checks the Roman machine's math model by spinning a SlotMachine or handing fixed boards to
 * PayoutCalculation, then comparing the results with the reels, paylines and paytable. Results are
 * read from static fields on SlotMachineBase (spinOutcomeSymbols, reelConfiguration, matchData,
 * winnedCoins), so each check reads them right after the call that wrote them. Several tests
 * change fields of the loaded model before calling Roman(), so setup builds the reels from the
 * changed data.
 */
using System.Linq;
using System.Threading;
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
		// Takes the first asset found under Machines/1; indexing 0 throws if that folder yields
		// none.
		roman = Resources.LoadAll<MathModelServerData>("Machines/1")[0];
		GameController.ControllerInstance = SlotMachineFactory.CreateController(MachineType.Roman);
		// With one coin per line, the first test can compare winnedCoins directly with the summed
		// paytable values.
		BetHandler.betPerLine = 1;
	}

	/// <summary>
	/// Any change to roman must be made before this call, because setup reads the model when it
	/// builds the machine.
	/// </summary>
	SlotMachine Roman()
	{
		var machine = new SlotMachine(MachineType.Roman);
		machine.Setup(roman, 0);
		return machine;
	}

	/// <summary>The coins one line pays for that many of a symbol, as the paytable lists them from five down.</summary>
	float Pays(int symbol, int count)
	{
		// Columns run from five of a kind down, so with five columns a count of 5 reads column 0
		// and a count of 3 reads column 2.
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
				// Each column must be rowCount consecutive reel entries, wrapping at the reel's
				// end (reel length 10, start 9, three rows reads 9, 0, 1); 999 passes in any cell.
				Assert.Contains(Enumerable.Range(0, reel.Length), start => Enumerable.Range(0, roman.rowCount)
					.All(row => reel[(start + row) % reel.Length] == outcome[row, column] || outcome[row, column] == 999));
			}
			float lines = 0;
			foreach (MatchingData match in SlotMachineBase.matchData)
			{
				// Keeps only the payline cells in columns flagged as matching; a cell number is
				// column * rowCount + row.
				int[] cells = Enumerable.Range(0, roman.columnCount).Where(column => match.matching[column])
					.Select(column => roman.PaylineGroup[match.paylineNumber, column]).ToArray();
				// Decodes the cell number: with three rows, cell 7 is row 1 of column 2.
				int[] symbols = cells.Select(cell => outcome[cell % roman.rowCount, cell / roman.rowCount]).ToArray();
				// Symbol 0 counts as wild here, so the line's symbol is its first non-zero one,
				// and a line of wilds alone pays as symbol 0.
				int symbol = symbols.FirstOrDefault(s => s != 0);
				Assert.All(symbols, s => Assert.True(s == symbol || s == 0));
				lines += Pays(symbol, cells.Length);
			}
			// Compared to three decimal places because the pays are floats.
			Assert.Equal(lines * BetHandler.betPerLine, SlotMachineBase.winnedCoins, 3);
		}
	}

	[Fact]
	public void LeftMatcherCountsFromTheFirstReelWithWildsStandingInAndPaysTheBetterOfWildsAndSymbol()
	{
		// Cell numbers are column * 3 + row, so payline 0 is the middle row, 1 the top row and 2
		// the bottom row.
		roman.PaylineGroup = new[,] { { 1, 4, 7, 10, 13 }, { 0, 3, 6, 9, 12 }, { 2, 5, 8, 11, 14 } };
		// The returned machine is not used; only the state its setup leaves behind is needed.
		Roman();
		var payout = new PayoutCalculation(roman, 0, MachineType.Roman);
		// Middle row: two wilds then two 4s make four 4s; top row: 3, wild, 3 makes three 3s;
		// bottom row: three wilds, or four 8s with them, paying the larger.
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
		// Set before Roman() so setup builds the machine for all-ways matching.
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
		// One match record for each way.
		Assert.Equal(2, SlotMachineBase.matchData.Count);
	}

	[Fact]
	public void RandomWildsBeyondTheFreeCellsFillTheBoardAndTheSpinEnds()
	{
		// One entry with probability 1 means every spin awards 16 random wilds, more than the 15
		// cells of a three-by-five board, spread evenly over the five columns.
		roman[0].hasRandomWild = true;
		roman[0].randomWildCountProbabilities = new[] { 1f };
		roman[0].randomWildCountAwarded = new[] { 16 };
		roman[0].randomWildColumnProbabilities = new[] { 0.2f, 0.2f, 0.2f, 0.2f, 0.2f };
		SlotMachine machine = Roman();

		// The spin runs on a background thread joined with a 10-second limit, so a spin that never
		// ends fails the test instead of hanging the run.
		var spin = new Thread(() => machine.Spin(false)) { IsBackground = true };
		spin.Start();
		Assert.True(spin.Join(10000), "spin ended");
		// Every cell that is not a scatter or bonus turned wild (an XP symbol may land on one afterwards).
		Assert.All(SlotMachineBase.spinOutcomeSymbols.Cast<int>(), s => Assert.True(s == 0 || s == 99 || s == 100 || s >= 999, s + ""));
	}

	[Fact]
	public void ReelsWithBothGroupAndNudgeWildsHoldEachWildOnce()
	{
		// Both wild kinds are enabled so the test can check that the reel builder does not add
		// wilds twice; each reel must hold exactly as many 0s as the normal table lists for its
		// column.
		roman[0].isGroupWild = true;
		roman[0].isNudgeWild = true;
		Roman();

		for (int column = 0; column < roman.columnCount; column++)
			Assert.Equal(roman[0].normalSymbol.value[0, column], SlotMachineBase.reelConfiguration[column].Count(s => s == 0));
	}

	[Fact]
	public void CashSymbolsLandOnEveryReelWhenAsManyAreDrawn()
	{
		// Probability 1 for a count of 5 means every payout draws five cash symbols, one for each
		// of the five reels.
		roman[0].hasSpecialSymbol = true;
		roman[0].specialMathData.specialSymbolProbabilities = new[] { 1f };
		roman[0].specialMathData.specialSymbolCount = new[] { 5 };
		Roman();
		var payout = new PayoutCalculation(roman, 0, MachineType.Roman);

		// The reels are tried in a shuffled order; whatever the order, each one gets a cash symbol.
		for (int spin = 0; spin < 30; spin++)
		{
			// The board holds no 0 or 102, so every 102 read back was placed by the payout.
			payout.CalculatePayout(1f, Board.Paylines(new[,] { { 5, 6, 7, 5, 6 }, { 5, 6, 7, 5, 6 }, { 5, 6, 7, 5, 6 } }));
			for (int column = 0; column < roman.columnCount; column++)
				Assert.Equal(1, Enumerable.Range(0, roman.rowCount).Count(row => SlotMachineBase.spinOutcomeSymbols[row, column] == 102));
		}
	}

	[Fact]
	public void ColumnsShowingOneSymbolEachFromTheFirstReelMakeOneRun()
	{
		Roman();
		var payout = new PayoutCalculation(roman, 0, MachineType.Roman);
		// Columns 0 to 2 each show a single symbol in all rows; column 3 mixes 6 and 8 and ends
		// the run, giving start 0 and 3 columns.
		payout.CalculatePayout(1f, Board.Paylines(new[,] {
			{ 3, 4, 5, 6, 7 },
			{ 3, 4, 5, 8, 7 },
			{ 3, 4, 5, 6, 7 } }));

		Assert.Equal(new Vector2(0, 3), SlotMachineBase.startIdxandNColsMatched);
	}

	/// <summary>Sets the symbols on the board, as a spin's draw does, and reads them along the paylines.</summary>
	class Board : SpinOutcomeBase
	{
		/// <summary>
		/// Writes the board into the shared static field first, so later reads of
		/// spinOutcomeSymbols see these symbols.
		/// </summary>
		public static int[,] Paylines(int[,] symbols)
		{
			spinOutcomeSymbols = symbols;
			return new Board().GetSpinOutcomePaylines(symbols);
		}

		public static void Set(int[,] symbols)
		{
			// Used where the paylines are not needed, as in the all-ways test, which passes null.
			Paylines(symbols);
		}
	}
}
