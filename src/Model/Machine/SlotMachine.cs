/*
 * Runs one slot machine's math. Setup copies a math model's grid size, payline mode and reel
 * symbol counts from server data into the shared static fields of SlotMachineBase. It then builds
 * the reel configurator, spin-outcome calculator and payout calculator, which read those fields.
 * Spin runs ExecuteMathProcess either through ThreadingManager or inline; that method rebuilds the
 * reels, draws the paylines, pays them and raises a flag. CheckMathProcessCompleted is a coroutine
 * that polls the flag once per frame, raises the completion event and clears the flag again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Game.SlotGame.Server.Exceptions;

namespace Model.Machine
{
    public class SlotMachine : SlotMachineBase
    {
        PayoutCalculation payoutCalculator = null;
        ISpinOutcome spinOutcomeCalculator = null;
        IReelConfigurator reelConfigurator = null;
        private bool mathProcessCompleted = false;
        private MachineType machine = MachineType.None;

        public SlotMachine(MachineType machine)
        {
            this.machine = machine;
        }

        /// <summary>
        /// The shared fields must be assigned before the factory calls further down. The
        /// spin-outcome constructor sizes its random generators by columnCount, and GetRowCount
        /// reads rowCount and columnCount.
        /// </summary>
        public void Setup(Network.Data.MathModelServerData data, int modelNumber)
        {
            stickyWildColumn = null;
            currentMathData = data[modelNumber];
            rowCount = data.rowCount;
            columnCount = data.columnCount;
            rowCountirregular = SlotMachineFactory.GetRowCount(machine);
            allPaylines = data.allPaylines;
            nSymbols = data.nSymbols;
            isCascading = data.isCascadingReel;
            isIrregular = data.isIrregular;
            hasRandomWild = data[modelNumber].hasRandomWild;
            minBonusSymbols = data.minBonusSymbolCount;
            symbolCountForReel = data[modelNumber].normalSymbol.value;
            specialSymbolCount = data[modelNumber].specialSymbol.value;
            individualGroup = data[modelNumber].individualGroup;
            groupMemberCountPerReel = data[modelNumber].GroupMemberCountPerReel;
            matchDirection = data.matchingDirection;

            // Outside test mode, a session that still has rewarded free spins left zeroes
            // special-symbol row 0 on every reel.
            if (!Constants.TestMathModel)
            {
                if (GameController.ControllerInstance.currentfreeSpinsRewardedCount > 0)
                {
                    // Runs after columnCount and specialSymbolCount are set above, because it
                    // loops over every column of that table.
                    ResetSpecialSymbolFrequency(0, 0);
                }
            }

            SlotMachineFactory.PayLineConfigObj(data, modelNumber);
            reelConfigurator = SlotMachineFactory.ReelConfigObj(data, modelNumber);
            spinOutcomeCalculator = SlotMachineFactory.SpinOutcomeObj(data, modelNumber);

            // The reels are built once here and rebuilt at the start of every spin in
            // ExecuteMathProcess.
            reelConfigurator.ReelConfigurationSetup();

            payoutCalculator = new PayoutCalculation(data, modelNumber, machine);
        }

        public void Spin(bool threaded = true)
        {
            // Cleared before the work starts so that a poll from CheckMathProcessCompleted cannot
            // report the previous spin as finished.
            mathProcessCompleted = false;
            if (threaded)
            {
                ThreadingManager.RunAsync(ExecuteMathProcess);
            }
            else
            {
                ExecuteMathProcess();
            }
        }

        void ExecuteMathProcess()
        {
            try
            {
                reelConfigurator.ReelConfigurationSetup();

                int[,] paylines = spinOutcomeCalculator.GetPaylinesCurrentSpin();

                // While a cascading session loads a saved outcome, the payout step is skipped, but
                // the spin is still marked complete.
                if (!cascading_loadSymboloutcome)
                    payoutCalculator.CalculatePayout(BetHandler.betPerLine, paylines);
                mathProcessCompleted = true;
            }
            catch (System.Exception e)
            {
                // An exception skips the completion flag, so the polling coroutine does not see
                // this spin as finished.
                SlotExceptionHandler.Handle(e, "MatchProcess Error", string.Empty, true);
            }
        }

        /// <summary>
        /// Started as a coroutine after Spin. It yields one frame at a time until the flag is set,
        /// then resets the flag so the next poll waits for a new spin.
        /// </summary>
        public IEnumerator CheckMathProcessCompleted()
        {
            while (!mathProcessCompleted)
                yield return null;

            EventManager.SpinMathProcessComplete();
            mathProcessCompleted = false;
        }
    }
}
