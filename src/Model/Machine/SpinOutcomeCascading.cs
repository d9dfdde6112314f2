namespace Model.Machine
{
	/// <summary>
	/// Spin outcome calculator for cascading reels. A fresh spin draws a new grid. A cascade
	/// removes the cells of the previous spin's winning lines: the symbols above them fall down
	/// and new symbols from the reel strips fill the top of each column.
	/// </summary>
	/// <remarks>
	/// On a cascade, spinOutcomeSymbols holds the grid before the fall, each removed cell carrying
	/// its replacement plus removedSymbolsId; the view moves those marked cells to the top of
	/// their column. Matching uses the grid after the fall.
	/// </remarks>
	public class SpinOutcomeCascading : SpinOutcomeBase, ISpinOutcome
	{
		bool[] fullWild;
		int[,] fallenSymbols;

		public SpinOutcomeCascading()
		{
			fullWild = null;
		}

		/// <summary>
		/// Columns marked in fullWilds count as wild for matching and show the sticky wild.
		/// </summary>
		public SpinOutcomeCascading(bool[] _fullWild)
		{
			fullWild = _fullWild;
			SlotMachineBase.stickyWildColumn = _fullWild;
		}

		public int[,] GetPaylinesCurrentSpin()
		{
			if (cascading_loadSymboloutcome && cascading_freespinsEntrySymbolOutcome != null)
			{
				LoadSavedOutcome();
			}
			else if (freshSpin || fallenSymbols == null)
			{
				GetSpinOutcomeSymbols();
				fallenSymbols = (int[,])spinOutcomeSymbols.Clone();
			}
			else
			{
				Cascade();
			}

			if (!cascading_stopSavingSymboloutcome)
			{
				SaveOutcome();
			}

			int[,] localOutcomeSymbols = (int[,])fallenSymbols.Clone();
			if (fullWild != null)
			{
				for (int y = 0; y < columnCount; y++)
				{
					if (fullWild[y])
					{
						for (int x = 0; x < rowCount; x++)
						{
							localOutcomeSymbols[x, y] = 0;
						}
					}
				}
			}
			return GetSpinOutcomePaylines(localOutcomeSymbols);
		}

		/// <summary>
		/// matchData still holds the previous spin's wins here, since the payout of this spin runs
		/// after the outcome is drawn.
		/// </summary>
		void Cascade()
		{
			bool[,] removed = new bool[rowCount, columnCount];
			foreach (MatchingData match in matchData)
			{
				for (int column = 0; column < columnCount; column++)
				{
					if (match.matching.Get(column))
					{
						int cell = paylineGroup[match.paylineNumber, column];
						removed[cell % rowCount, cell / rowCount] = true;
					}
				}
			}

			// A fresh draw supplies the symbols that fall in from above.
			GetSpinOutcomeSymbols();
			int[,] drawn = spinOutcomeSymbols;

			int[,] outcome = new int[rowCount, columnCount];
			int[,] fallen = new int[rowCount, columnCount];
			for (int column = 0; column < columnCount; column++)
			{
				int newCount = 0;
				for (int row = 0; row < rowCount; row++)
				{
					if (removed[row, column])
					{
						outcome[row, column] = drawn[newCount, column] + removedSymbolsId;
						fallen[newCount, column] = drawn[newCount, column];
						newCount++;
					}
					else
					{
						outcome[row, column] = fallenSymbols[row, column];
					}
				}

				int next = newCount;
				for (int row = 0; row < rowCount; row++)
				{
					if (!removed[row, column])
					{
						fallen[next, column] = fallenSymbols[row, column];
						next++;
					}
				}
			}

			spinOutcomeSymbols = outcome;
			fallenSymbols = fallen;
		}

		/// <summary>
		/// Keeps the grid (flat, column * rowCount + row) so it can be shown again after free spins.
		/// </summary>
		void SaveOutcome()
		{
			int[] saved = new int[rowCount * columnCount];
			for (int column = 0; column < columnCount; column++)
				for (int row = 0; row < rowCount; row++)
					saved[column * rowCount + row] = fallenSymbols[row, column];
			cascading_freespinsEntrySymbolOutcome = saved;
		}

		void LoadSavedOutcome()
		{
			int[,] grid = new int[rowCount, columnCount];
			for (int column = 0; column < columnCount; column++)
				for (int row = 0; row < rowCount; row++)
					grid[row, column] = cascading_freespinsEntrySymbolOutcome[column * rowCount + row];
			spinOutcomeSymbols = grid;
			fallenSymbols = (int[,])grid.Clone();
		}
	}
}
