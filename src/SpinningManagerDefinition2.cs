/*
 * Runs a spin in which symbols are replaced in place rather than scrolled. StartSpin disables a
 * bottom collider for 1.9 seconds. SetOutcome runs a coroutine that lifts the visible positions,
 * rebuilds the grid from the outcome and lowers them back. Initialize finds the pool manager,
 * payline generator and collider by scene object name, so it must run first. On a non-fresh spin,
 * symbols at or above removedSymbolsId are moved to the lowest row indices of each column, and
 * only matched positions are reset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpinningManagerDefinition2 : SpinningManagerAbstract {
	private const float offsetY = 9f;
	private BoxCollider2D bottomCollider;
	private bool allSymbolsReplaced;
	public bool firstClick = false;

	public override void Initialize() {
		this.bottomCollider = GameObject.Find("BottomCollider").GetComponent<BoxCollider2D>();
		this.pool = GameObject.Find("SymbolPool").GetComponent<PoolManager>();
		this.paylineGenerator = GameObject.Find("ReelCamera").GetComponent<PaylineGeneration>();

		this.paylineGenerator.InitializeLines();
	}

	public override void InitializeIndividualReels(ReelSpinningManager spinningManager) {
        // Marks the first grid as fresh, so ActualSetOutcome resets every symbol position.
        Model.Machine.SlotMachineBase.freshSpin = true;
		int rowCount    = Model.Machine.SlotMachineBase.rowCount;
		int columnCount = Model.Machine.SlotMachineBase.columnCount;
		int homeSymbols = spinningManager.symbolPrefabs.Length;
		int[,] homeReelSymbols = new int[rowCount, columnCount];
		for(int idy = 0; idy < columnCount; idy++) {
			for(int idx = 0; idx < rowCount; idx++) {
				homeReelSymbols[idx, idy] = Random.Range(0, homeSymbols);
			}
		}
		this.pool.InstanceOutcomeSymbols(homeReelSymbols, spinningManager, true);

		for(int idx = 0; idx < columnCount; idx++) {
			// Raises the stopped event once per column, from 0 to columnCount minus one.
			EventManager.SingleReelStopped(idx);
		}
		this.SetAutoSpinMode();
	}

	public override void StartSpin(ReelSpinningManager spinningManager) {
		this.bottomCollider.enabled = false;
		this.allSymbolsReplaced = false;
 		CoroutineStarter.Instance.StartCoroutine(this.AllSymbolsReplaced());
	}

	IEnumerator AllSymbolsReplaced() {
		// The wait is 1.5 plus 0.4 seconds, which is 0.4 longer than the first wait in
		// ActualSetOutcome.
		yield return new WaitForSeconds(1.5f + 0.4f);
		this.bottomCollider.enabled = true;
		this.allSymbolsReplaced = true;
	}

	public override void StopSpin(int reelNumber) {

	}

	public override void SetOutcome(ReelSpinningManager spinningManager) {
		CoroutineStarter.Instance.StartCoroutine(this.ActualSetOutcome(spinningManager));
	}
	
	IEnumerator ActualSetOutcome(ReelSpinningManager spinningManager) {
		for(int idx = 0; idx < ReelSpinningManager.visibleSymbolsPosition.Length; idx++) {
			// Raises each visible position by 9 units; the loop after instancing subtracts the
			// same amount, so the two loops must stay paired.
			ReelSpinningManager.visibleSymbolsPosition[idx].y += SpinningManagerDefinition2.offsetY;
		}
		
		yield return new WaitForSeconds(1.5f);
		int rowCount    = Model.Machine.SlotMachineBase.rowCount;
		int columnCount = Model.Machine.SlotMachineBase.columnCount;
		int[,] tempOutcome = new int[rowCount, columnCount];
		for(int idx = 0; idx < rowCount; idx++) {
			for(int idy = 0; idy < columnCount; idy++) {
				// Copies the outcome so the shifting and remapping below leave the model's array
				// untouched.
				tempOutcome[idx, idy] = Model.Machine.SlotMachineBase.spinOutcomeSymbols[idx, idy];
			}
		}

        if (Model.Machine.SlotMachineBase.freshSpin)
        {
            this.pool.ResetSymbolPositions();
        }
        else
        {
            this.pool.ResetMatchedSymbolPositions();
            yield return new WaitForSeconds(0.2f);
        }
		tempOutcome = this.ShiftArray(tempOutcome);
		for(int colIndex = 0; colIndex < columnCount; colIndex++) {
			for(int rowIndex = 0; rowIndex < rowCount; rowIndex++) {

				// Offsets for locked symbols

				int valueOffset = 0;
				// On a fresh spin the offset stays 0. Otherwise ids at or above removedSymbolsId
				// are compared against that base, so a removed scatter is removedSymbolsId plus
				// scatterId.
				if(!Model.Machine.SlotMachineBase.freshSpin) {
					if(tempOutcome[rowIndex, colIndex] >= Model.Machine.SlotMachineBase.removedSymbolsId) {
						valueOffset = Model.Machine.SlotMachineBase.removedSymbolsId;
					} else {
						valueOffset = 0;
					}
				}

				if(tempOutcome[rowIndex, colIndex] == valueOffset + Model.Machine.SlotMachineBase.scatterId) {
					// Scatter and bonus ids are remapped to nSymbols and nSymbols plus 1 with the
					// same offset: with nSymbols 10 and offset 0, a scatter becomes 10 and a bonus
					// becomes 11.
					tempOutcome[rowIndex, colIndex] = valueOffset + Model.Machine.SlotMachineBase.nSymbols;
				} else if(tempOutcome[rowIndex, colIndex] == valueOffset + Model.Machine.SlotMachineBase.bonusId) {
					tempOutcome[rowIndex, colIndex] = valueOffset + Model.Machine.SlotMachineBase.nSymbols + 1;
				}
			}
		}
		
		this.pool.InstanceOutcomeSymbols(tempOutcome, spinningManager, true);
		this.pool.SetSymbolsPosition(tempOutcome);
		for(int idx = 0; idx < ReelSpinningManager.visibleSymbolsPosition.Length; idx++) {
            ReelSpinningManager.visibleSymbolsPosition[idx].y -= SpinningManagerDefinition2.offsetY;
		}

		yield return new WaitForSeconds(0.5f);
		this.ShowPaylines();
		GameController.ControllerInstance.ReelSpinningStopped();
	}

	/// <summary>
	/// Within each column, moves every value at or above removedSymbolsId to the lowest row indices
	/// and keeps the order inside each group. Rows a, b, R become R, a, b, and rows R1, a, R2
	/// become R1, R2, a. Each such value goes into the first earlier row holding a lower value, and
	/// the rows between shift down by one.
	/// </summary>
	private int[,] ShiftArray(int[,] inputArray) {
		int rowCount    = Model.Machine.SlotMachineBase.rowCount;
		int columnCount = Model.Machine.SlotMachineBase.columnCount;
		int[,] tempArray = new int[rowCount, columnCount];
		for(int idy = 0; idy < columnCount; idy++) {
			for(int idx = 0; idx < rowCount; idx++) {
				tempArray[idx, idy] = inputArray[idx, idy];
			}
		}

		for(int idy = 0; idy < columnCount; idy++) {
			for(int idx = 0; idx < rowCount; idx++) {
				if(tempArray[idx, idy] >= Model.Machine.SlotMachineBase.removedSymbolsId) {
					for(int idx_2 = 0; idx_2 < idx; idx_2++) {
						if(tempArray[idx_2, idy] >= Model.Machine.SlotMachineBase.removedSymbolsId) {
							continue;
						}
						int temp = tempArray[idx_2, idy];
						tempArray[idx_2, idy] = tempArray[idx, idy];
						for(int idx_3 = idx; idx_3 > idx_2 + 1; idx_3--) {
							tempArray[idx_3, idy] = tempArray[idx_3 - 1, idy];
						}
						tempArray[idx_2 + 1, idy] = temp;
						break;
					}
				}
			}
		}
		return tempArray;
	}

	public override void SetFreeSpinMode() {
		this.paylineGenerator.SetFreeAutoSpinMode();
	}

	/// <summary>
	/// All three mode setters use the same payline generator mode.
	/// </summary>
	public override void SetAutoSpinMode() {
		this.paylineGenerator.SetFreeAutoSpinMode();
	}

	public override void SetNormalSpin() {
		this.paylineGenerator.SetFreeAutoSpinMode();
	}
	
	public override void SingleReelSpinStopped(int reelNumber) {

	}

	public override bool CheckSpinCompleted() {
        return false;
	}

	public override void ShowPaylines() {
		this.paylineGenerator.ShowPaylines();
	}
	
	public override void HidePaylines() {
		// Clears the inherited spinning and payline flags before stopping the payline display.
		this.spinning           = false;
		this.generatingPaylines = false;
		this.paylineGenerator.StopPaylineDisplay();
	}
}
