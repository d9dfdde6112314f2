/// <summary>
/// A step run after line matching that writes extra symbols into the outcome. Cells marked -1
/// in matchedSymbols (column * rowCount + row) are taken, by a win or by an earlier step.
/// </summary>
public interface IExtraSymbolCalculator
{
	void Calculate(ref int[] matchedSymbols, System.Random generator);
}
