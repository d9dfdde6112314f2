/*
 * Shows and hides a prefabricated wild symbol per reel column, with showingExpanding recording
 * which columns are on. Expanding wilds are placed at the column's second-row symbol position.
 * Sticky wilds move only horizontally to that column.
 */
using UnityEngine;

public class ExpandingWildAdditions : MonoBehaviour {
	public bool[] showingExpanding;
	public SymbolScript[] expandingWilds;

	public void Start () {
        // An empty inspector array is sized to columnCount; expandingWilds is not resized, so it
        // needs at least columnCount entries.
        if (showingExpanding.Length == 0)
        {
            showingExpanding = new bool[Model.Machine.SlotMachineBase.columnCount];
        }
		for (int i=0; i<Model.Machine.SlotMachineBase.columnCount; i++) {
			showingExpanding[i]=false;
			if(expandingWilds[i] != null){
				expandingWilds[i].gameObject.SetActive(false);
			}
		}
	}

	public void ShowExpandingWild(int columnNumber) {

		if (showingExpanding [columnNumber])
			return;
		else {
			int rows = Model.Machine.SlotMachineBase.rowCount;
			showingExpanding [columnNumber] = true;
			// Positions are stored column by column, so columnNumber * rows + 1 is the second row;
			// with 3 rows, column 2 uses index 7.
			expandingWilds [columnNumber].thisTransform.position = ReelSpinningManager.visibleSymbolsPosition [columnNumber * rows + 1];
			expandingWilds [columnNumber].gameObject.SetActive (true);
			expandingWilds [columnNumber].ShowExpandingWild ();
		}
	}
	public void HideExpandingWild(int columnNumber) {
		if (!showingExpanding [columnNumber])
			return;
		else {
			showingExpanding [columnNumber] = false;
			expandingWilds [columnNumber].gameObject.SetActive (false);
			expandingWilds [columnNumber].HideExpandingWild ();
		}
	}

    /// <summary>
    /// Unlike ShowExpandingWild, there is no flag check and the symbol's own ShowExpandingWild is
    /// not called; y and z are kept from the current position.
    /// </summary>
    public void ShowStickyWild(int columnNumber)
    {
        if (expandingWilds[columnNumber] != null)
        {
            int rows = Model.Machine.SlotMachineBase.rowCount;
            showingExpanding[columnNumber] = true;
            Vector3 prevPos = expandingWilds[columnNumber].thisTransform.position;
            expandingWilds[columnNumber].thisTransform.position = new Vector3(ReelSpinningManager.visibleSymbolsPosition[columnNumber * rows + 1].x,prevPos.y,prevPos.z);
            expandingWilds[columnNumber].gameObject.SetActive(true);
        }
    }
    public void HideStickyWild(int columnNumber)
    {
        if (expandingWilds[columnNumber] != null)
        {
            Debug.Log("columnNumber : " + columnNumber);
            // Clearing the flag lets a later ShowExpandingWild run again for this column.
            showingExpanding[columnNumber] = false;
            expandingWilds[columnNumber].gameObject.SetActive(false);
        }
    }
}
