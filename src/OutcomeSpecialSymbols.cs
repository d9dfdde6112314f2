/// <summary>
/// Codes of the special symbols in a spin outcome: a special-symbol row k of the math model
/// lands on the reels as 99 + k, and 102 is the cash symbol placed after matching.
/// </summary>
public enum OutcomeSpecialSymbols
{
	NilSymbol = 99,
	DollarSymbol = 100,
	StaticWild = 102,
	TwoReelSymbol = 101
}
