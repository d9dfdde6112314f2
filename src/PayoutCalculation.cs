/*
 * Scores one spin. The matcher from SlotMachineFactory scores the paylines, then scatter, bonus
 * and bonus2 symbols are counted over the visible grid. Those counts set free spins, both
 * mini-game flags and the longest run of columns that show one symbol throughout. Unless
 * Constants.TestMathModel is set, the extra-symbol calculators then get the grid of visible cells
 * outside wins, and the win is scaled by the bet.
 */
using System;
using System.Collections.Generic;
using Model.Machine;
using Network.Data;
using UnityEngine;
using Random = System.Random;

public class PayoutCalculation : SlotMachineBase
{
    public int[,] symbolPayoutGroup;
    string[] symbolNames;
    int[] freeSpinsCount;

    MathModelServerData.SpecialMathData specialMathData;

    int currentScatterCount;
    int currentBonus2Count;

    float currentBet;

    bool hasSpecialSymbol;
    bool hasExternalScatter;
    bool hasSplitSymbol;
    bool hasSplitMultiple;

    List<IExtraSymbolCalculator> ExtraSymbolList;

    AbstractMatcher matcher;

    Random random;
	
	MachineType machine;

    public PayoutCalculation(MathModelServerData data, int modelNumber, MachineType machine)
    {
		this.machine=machine;
		
        symbolPayoutGroup = data.SymbolPayoutGroup;
        symbolNames = data.symbolnames;
        freeSpinsCount = data.freeSpinsCount;

        specialMathData = data[modelNumber].specialMathData;

        hasSpecialSymbol = data[modelNumber].hasSpecialSymbol;
        hasExternalScatter = data[modelNumber].hasExternalScatter;
        hasSplitSymbol = data[modelNumber].hasSplitSymbol;
        hasSplitMultiple = data[modelNumber].hasSplitMultiple;

        ExtraSymbolList = SlotMachineFactory.ExtraSymbolCalculation(data, modelNumber, machine);

        matcher = SlotMachineFactory.GetMatcher(this, data, modelNumber, machine);
    }
	
	/// <summary>
	/// Static, so the latest spin's bonus count is shared by every instance. SpecialSymbolMatching
	/// sets it.
	/// </summary>
	public static int currentBonusCount=0;

    public void CalculatePayout(float bet, int [,] iOutcomePaylines)
    {
        currentBet = bet;

        winnedCoins = 0.0f;
        miniGameWinned = false;
		minigame2Winned = false;

        freeSpinWinnedCount = 0;

        matchData.Clear();

        // A new generator is made each spin, seeded from the masked clock plus a draw from a
        // second generator.
        Random seed = new Random((int)DateTime.Now.Ticks & 0x0F00F00F);
        random = new Random(((int)DateTime.Now.Ticks) + seed.Next());

        Match(iOutcomePaylines);
		
		if (currentBonusCount >= minBonusSymbols)
		{
			miniGameWinned=true;
		}

        // freeSpinsCount runs from most scatters down. With 5 columns, 5 scatters read index 0 and
        // 3 scatters read index 2. More scatters than columns also read index 0.
        if (currentScatterCount > 0 && currentScatterCount <= columnCount)
        {
            freeSpinWinnedCount = freeSpinsCount[columnCount - currentScatterCount];
        }
        else if (currentScatterCount == 0)
        {
            freeSpinWinnedCount = 0;
        }
        else
        {
            freeSpinWinnedCount = freeSpinsCount[0];
        }

        if (isCascading)
        {
            // In cascade mode, a free-spin trigger outside cascade free spins pays nothing and
            // clears matches, and it stops outcomes being saved. During cascade free spins, saving
            // goes on.
            if (freeSpinWinnedCount >= 1 && !cascading_freespinsPlaying)
            {
                cascading_stopSavingSymboloutcome = true;
                winnedCoins = 0;
                miniGameWinned = false;
                matchData.Clear();
            }
            else if (freeSpinWinnedCount >= 1 && cascading_freespinsPlaying)
            {
                cascading_stopSavingSymboloutcome = false;
            }
        }

        if (!Constants.TestMathModel)
        {
            int[] matchedSymbols = GetMatchedSymbols();

            for (int i = 0; i < ExtraSymbolList.Count; i++)
            {
                ExtraSymbolList[i].Calculate(ref matchedSymbols, random);
            }
			if(allPaylines==false)
			{
	            winnedCoins *= bet;	
			}
			else
			{
				// Float division, so a bet of 50 multiplies the win by 0.05.
				winnedCoins *= bet/1000;
			}
        }
    }


