// ---------------------
// Generic Methods
// ---------------------
namespace Extensions
{
	using UnityEngine;
	using System.Collections.Generic;

	/// <summary>
	/// Tween helpers for NGUI: SetTween picks a tweener by TweenType, starts it and applies the
	/// shared options.
	/// </summary>
	public static class ExtensionMethods
	{
		/// <summary>
		/// Sets up and starts a tween on the game object with the given parameters
		/// </summary>
		public static UITweener SetTween(
			this GameObject go
			, TweenType tw
			, PlayStyle playStyle = PlayStyle.Once
			, float playTime = 1f
			, float delay = 0
			, Vector3 from = new Vector3()
			, Vector3 to = new Vector3()
			, float sizeFrom = 100
			, float sizeTo = 100
			, float fadeFrom = 1
			, float fadeTo = 0
			, AnimationCurve animCurve = null
			, List<EventDelegate> delList = null
			)
		{
			// Set gameobj active
			if (go.activeSelf == false)
			{
				// Activation happens before the switch, so go is left active even when null is
				// returned for an unknown type or a missing widget.
				go.SetActive(true);
			}

			// Every case starts its tweener with the Begin helper and then overwrites delay, start
			// value and style; the cast from PlayStyle to UITweener.Style relies on the two enums
			// sharing underlying values.
			switch (tw)
			{
				case TweenType.TweenAlpha:
					// Alpha ensures a UIWidget is present first; fadeFrom and fadeTo default to 1
					// and 0, a fade-out.
					var widget = go.AddMissingComponent<UIWidget>();
					TweenAlpha tweenAlpha = TweenAlpha.Begin(go, playTime, fadeTo);
					tweenAlpha.delay = delay;
					// Assigning from after Begin makes the tween start at fadeFrom instead of
					// whatever Begin took as its start.
					tweenAlpha.from = fadeFrom;
					tweenAlpha.style = (UITweener.Style)playStyle;

					if (animCurve != null)
						tweenAlpha.animationCurve = animCurve;

					// Add once delegates on finished
					if (delList != null && playStyle == PlayStyle.Once)
					{
						// Callbacks are attached only in Once style, skipping null entries, and
						// each is flagged oneShot so it is dropped from onFinished after its first
						// call; the caller's delegate objects are changed in place.
						foreach (var d in delList)
						{
							if (d != null)
							{
								d.oneShot = true;
								EventDelegate.Add(tweenAlpha.onFinished, d);
							}
						}
					}

					return tweenAlpha;

				case TweenType.TweenScale:
					// With default arguments from and to are both Vector3.zero.
					TweenScale tweenScale = TweenScale.Begin(go, playTime, to);
					tweenScale.delay = delay;
					tweenScale.from = from;
					tweenScale.style = (UITweener.Style)playStyle;

					if (animCurve != null)
						tweenScale.animationCurve = animCurve;

					// Add once delegates on finished
					if (delList != null && playStyle == PlayStyle.Once)
					{
						foreach (var d in delList)
						{
							if (d != null)
							{
								d.oneShot = true;
								EventDelegate.Add(tweenScale.onFinished, d);
							}
						}
					}

					return tweenScale;

				case TweenType.TweenPosition:
					TweenPosition tweenObj = TweenPosition.Begin(go, playTime, to);
					tweenObj.delay = delay;
					tweenObj.from = from;
					tweenObj.style = (UITweener.Style)playStyle;

					if (animCurve != null)
						tweenObj.animationCurve = animCurve;

					// Add once delegates on finished
					if (delList != null && playStyle == PlayStyle.Once)
					{
						foreach (var d in delList)
						{
							if (d != null)
							{
								d.oneShot = true;
								EventDelegate.Add(tweenObj.onFinished, d);
							}
						}
					}

					return tweenObj;

				case TweenType.TweenHop:
					TweenHop tweenHop = TweenHop.Begin(go, playTime, to);
					tweenHop.delay = delay;
					tweenHop.from = from;
					// Hop reads its curvature from sizeFrom, 100 by default.
					tweenHop.curvature = sizeFrom; // start curvature as sizeFrom
					tweenHop.style = (UITweener.Style)playStyle;

					if (animCurve != null)
						tweenHop.animationCurve = animCurve;

					// Add once delegates on finished
					if (delList != null && playStyle == PlayStyle.Once)
					{
						foreach (var d in delList)
						{
							if (d != null)
							{
								d.oneShot = true;
								EventDelegate.Add(tweenHop.onFinished, d);
							}
						}
					}

					return tweenHop;

				case TweenType.TweenRotation:
					// The end passed to Begin is overwritten right after, when from and to take
					// the Vector3 angles.
					TweenRotation tweenRotation = TweenRotation.Begin(go, playTime, Quaternion.identity);
					tweenRotation.delay = delay;
					tweenRotation.from = from;
					tweenRotation.to = to;
					tweenRotation.style = (UITweener.Style)playStyle;

					if (animCurve != null)
						tweenRotation.animationCurve = animCurve;

					// Add once delegates on finished
					if (delList != null && playStyle == PlayStyle.Once)
					{
						foreach (var d in delList)
						{
							if (d != null)
							{
								d.oneShot = true;
								EventDelegate.Add(tweenRotation.onFinished, d);
							}
						}
					}

					return tweenRotation;

				case TweenType.TweenHeight:
					// Height and width tween an existing UIWidget and return null if there is
					// none; sizes are truncated to int, so sizeTo 99.7 gives 99.
					widget = go.GetComponent<UIWidget>();
					if (widget == null) return null;

					TweenHeight tweenH = TweenHeight.Begin(widget, playTime, (int)sizeTo);
					tweenH.delay = delay;
					tweenH.from = (int)sizeFrom;
					tweenH.style = (UITweener.Style)playStyle;

					if (animCurve != null)
						tweenH.animationCurve = animCurve;

					// Add once delegates on finished
					if (delList != null && playStyle == PlayStyle.Once)
					{
						foreach (var d in delList)
						{
							if (d != null)
							{
								d.oneShot = true;
								EventDelegate.Add(tweenH.onFinished, d);
							}
						}
					}

					return tweenH;

				case TweenType.TweenWidth:
					widget = go.GetComponent<UIWidget>();
					if (widget == null) return null;

					TweenWidth tweenW = TweenWidth.Begin(widget, playTime, (int)sizeTo);
					tweenW.delay = delay;
					tweenW.from = (int)sizeFrom;
					tweenW.style = (UITweener.Style)playStyle;

					if (animCurve != null)
						tweenW.animationCurve = animCurve;

					// Add once delegates on finished
					if (delList != null && playStyle == PlayStyle.Once)
					{
						foreach (var d in delList)
						{
							if (d != null)
							{
								d.oneShot = true;
								EventDelegate.Add(tweenW.onFinished, d);
							}
						}
					}

					return tweenW;

				// Any other TweenType starts nothing.
				default:
					return null;
			}
		}
	}
}
