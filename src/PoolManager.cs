/*
 * Keeps a pool of instantiated reel symbol objects and maps each visible grid cell to one of them.
 * InstanceOutcomeSymbols reuses or instantiates objects for a spin outcome, filling symbolPointer
 * (cell index column * rowCount + row into the pool) and positionsOffset, then trims the pool back
 * toward maxLimit. The reel-stop and outcome events then place and activate those objects from the
 * same two arrays, so instancing must run first. The value 5000 acts as a marker throughout: added
 * to outcome ids or pool indexes it tags cells for cascading, and as an offset it marks cells
 * covered by a grouped symbol above. The remaining methods forward animation, wild and transition
 * calls to the object in a given cell.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// This script do the work to handle the reel symbols.
/// Instances all the visible symbols in the screen from the assest folder 
/// at first spin and replace the next every spin with the outcome symbols.
/// The script has other function also which handles the symbols and the 
/// sound played in every spin.
/// </summary>
public class PoolManager : MonoBehaviour
{
	/// <summary>
	/// Marker value: outcome ids and pool indexes at or above it are tagged for cascading handling,
	/// and a positionsOffset of exactly this value means the cell has no object of its own; pool
	/// indexes must stay below it so tags remain distinguishable.
	/// </summary>
	private const int ignore = 5000;	// this is used in case of Cascading symbol where to perform different task
	/// <summary>
	/// Counts ShowScatterFlash calls; its parity decides whether the scatter sound plays.
	/// </summary>
	private int scatterSoundCount;

	public ExpandingWildAdditions expandingWildAdditions;

	/// <summary>
	/// Parallel to symbolNames: entry n in both lists is the same pooled object, so every add and
	/// remove must touch both.
	/// </summary>
	BetterList<SymbolScript> symbolScripts = new BetterList<SymbolScript>();
	/// <summary>
	/// Names used to find reusable objects by prefab name; instances are renamed to their prefab's
	/// name so these lookups match.
	/// </summary>
	BetterList<string> symbolNames = new BetterList<string>();
	/// <summary>
	/// Per-cell vertical shift in row units, applied as -offset * gap * s_scale; null until the
	/// first InstanceOutcomeSymbols call.
	/// </summary>
	float[] positionsOffset;
	/// <summary>
	/// Pool size above which InstanceOutcomeSymbols destroys objects that no cell points to.
	/// </summary>
	public int maxLimit;
	/// <summary>
	/// When true, SetSymbolsPosition shows the award star at the next xp symbol it places and
	/// clears the flag, so it fires once per setting.
	/// </summary>
	public static bool showAwardStar = false;

	/// <summary>
	/// Maps each grid cell, indexed column * rowCount + row, to an index into symbolScripts; cells
	/// covered by a grouped symbol share the pointer of the cell above.
	/// </summary>
	public int[] symbolPointer {
		get;
		private set;
	}

	#region Local methods
	private void OnEnable ()
	{
		EventManager.SingleReelStoppedEvent += SetSymbolsPosition;
		EventManager.ShowOutcomeSymbolsEvent += SetSymbolsPosition;

		// Sized to the grid on every enable, which drops any previous mapping.
		symbolPointer = new int[Model.Machine.SlotMachineBase.rowCount * Model.Machine.SlotMachineBase.columnCount];
	}
	// Instance the outcome symbols in screen.
	public void InstanceOutcomeSymbols (int[,] outcomeSymbols, ReelSpinningManager spinningManager)
	{
		int[] lastIndex;
		int rowCount = Model.Machine.SlotMachineBase.rowCount;
		int columnCount = Model.Machine.SlotMachineBase.columnCount;

		if (positionsOffset == null)
			positionsOffset = new float[Model.Machine.SlotMachineBase.rowCount * Model.Machine.SlotMachineBase.columnCount];
		// Per-symbol search start in symbolNames so repeated symbols in one outcome take
		// successive pooled objects; the extra last slot is shared by xp and split symbols.
		lastIndex = new int[spinningManager.symbolPrefabs.Length + 1];

		// idx advances once per cell in column-major order, matching column * rowCount + row.
		for (int k = 0, idx = 0; k < columnCount; k++) {
			int last = -1;
			int lastIndividual = -1;
			// Separate the same symbols grouped (in reel lines) 
			// Those symbols appears in one symbol while spinning
			for (int i = 0; i < rowCount; i++) {
		
				if (outcomeSymbols [i, k] < Model.Machine.SlotMachineBase.individualGroup.Length) {
					// Symbols flagged as individual, or with no group size on this reel, get one
					// object per cell.
					if (Model.Machine.SlotMachineBase.individualGroup [outcomeSymbols [i, k]]) {
						positionsOffset [idx] = 0;
						GetSymbols (outcomeSymbols [i, k], spinningManager, lastIndex, idx);
					} else if (Model.Machine.SlotMachineBase.groupMemberCountPerReel [outcomeSymbols [i, k], k] == 0) {
						positionsOffset [idx] = 0;
						GetSymbols (outcomeSymbols [i, k], spinningManager, lastIndex, idx);
					} else {
						// First grouped symbol seen in this column; the run count below compares
						// rows against it.
						if (lastIndividual == -1) {
							lastIndividual = outcomeSymbols [i, k];
						}
						int symCount = Model.Machine.SlotMachineBase.groupMemberCountPerReel [outcomeSymbols [i, k], k];
		
						// Only rows past the end of the last placed group start a new group; rows
						// inside it fall to the else branch.
						if (i > last) {
							int groupCount = 0;
							// Counts consecutive matching rows from i, stopping at the group size
							// or the bottom edge of the grid.
							for (int j = 0; j < symCount; j++) {
								if (j + i < outcomeSymbols.GetLength (0) && outcomeSymbols [j + i, k] == lastIndividual) {
									groupCount++;
								} else {
									break;
								}
							}
		
							// Whole group visible: one object drawn from its top cell, and last
							// skips the rows it covers.
							if (groupCount == symCount) {
								GetSymbols (outcomeSymbols [i, k], spinningManager, lastIndex, idx);
								positionsOffset [idx] = 0;
								last = i + symCount - 1;
							} else if (groupCount > 0) {
								GetSymbols (outcomeSymbols [i, k], spinningManager, lastIndex, idx);
		
								// For wild even symbols on individual
								int mid = outcomeSymbols.GetLength (0) % 2;
								// mid works out to 1 for both odd and even row counts.
								if (mid == 0) {
									mid = (outcomeSymbols.GetLength (0) + 1) % 2;
								}
		
								// A partial group starting below row 1 sits unshifted; one
								// starting at row 0 or 1 is moved by its missing rows, e.g.
								// symCount 3 and groupCount 2 at i 0 gives offset -1, moving it up
								// by gap * s_scale.
								if (i > mid) {
									positionsOffset [idx] = 0;
								} else if (i <= mid) {
									positionsOffset [idx] = i - (symCount - groupCount);
								}
		
								last = i + groupCount - 1;
								// A one-row remnant ends the group, so the next row starts fresh.
								if (last == i)
									lastIndividual = -1;
							}
						} else {
							// Row covered by the group above: no object of its own, flagged with
							// the marker offset so positioning skips it, and it shares the
							// previous cell's pointer.
							lastIndividual = -1;
	
							positionsOffset [idx] = ignore;
							symbolPointer [idx] = symbolPointer [idx - 1];
						}
					}
				} else if (outcomeSymbols [i, k] >= Model.Machine.SlotMachineBase.individualGroup.Length) {
					// Ids past the group table are special symbols with no grouping.
					positionsOffset [idx] = 0;
					if (outcomeSymbols [i, k] == Model.Machine.SlotMachineBase.xpSymbolId) {
						GetXpSymbols (outcomeSymbols [i, k], spinningManager, lastIndex, idx);
					} else if (outcomeSymbols [i, k] == Model.Machine.SlotMachineBase.splitSymbolId) {
						GetSplitSymbol (outcomeSymbols [i, k], spinningManager, lastIndex, idx);
					} else if (outcomeSymbols [i, k] >= Model.Machine.SlotMachineBase.randomWildId && outcomeSymbols [i, k] <= (Model.Machine.SlotMachineBase.randomWildId + Model.Machine.SlotMachineBase.nSymbols)) {
						GetSymbols (outcomeSymbols [i, k] - Model.Machine.SlotMachineBase.randomWildId, spinningManager, lastIndex, idx);
					} else {
						GetSymbols (outcomeSymbols [i, k], spinningManager, lastIndex, idx);
					}
				}
				idx++;
			}
		}
		
		// Trim pass: each round removes the highest-index pooled object that no cell points to,
		// then decrements pointers above it so they keep naming the same objects.
		if (symbolScripts.Count > maxLimit) {
			int overLimit = symbolScripts.Count - maxLimit;
			int scriptToDestroy = -1;
			for (int i = 0; i < overLimit; i++) {
				// Clean up extra symbols
				for (int j = 0; j < symbolScripts.Count; j++) {
					for (int k = 0; k < symbolPointer.Length; k++) {
						// Breaking means object j is in use; reaching the last cell without a
						// match marks it removable.
						if (j == symbolPointer [k])
							break;
						if (k == symbolPointer.Length - 1)
							scriptToDestroy = j;
					}
				}
				GameObject go = symbolScripts [scriptToDestroy].gameObject;
				Destroy (go);
				symbolScripts.RemoveAt (scriptToDestroy);
				symbolNames.RemoveAt (scriptToDestroy);
				// Remap the pointers pointing to symbols
				for (int j = 0; j < symbolPointer.Length; j++) {
					// Removal shifts later list entries down by one, e.g. removing entry 4 turns
					// pointer 7 into 6.
					if (symbolPointer [j] > scriptToDestroy)
						symbolPointer [j]--;
				}
			}
		}
	}
	
	/// <summary>
	/// Cascading variant: every cell gets its own object with zero offset and no grouping, then the
	/// same trim as the other overload runs.
	/// </summary>
	public void InstanceOutcomeSymbols (int[,] outcomeSymbols, ReelSpinningManager spinningManager, bool isCascading)
	{
		int rowCount = Model.Machine.SlotMachineBase.rowCount;
		int columnCount = Model.Machine.SlotMachineBase.columnCount;
		if (positionsOffset == null)
			positionsOffset = new float[rowCount * columnCount];
		int[] lastIndex = new int[spinningManager.symbolPrefabs.Length + 1];
		
		for (int k = 0; k < columnCount; k++) {
			for (int i = 0; i < rowCount; i++) {
				int index = k * rowCount + i;

				positionsOffset [index] = 0;

				if (outcomeSymbols [i, k] == Model.Machine.SlotMachineBase.xpSymbolId) {
					GetXpSymbols (outcomeSymbols [i, k], spinningManager, lastIndex, index);
				} else {
					GetSymbols (outcomeSymbols [i, k], spinningManager, lastIndex, index);
				}
			}
		}
		
		if (symbolScripts.Count > maxLimit) {
			int overLimit = symbolScripts.Count - maxLimit;	
			int scriptToDestroy = -1;
			for (int i = 0; i < overLimit; i++) {
				// Clean up extra symbols
				for (int j = 0; j < symbolScripts.Count; j++) {
					for (int k = 0; k < symbolPointer.Length; k++) {
						if (j == symbolPointer [k])
							break;
						if (k == symbolPointer.Length - 1)
							scriptToDestroy = j;
					}
				}
				GameObject go = symbolScripts [scriptToDestroy].gameObject;
				Destroy (go);
				symbolScripts.RemoveAt (scriptToDestroy);
				symbolNames.RemoveAt (scriptToDestroy);
				// Remap the pointers pointing to symbols
				for (int j = 0; j < symbolPointer.Length; j++) {
					if (symbolPointer [j] > scriptToDestroy)
						symbolPointer [j]--;
				}
			}
		}
	}

	// pick symbols from asset folder and intantiate it in screen.
	void GetSymbols (int outcomeSymbol, ReelSpinningManager spinningManager, int[] lastIndex, int idx)
	{
		// A tagged id in cascading mode is stripped and always reassigned; otherwise, outside a
		// fresh spin, the cell keeps its current object.
		if (outcomeSymbol >= ignore && Model.Machine.SlotMachineBase.isCascading) {	// remove ignore used to mark no animation in cascading case
			outcomeSymbol = outcomeSymbol - ignore;
		} else if (!Model.Machine.SlotMachineBase.freshSpin)
			return;

		while (true) {
			string name = spinningManager.symbolPrefabs [outcomeSymbol].name;
			// Searches only from lastIndex onward, so objects already handed out in this pass are
			// not picked again.
			int index = symbolNames.IndexOf (name, lastIndex [outcomeSymbol]);
			if (index != -1) {
				// Outside a fresh spin, an object some cell still points to is skipped and the
				// search moves past it.
				if (!Model.Machine.SlotMachineBase.freshSpin) {
					bool inUse = false;
					for (int i = 0; i < symbolPointer.Length; i++) {
						if (symbolPointer [i] == index) {
							lastIndex [outcomeSymbol] = index + 1;
							inUse = true;
							break;
						}
					}
					if (inUse)
						continue;
				}
				symbolPointer [idx] = index;
				lastIndex [outcomeSymbol] = index + 1;
				break;
			} else {
				// No free pooled object: instantiate it, parent it under this pool at its origin,
				// and record it at the end of both lists.
				GameObject go = Instantiate (spinningManager.symbolPrefabs [outcomeSymbol]) as GameObject;
				// Renamed to the prefab name so later IndexOf lookups find it.
				go.name = name;
				go.transform.parent = transform;
				go.transform.localPosition = Vector3.zero;
				go.transform.localScale = Vector3.one;
				symbolNames.Add (go.name);
				symbolScripts.Add (go.GetComponent<SymbolScript> ());
				lastIndex [outcomeSymbol] = symbolNames.Count;
				symbolPointer [idx] = symbolNames.Count - 1;

				break;
			}
		}
	}
	// X should hsow on the FS reel.
	void GetXpSymbols (int outcomeSymbol, ReelSpinningManager spinningManager, int[] lastIndex, int idx)
	{
		// Uses the extra last slot of lastIndex, past all regular symbol ids.
		int i = lastIndex.Length - 1;
		// Only fresh spins assign xp objects; otherwise the cell keeps its object.
		if (!Model.Machine.SlotMachineBase.freshSpin) {
			return;
		}
		while (true) {
			string name = spinningManager.xpSymbolPrefab.name;
			int index = symbolNames.IndexOf (name, lastIndex [i]);
			if (index != -1) {
				if (!Model.Machine.SlotMachineBase.freshSpin) {
					bool inUse = false;
					for (int j = 0; j < symbolPointer.Length; j++) {
						if (symbolPointer [j] == index) {
							lastIndex [i] = index + 1;
							inUse = true;
							break;
						}
					}
					if (inUse)
						continue;
				}
				symbolPointer [idx] = index;
				lastIndex [i] = index + 1;
				break;
			} else {
				GameObject go = Instantiate (spinningManager.xpSymbolPrefab) as GameObject;
				go.transform.localScale = Vector3.one;
				go.name = name;
				go.transform.parent = transform;
				go.transform.localPosition = Vector3.zero;
				symbolNames.Add (go.name);
				symbolScripts.Add (go.GetComponent<SymbolScript> ());

				lastIndex [i] = symbolNames.Count;
				symbolPointer [idx] = symbolNames.Count - 1;

				break;
			}
		}
	}

	/// <summary>
	/// Same pooling steps as GetXpSymbols, using splitSymbolPrefab and the same last slot of
	/// lastIndex.
	/// </summary>
	void GetSplitSymbol (int outcomeSymbol, ReelSpinningManager spinningManager, int[] lastIndex, int idx)
	{
		int i = lastIndex.Length - 1;
		if (!Model.Machine.SlotMachineBase.freshSpin)
			return;
		while (true) {
			string name = spinningManager.splitSymbolPrefab.name;
			int index = symbolNames.IndexOf (name, lastIndex [i]);
			if (index != -1) {
				if (!Model.Machine.SlotMachineBase.freshSpin) {
					bool inUse = false;
					for (int j = 0; j < symbolPointer.Length; j++) {
						if (symbolPointer [j] == index) {
							lastIndex [i] = index + 1;
							inUse = true;
							break;
						}
					}
					if (inUse)
						continue;
				}
				symbolPointer [idx] = index;
				lastIndex [i] = index + 1;
				break;
			} else {
				GameObject go = Instantiate (spinningManager.splitSymbolPrefab) as GameObject;
				go.transform.localScale = Vector3.one;
				go.name = name;
				go.transform.parent = transform;
				go.transform.localPosition = Vector3.zero;
				symbolNames.Add (go.name);
				symbolScripts.Add (go.GetComponent<SymbolScript> ());
				
				lastIndex [i] = symbolNames.Count;
				symbolPointer [idx] = symbolNames.Count - 1;

				break;
			}
		}
	}
	// Set positions of the symbol.
	void SetSymbolsPosition (object reelNumber)
	{
		int rowCount = Model.Machine.SlotMachineBase.rowCount;
		// The event payload is used directly as a zero-based column index.
		int columnNumber = (int)reelNumber;
	
		// A sticky-wild column hides all its cell objects and is not repositioned.
		if (Model.Machine.SlotMachineBase.stickyWildColumn != null && Model.Machine.SlotMachineBase.stickyWildColumn [columnNumber]) {
			for (int j = 0; j < rowCount; j++) {
				int idx = rowCount * columnNumber + j;
				StartCoroutine (DeactivateSymbol (idx));
			}
			return;
		}
		for (int rowNumber = 0; rowNumber < rowCount; rowNumber++) {
			int index = rowCount * columnNumber + rowNumber;
			// In a cascading follow-up, untagged cells keep their current object and position.
			if (!Model.Machine.SlotMachineBase.freshSpin && Model.Machine.SlotMachineBase.spinOutcomeSymbols [rowNumber, columnNumber] < ignore && Model.Machine.SlotMachineBase.isCascading)
				continue;
			if (positionsOffset [index] == ignore)
				continue;
			Vector3 pos = ReelSpinningManager.visibleSymbolsPosition [index];
			// Offset in rows converts to world units, e.g. offset -1 raises the object by gap *
			// s_scale.
			pos.y += -positionsOffset [index] * ReelSpinningManager.gap * ReelSpinningManager.s_scale;
			symbolScripts [symbolPointer [index]].thisTransform.position = pos;

			if (Model.Machine.SlotMachineBase.spinOutcomeSymbols != null && Model.Machine.SlotMachineBase.spinOutcomeSymbols [rowNumber, columnNumber] == Model.Machine.SlotMachineBase.xpSymbolId && showAwardStar) {
				// Cleared first so only one star shows until the flag is set again.
				showAwardStar = false;
				StarAwardManager.ShowStar (pos, false);
				Audiomanager.Audio.PlaySfx (SFX.XpTravel);
			}
			symbolScripts [symbolPointer [index]].gameObject.SetActive (true);
			
			// Set rigidbody setting for symbols for animation in cascading
			if (Model.Machine.SlotMachineBase.isCascading) {
				Rigidbody2D rbody = symbolScripts [symbolPointer [index]].GetComponent<Rigidbody2D> ();
				
				// Gravity varies per cell between 3 and 5; column 0 row 0 gives 4 - cos(-1), about
				// 3.46.
				rbody.gravityScale = 4 - Mathf.Cos (columnNumber - Mathf.Cos (rowNumber));
				// Non-kinematic lets physics move the object from its placed position.
				rbody.isKinematic = false;
			}
		}
		// Scatter flash is checked after the whole column is placed.
		ShowScatterFlash (columnNumber);
	}
	
	/// <summary>
	/// Places every column at once from the given outcome with the same skip rules as the per-reel
	/// handler, but without activating objects, handling sticky columns or flashing scatters.
	/// </summary>
	public void SetSymbolsPosition (int[,] iOutcome)
	{
		int rowCount = Model.Machine.SlotMachineBase.rowCount;
		int columnCount = Model.Machine.SlotMachineBase.columnCount;

        for (int columnNumber = 0; columnNumber < columnCount; columnNumber++) {
			for (int rowNumber = 0; rowNumber < rowCount; rowNumber++) {
				int index = rowCount * columnNumber + rowNumber;
				
				if (!Model.Machine.SlotMachineBase.freshSpin && iOutcome [rowNumber, columnNumber] < ignore && Model.Machine.SlotMachineBase.isCascading)
					continue;
				if (positionsOffset [index] == ignore)
					continue;

				Vector3 pos = ReelSpinningManager.visibleSymbolsPosition [index];
				pos.y += -positionsOffset [index] * ReelSpinningManager.gap * ReelSpinningManager.s_scale;
				symbolScripts [symbolPointer [index]].thisTransform.position = pos;
				
				// Set rigidbody setting for symbols for animation in cascading
				if (Model.Machine.SlotMachineBase.isCascading) {
					Rigidbody2D rbody = symbolScripts [symbolPointer [index]].GetComponent<Rigidbody2D> ();
					
					rbody.gravityScale = 4 - Mathf.Cos (columnNumber - Mathf.Cos (rowNumber));
					rbody.isKinematic = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Places one cell's object at iPos plus its resting position, unless the cell is covered by a
	/// grouped symbol.
	/// </summary>
	public void SetSingleSymbolPosition (int number, Vector3 iPos)
	{
		int rowCount = Model.Machine.SlotMachineBase.rowCount;
		Vector3 pos = Vector3.zero;
		
		if (positionsOffset [number] != ignore) {
			pos = ReelSpinningManager.visibleSymbolsPosition [number];
			
			pos.y += -positionsOffset [number] * ReelSpinningManager.gap * ReelSpinningManager.s_scale;
			symbolScripts [symbolPointer [number]].thisTransform.position = iPos + pos;
		}
		
		if (number % rowCount == 0) {
			Vector3 movingPos = symbolScripts [symbolPointer [number]].thisTransform.position;
			movingPos.y += ReelSpinningManager.gap * ReelSpinningManager.s_scale;
		} else if ((number + 1 - rowCount >= 0) && ((number + 1 - rowCount) % rowCount == 0)) {
			pos = ReelSpinningManager.visibleSymbolsPosition [number];
			pos.y -= ReelSpinningManager.gap * ReelSpinningManager.s_scale;
		} 
	}
	
	/// <summary>
	/// reelID is one-based; each cell of that reel returns to its resting position, skipping
	/// covered cells.
	/// </summary>
	public void ResetPositions (int reelID)
	{
		for (int i = 0; i < Model.Machine.SlotMachineBase.rowCount; i++) {
			Vector3 pos = Vector3.zero;
			
			int index = Model.Machine.SlotMachineBase.rowCount * (reelID - 1) + i;
			
			if (positionsOffset [index] != ignore) {
				pos = ReelSpinningManager.visibleSymbolsPosition [index];
				pos.y += -positionsOffset [index] * ReelSpinningManager.gap * ReelSpinningManager.s_scale;
				symbolScripts [symbolPointer [index]].thisTransform.position = pos;
			}
		}
	}
	
	// Handles To create partially visible effect on reel column
	// Set the sprite imgae in greyScale in single frame (Like for scatter transition arrow highlight)
	public void DullSymbol (int symbolNumber)
	{
		symbolScripts [symbolPointer [symbolNumber]].ActiveSprite ();
	}

	#region wild animation shimmy
	public void PlayRandomWildAnimation (int pointerIdx) {
		symbolScripts [symbolPointer [pointerIdx]].PlayRandomWildAnimation ();
	}
	public void HideRandomWild () {
		// Covered cells share their group's object, so that object receives the stop call more
		// than once.
		for (int i = 0; i < symbolPointer.Length; i++) {
			symbolScripts[symbolPointer[i]].StopRandomWildAnimation();
		}
	}
	
	/// <summary>
	/// Shows the expanding overlay only on non-sticky columns holding symbol id 0 that some match
	/// line uses; the cell objects are hidden first, then the overlay appears.
	/// </summary>
	public void ShowExpandingWild (int columnNumber) {
        if (Model.Machine.SlotMachineBase.stickyWildColumn != null && Model.Machine.SlotMachineBase.stickyWildColumn[columnNumber]) {
			return;
		}
		
		bool hasWild = false;
		for (int i = 0; i < Model.Machine.SlotMachineBase.rowCount; i++ ) {
			if ( Model.Machine.SlotMachineBase.spinOutcomeSymbols[i,columnNumber] == 0 ){
				hasWild = true;
				break;
			}
		}
		
		if (!hasWild) return;
		
		for (int i = 0; i < Model.Machine.SlotMachineBase.matchData.Count; i++ ) {
			if ( Model.Machine.SlotMachineBase.matchData[i].matching.Get(columnNumber)) {
				StartCoroutine (HideBackgroundSymbols(columnNumber, 2));
				break;
			}
		}
	}

	public void HideExpandingWild (int columnNumber)
	{
		// -1 means every column; sticky columns are always left alone.
		if (columnNumber == -1) {
			for (int i = 0; i < Model.Machine.SlotMachineBase.columnCount; i++) {
                if (Model.Machine.SlotMachineBase.stickyWildColumn != null && Model.Machine.SlotMachineBase.stickyWildColumn [i])
					continue;
				expandingWildAdditions.HideExpandingWild (i);
			}
		} else {
            if (Model.Machine.SlotMachineBase.stickyWildColumn != null && Model.Machine.SlotMachineBase.stickyWildColumn [columnNumber])
				return;	//Do not disturb the sticky column while making Hiding expanding column animation
			expandingWildAdditions.HideExpandingWild (columnNumber);
		}
	}

	/// <summary>
	/// Only columns already marked sticky get the overlay, after their cell objects are hidden.
	/// </summary>
	public void ShowStickyWild (int columnNumber, bool isGeisha)
	{
        if (Model.Machine.SlotMachineBase.stickyWildColumn != null && Model.Machine.SlotMachineBase.stickyWildColumn [columnNumber]) {
			StartCoroutine (HideBackgroundSymbols(columnNumber, 1));
		}
	}

	/// <summary>
	/// Does nothing until a sticky column array exists; -1 clears every column, and each column's
	/// cell objects are shown again after 0.2 seconds.
	/// </summary>
	public void HideStickyWild (int columnNumber)
	{
        if (Model.Machine.SlotMachineBase.stickyWildColumn != null) {
			if (columnNumber == -1) {
				for (int i = 0; i < Model.Machine.SlotMachineBase.columnCount; i++) {
					expandingWildAdditions.HideStickyWild (i);
					StartCoroutine (ShowBackgroundSymbols (i));
				}
			} else {
				expandingWildAdditions.HideStickyWild (columnNumber);
				StartCoroutine (ShowBackgroundSymbols (columnNumber));
			}
		}
	}
	
	IEnumerator ShowBackgroundSymbols (int columnNumber) {
		yield return new WaitForSeconds (0.2f);
		int rowCount = Model.Machine.SlotMachineBase.rowCount;
		for (int i = 0 ; i < rowCount ; i++) {
			// A destroyed pooled object compares equal to null in Unity, so it is skipped.
			if (symbolScripts [symbolPointer [i + rowCount * columnNumber]] != null) {
				symbolScripts [symbolPointer [i + rowCount * columnNumber]].gameObject.SetActive (true);
			}
		}
	}
	
	/// <summary>
	/// stickyOrExpanding picks the overlay shown after the column's objects are hidden: 1 for
	/// sticky, 2 for expanding.
	/// </summary>
	IEnumerator HideBackgroundSymbols (int columnNumber, int stickyOrExpanding) {
		yield return new WaitForSeconds (0.2f);
		int rowCount = Model.Machine.SlotMachineBase.rowCount;
		for (int i = 0 ; i < rowCount ; i++) {
			if (symbolScripts [symbolPointer [i + rowCount * columnNumber]] != null) {
				symbolScripts [symbolPointer [i + rowCount * columnNumber]].StopEffects ();
				// Each object is deactivated one frame after its effects stop.
				yield return null;
				symbolScripts [symbolPointer [i + rowCount * columnNumber]].gameObject.SetActive (false);
			}
		}
		if (stickyOrExpanding == 1) {
			expandingWildAdditions.ShowStickyWild (columnNumber);
		} else if (stickyOrExpanding == 2) {
			expandingWildAdditions.ShowExpandingWild (columnNumber);
		}
	}
	#endregion

	// Show the flash above the connect 3 scatter instead of the connect 2 both.
	void ShowScatterFlash (int columnNumber)
	{
		// Counted before the null check, so every call advances the parity.
		scatterSoundCount++;
		if (Model.Machine.SlotMachineBase.spinOutcomeSymbols == null)
			return;

        for (int i = 0; i < Model.Machine.SlotMachineBase.rowCount; i++) {
            int symbol = Model.Machine.SlotMachineBase.spinOutcomeSymbols[i, columnNumber];
			// Strips the cascading tag before comparing ids.
			if (symbol > ignore)
				symbol -= ignore;
			if (symbol == Model.Machine.SlotMachineBase.scatterId || symbol == Model.Machine.SlotMachineBase.bonusId) {
                symbolScripts[symbolPointer[Model.Machine.SlotMachineBase.rowCount * columnNumber + i]].ShowFlashScatter();
				// Sound plays only on odd-numbered calls, once for each scatter or bonus symbol in
				// that column.
				if (scatterSoundCount % 2 == 1) {
					Audiomanager.Audio.PlaySfx (SFX.ScatterFlash);
				}
			}
		}
	}
	#endregion
	//FS Transition
	public Transform GetSymbolTransform (int symbolPointerIdx) {
		// Covered cells return their group's object transform.
		return symbolScripts [symbolPointer [symbolPointerIdx]].thisTransform;
	}
	public void ShowOnReelBonusTransition (int symbolPointerIdx) {
		symbolScripts [symbolPointer [symbolPointerIdx]].ShowOnReelBonusTransition ();
	}
	public void HideOnReelBonusTransition (int symbolPointerIdx) {
		symbolScripts [symbolPointer [symbolPointerIdx]].HideOnReelBonusTransition ();
	}

	#region Play Animation;Stop Animation;Show and Hide Scatter Flash
	
	// Play Animation of the symbol on winning.
	public void PlayAnimation (int symbolPointerIdx)
	{
		symbolScripts [symbolPointer [symbolPointerIdx]].PlayEffects ();
	}

	public void PlaySplitAnimation (int symbolPointerIdx)
	{
		symbolScripts [symbolPointer [symbolPointerIdx]].PlaySplitAnimation ();
	}

	// Stop Animation
	public void StopAnimation (int symbolNumber) {
		symbolScripts [symbolPointer [symbolNumber]].StopEffects ();
	}

	/// <summary>
	/// Covered cells share objects, so an object can get StopEffects more than once.
	/// </summary>
	public void StopAllAnimation () {
		for (int i = 0; i < symbolPointer.Length; i++) {
			symbolScripts [symbolPointer [i]].StopEffects ();
		}
	}

	public bool IsPlaying (int symbolNumber) {
		return symbolScripts [symbolPointer [symbolNumber]].isPlaying ();
	}
	#endregion

	#region Cascading
	// Reset the position of the symbols while start spinning for cascading.
	public void ResetSymbolPositions ()
	{
		// Nothing to reset before the first instancing.
		if (symbolScripts.Count == 0)
			return;
		for (int i = 0; i < symbolPointer.Length; i++) {
			// Cascading freezes physics and keeps objects visible; otherwise each object is
			// deactivated a frame after its effects stop.
			if (Model.Machine.SlotMachineBase.isCascading) {
				Rigidbody2D rbody = symbolScripts [symbolPointer [i]].GetComponent<Rigidbody2D> ();
				
				rbody.isKinematic = true;
				
				rbody.gravityScale = 0f;
				
				rbody.velocity = Vector2.zero;
				
				symbolScripts [symbolPointer [i]].gameObject.SetActive (true);
			} else {
				StartCoroutine (DeactivateSymbol (i));
			}
			// Every object returns to the pool's origin until it is placed again.
			symbolScripts [symbolPointer [i]].thisTransform.localPosition = Vector3.zero;

		}
	}

    /// <summary>
    /// Moves matched cells' objects to the top of each column's pointer list before new symbols are
    /// assigned.
    /// </summary>
    public void ResetMatchedSymbolPositions()
    {
		int reelCount = Model.Machine.SlotMachineBase.columnCount;
		int lineCount = Model.Machine.SlotMachineBase.rowCount;

		if (symbolScripts.Count == 0)
			return;

        for (int columnNumber = 0; columnNumber < reelCount; columnNumber++) {
			int[] indexes = new int[lineCount];    
		
            for (int rowNumber = 0; rowNumber < lineCount; rowNumber++) {
                // Outcome ids tagged with the marker are the matched cells of this cascade.
                if (Model.Machine.SlotMachineBase.spinOutcomeSymbols[rowNumber, columnNumber] >= ignore) {

					Rigidbody2D rbody = 
						symbolScripts [symbolPointer [columnNumber * lineCount + rowNumber]].GetComponent<Rigidbody2D> ();
			
					rbody.isKinematic = true;
			
					rbody.gravityScale = 0f;
			
					rbody.velocity = Vector2.zero;

					symbolScripts [symbolPointer [columnNumber * lineCount + rowNumber]].thisTransform.localPosition = Vector3.zero;
		
					// Tags the pointer so ShiftArray can tell matched cells from survivors.
					symbolPointer [columnNumber * lineCount + rowNumber] += ignore;
				}
				indexes [rowNumber] = symbolPointer [columnNumber * lineCount + rowNumber];
			}
			// E.g. pointers [a, b, c] with b tagged become [b, a, c]: matched objects take the
			// lowest row indexes and survivors move down in order.
			indexes = ShiftArray (indexes);
        	
			for (int rowNumber = 0; rowNumber < lineCount; rowNumber++) {
				symbolPointer [columnNumber * lineCount + rowNumber] = indexes[rowNumber];
				if (indexes[rowNumber] >= ignore) {
					// Tag removed so the pointer is a plain pool index again.
					symbolPointer [columnNumber * lineCount + rowNumber] -= ignore;
				}
			}
		}
	}
    #endregion

	IEnumerator DeactivateSymbol(int idx) {
		symbolScripts [symbolPointer [idx]].StopEffects ();
		yield return null;
		symbolScripts [symbolPointer [idx]].gameObject.SetActive (false);
	}

	/// <summary>
	/// Returns a copy of the first rowCount entries with tagged entries moved to the front in their
	/// original order and untagged ones after them, also in order; e.g. [a, b, c*] becomes [c*, a,
	/// b].
	/// </summary>
	int[] ShiftArray (int[] array) {
		int lineCount = Model.Machine.SlotMachineBase.rowCount;
		int[] newArray = new int[lineCount];

		for (int i = 0; i < lineCount; i++) {
			newArray [i] = array [i];
		}

		for (int i = 0; i < lineCount; i++) {
			if (newArray[i] >= ignore){
				// Inserts the tagged entry before the first untagged one and shifts the entries
				// between them right by one.
				for (int j = 0; j < i; j++) {
					if (newArray[j] >= ignore)
						continue;
					int temp = newArray[j];
					newArray[j] = newArray[i];
					for (int k = i; k > j + 1; k--) {
						newArray[k] = newArray[k - 1];
					}
					newArray[j + 1] = temp;
					break;
				}
			}
		}
		return newArray;
	}
	#region Destroyers
	private void OnDisable ()
	{
		// Unsubscribes what OnEnable subscribed.
		EventManager.SingleReelStoppedEvent -= SetSymbolsPosition;
		EventManager.ShowOutcomeSymbolsEvent -= SetSymbolsPosition;
	}
	
	#endregion
}
