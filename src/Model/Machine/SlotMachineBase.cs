/*
 * Holds the slot math state as static members, so the machine and every spin-outcome calculator
 * derived from SlotMachineBase share one copy. It defines symbol ids with special meaning, the
 * grid and payline layout, the reel symbol counts, the last spin outcome, win flags and free-spin
 * progress. The free-spin properties also write every assigned value into EconomyManager.saveData.
 * ResetStatics returns the spin, win and free-spin state to defaults. The two frequency methods
 * rewrite one row of the symbol-count tables that reel sizes are summed from.
 */
using UnityEngine;

namespace Model.Machine
{
    public class SlotMachineBase
    {
        /// <summary>
        /// Symbol ids with special meaning. Wilds in the outcome grid are 0, and randomWildId is
        /// added to a normal symbol id to mark a cell turned into a random wild, so symbol 7
        /// becomes 1007.
        /// </summary>
        public const int removedSymbolsId = 5000;
        public const int scatterId = 99;
        public const int bonusId = 100;
        public const int bonusId2 = 101;
        public const int specialSymbolId = 102;
        public const int splitSymbolId = 103;
        public const int randomWildId = 1000;
        public const int xpSymbolId = 999;
        public const int splitIdDouble = 1100;
        public const int splitIdTriple = 1200;
        public const int splitIdQuad = 1300;


        public static Network.Data.MathModelServerData.MathData currentMathData;

        /// <summary>
        /// One symbol strip per column, indexed [column][position]; a spin reads consecutive
        /// positions from it.
        /// </summary>
        public static int[][] reelConfiguration;
        public static BetterList<MatchingData> matchData = new BetterList<MatchingData>();
        public static BetterList<TreeNode> leftSuffixTree;
        public static BetterList<TreeNode> rightSuffixTree;

        public static int paylineCount;
        /// <summary>
        /// Grid positions per payline, indexed [payline, column]; each position is numbered column
        /// by column across the grid.
        /// </summary>
        public static int[,] paylineGroup;
        protected static bool allPaylines;

        public static MatchDirection matchDirection;
        public static bool hasRandomWild;
        public static bool hasSplitSymbols;

        /// <summary>
        /// Outcome grid of the last spin, indexed [row, column] and replaced as a whole array on
        /// each draw.
        /// </summary>
        public static int[,] spinOutcomeSymbols { get; protected set; }
        public static int rowCount { get; protected set; }
        public static int columnCount { get; protected set; }

        public static int[] cascading_freespinsEntrySymbolOutcome = null;
        public static bool[] stickyWildColumn = null;

        public static float winnedCoins;

        public static int freeSpinWinnedCount;
        public static bool cascading_freespinsPlaying;
        public static bool cascading_stopSavingSymboloutcome;
        public static bool cascading_loadSymboloutcome;

        public static WinCelebration winCelebration = WinCelebration.NormalWin;

        /// <summary>
        /// x holds the startindex
        /// y holds the cutsoff column index
        /// </summary>
        public static Vector2 startIdxandNColsMatched;
        public static bool miniGameWinned;
        public static bool minigame2Winned;
        public static int xpSymbolWinned;
        public static bool splitExists;

        public static bool freshSpin;
        public static float freeSpinWonCoins;
        /// <summary>
        /// Each setter below stores the value and also writes it to the save data. Assigning the
        /// backing field directly skips the save.
        /// </summary>
        public static float FreeSpinWinnedCoins
        {
            get
            {
                return freeSpinWonCoins;
            }
            set
            {
                freeSpinWonCoins = value;
                EconomyManager.saveData.freeSpinsWinnedCoins = value;
            }
        }

        private static int multiplier = 1;
        public static int Multiplier
        {
            get
            {
                return multiplier;
            }
            set
            {
                multiplier = value;
                EconomyManager.saveData.freeSpinMultiplier = value;
            }
        }

        private static int currentFreeSpins;
        public static int CurrentFreeSpins
        {
            get
            {
                return currentFreeSpins;
            }
            set
            {
                currentFreeSpins = value;
                EconomyManager.saveData.currentFreeSpins = value;
            }
        }

        private static int totalFreeSpins;
        public static int freeSpinCount
        {
            get
            {
                return totalFreeSpins;
            }
            set
            {
                totalFreeSpins = value;
                EconomyManager.saveData.totalFreeSpins = value;
            }
        }

        public static bool AllPaylines
        {
            get { return allPaylines; }
        }

        public static int[,] PaylineGroup
        {
            get { return paylineGroup; }
        }





        /// <summary>
        /// Symbol counts per reel, indexed [symbol row, column]. A reel's size is the sum of its
        /// column in both tables.
        /// </summary>
        public static int[,] symbolCountForReel { get; protected set; }
        public static int[,] specialSymbolCount { get; protected set; }

        public static int nSymbols { get; protected set; }
        public static int[,] groupMemberCountPerReel { get; protected set; }

        public static bool[] individualGroup { get; protected set; }



        public static bool isCascading { get; protected set; }
        /// <summary>
        /// Rows per column; set from SlotMachineFactory.GetRowCount during Setup.
        /// </summary>
        public static int[] rowCountirregular { get; set; }
        public static bool isIrregular { get; protected set; }
        public static int minBonusSymbols { get; protected set; }

        /// <summary>
        /// Clears the command queue, level-up flag, win flags, free-spin progress and outcome
        /// state. Layout and symbol-count tables are left as they are.
        /// </summary>
        public static void ResetStatics()
        {
            CommandQueue.queue.Clear();
            CommandQueue.isRunning = false;

            LevelHandler.LevelUpped = false;

            currentMathData = null;

            winCelebration = WinCelebration.NormalWin;
            splitExists = false;

            stickyWildColumn = null;
            minigame2Winned = false;
            xpSymbolWinned = 0;
            miniGameWinned = false;

            winnedCoins = 0f;
            // The backing fields are cleared, not the properties, so free spins saved for a machine
            // stay in the save data until that machine resumes them.
            currentFreeSpins = 0;
            totalFreeSpins = 0;
            freeSpinWonCoins = 0;
            multiplier = 1;
            freeSpinWinnedCount = 0;
            cascading_freespinsPlaying = false;
            cascading_stopSavingSymboloutcome = false;
            cascading_loadSymboloutcome = false;
            cascading_freespinsEntrySymbolOutcome = null;

            reelConfiguration = null;
            spinOutcomeSymbols = null;
            matchData.Clear();
        }

        /// <summary>
        /// Sets one special-symbol row to val across every reel, on a copy of the counts so that the
        /// loaded math model keeps its own. Reel sizes are sums of these counts, so this changes how
        /// often the symbol is drawn.
        /// </summary>
        public void ResetSpecialSymbolFrequency(int row, int val)
        {
            specialSymbolCount = (int[,])specialSymbolCount.Clone();
            for (int i = 0; i < columnCount; i++)
            {
                specialSymbolCount[row, i] = val;
            }
        }

        /// <summary>
        /// Unlike the special-symbol version, this writes into the current array in place, so every
        /// holder of that array sees the change. A colLimit of -1 means all columns; a colLimit of
        /// 3 sets columns 0, 1 and 2 only.
        /// </summary>
        public void ResetSymbolFrequency(int row, int val, int colLimit = -1)
        {
            if (colLimit == -1)
                colLimit = columnCount;
            for (int i = 0; i < colLimit; i++)
            {
                symbolCountForReel[row, i] = val;
            }
        }
    }
}
