/*
 * Offers two options, do nothing or enable and then play, with DoNothing at 0 as the default.
 */
namespace AnimationOrTween
{
	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1
	}
}
