/// <summary>
/// A mini game's pairing of bonus prizes with their probabilities (see KeyValueObject); MiniGameLogic
/// declares one but reads nothing from it.
/// </summary>
public class BonusProbabilityPair
{
}
