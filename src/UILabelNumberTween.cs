using System.Globalization;
using UnityEngine;

/// <summary>
/// Counts the number on this object's UILabel up or down to a target, one step per frame.
/// </summary>
public class UILabelNumberTween : MonoBehaviour
{
	private UILabel label;
	private double from;
	private double to;
	private long steps;
	private long step;
	private float delay;
	private bool tweening;

	void Awake()
	{
		label = GetComponent<UILabel>();
	}

	/// <summary>
	/// After delay seconds, moves from the number shown now to target in the given number of
	/// frames; the label ends on the exact target. A new call replaces a running count.
	/// </summary>
	public void StartTweening(double target, long steps, float delay)
	{
		if (label == null)
			label = GetComponent<UILabel>();

		double shown;
		if (label == null || !double.TryParse(label.text, NumberStyles.Float, CultureInfo.InvariantCulture, out shown))
			shown = target;

		from = shown;
		to = target;
		this.steps = steps > 0 ? steps : 1;
		this.delay = delay;
		step = 0;
		tweening = true;
	}

	void Update()
	{
		if (!tweening)
			return;

		if (delay > 0)
		{
			delay -= Time.deltaTime;
			return;
		}

		step++;
		if (step >= steps)
		{
			tweening = false;
			label.text = to.ToString(CultureInfo.InvariantCulture);
		}
		else
		{
			double value = from + (to - from) * step / steps;
			label.text = System.Math.Round(value).ToString(CultureInfo.InvariantCulture);
		}
	}
}