    /// <summary>
    /// Column-major grid using the payline cell numbers. Visible cells start at 1, while hidden
    /// cells and cells matched on a winning payline end up at -1.
    /// </summary>
    int[] GetMatchedSymbols()
    {
        int[] completeMatrix = new int[rowCount * columnCount];

        for (int i = 0; i < completeMatrix.Length; i++)
        {
            completeMatrix[i] = -1;
        }

        for (int column = 0; column < columnCount; column++)
        {
            for (int row = 0; row < rowCountirregular[column]; row++)
            {
                int index = column * rowCount + row;

                completeMatrix[index] = 1;
            }
        }

        foreach (MatchingData match in matchData)
        {
            int currentRow = 0;

            // match.matching holds one flag per payline column. The counter walks those columns to
            // look up each cell.
            foreach (bool found in match.matching)
            {
                if (found)
                {
                    completeMatrix[paylineGroup[match.paylineNumber, currentRow]] = -1;
                }

                currentRow++;
            }
        }

        return completeMatrix;
    }

    void Match(int[,] iOutcomePaylines)
    {
        matcher.StartMatching(iOutcomePaylines, currentBet, random);
       
        SpecialSymbolMatching();

		if(currentBonus2Count==3)
		{
			minigame2Winned=true;
		}
    }

	/// <summary>
	/// Counts scatter (scatterId or 5099), bonus and bonus2 symbols, and tracks the run of
	/// consecutive columns that each show one symbol. tempVector holds the current run as (first
	/// column, length).
	/// </summary>
	void SpecialSymbolMatching()
	{
		int scatterCount = 0;
		
		int bonusCount = 0;
		
		int bonus2Count = 0;


		int[] rowStartIndex=SlotMachineFactory.GetRowStartIndex(machine);

		int partialHorizontalColumnMatch=0;

		Vector2 tempVector=new Vector2();

		for (int column = 0; column < columnCount; column++) 
		{
			int firstElement=spinOutcomeSymbols[rowStartIndex[column],column];

			bool fullConsecutiveColumnMatch=true;

			// Only the visible rows count: from the column's start offset through its row count.
			for (int row = rowStartIndex[column]; row < rowStartIndex[column]+rowCountirregular[column]; row++) 
			{
				int currentElement=spinOutcomeSymbols[row,column];

				if(fullConsecutiveColumnMatch)
				{
                    if (firstElement!=currentElement)
                    {
                        fullConsecutiveColumnMatch=false;
                    }
				}

                if (spinOutcomeSymbols [row, column] == scatterId || spinOutcomeSymbols [row, column] == 5099)
                {
					scatterCount++;
				}
                else if (spinOutcomeSymbols [row, column] == bonusId)
                {
					bonusCount++;
                }
                else if(spinOutcomeSymbols [row, column] == bonusId2)
                {
                    bonus2Count++;
                }
			}

			if(fullConsecutiveColumnMatch)
			{
				tempVector.x=partialHorizontalColumnMatch;
				
				tempVector.y++;
				
				// Vector2 is a struct, so this stores a copy. A run from column 0 always replaces
				// the stored one, and later runs replace it only when longer. With columns 0-1
				// uniform, 2 mixed and 3-4 uniform, the stored run stays (0, 2).
				if(partialHorizontalColumnMatch==0 || (partialHorizontalColumnMatch>0 && startIdxandNColsMatched.y < tempVector.y))
				{
					startIdxandNColsMatched=tempVector;
				}
				
			}
			else
			{
				// A mixed column ends the run, so the next run can start no earlier than the
				// following column.
				partialHorizontalColumnMatch=column+1;
				
				tempVector=new Vector2(0,0);
			}

		}

		currentScatterCount = scatterCount;

		currentBonusCount = bonusCount;

        currentBonus2Count = bonus2Count;
	}
}
