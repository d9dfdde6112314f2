// Stand-in for NGUI's UITweener: the base of the tweens; runs a 0..1 factor over time in Update and fires onFinished.
//
// API for subclasses (the stock tweens here and the game's own, e.g. TweenHop/TweenX):
//   protected abstract void OnUpdate(float factor, bool isFinished)
//       Apply the tween at factor: usually from * (1 - factor) + to * factor. factor has the easing (method) and the
//       animationCurve applied already, so it may leave 0..1 for an overshooting curve. isFinished is true on the
//       last sample of a Once play. from/to (and a value property) belong to the subclass.
//   public static T Begin<T>(GameObject go, float duration) where T : UITweener
//       Gets T on go (adds it when missing) and restarts it: duration as given, delay 0, style Once, method Linear,
//       no curve, factor 0, playing forward, enabled. onFinished is kept. The caller then sets from/to; a typical
//       static Begin(go, duration, to) sets from = current value, to = to, and Sample(1f, true) when duration <= 0.
//   Fields: method (Method.Linear/EaseIn/EaseOut), style (Style.Once/Loop/PingPong), animationCurve
//       (null = straight line), ignoreTimeScale (true: runs on unscaled time, as while Time.timeScale is 0),
//       delay (seconds before the first step after Begin/ResetToBeginning), duration (seconds, one way),
//       onFinished (List<EventDelegate>, run when a Once play reaches its end, forward or reverse).
//   Members: amountPerDelta (factor change per second, signed by direction),
//       enabled (Behaviour), Play(bool forward), PlayForward(), PlayReverse(),
//       ResetToBeginning() (back to the start of the current direction, delay again, samples), Sample(factor, isFinished).
//   The stepping is in `protected virtual void Update()`: a subclass that needs its own Update overrides it and calls
//   base.Update(); a subclass must not declare a separate non-override Update, which would hide the stepping.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut }
	public enum Style { Once, Loop, PingPong }

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public AnimationCurve animationCurve;
	public bool ignoreTimeScale = true;
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor;
	float mDirection = 1f;
	bool mStarted;
	float mDelayLeft;

	public float amountPerDelta { get { return duration > 0f ? mDirection / duration : mDirection * 1000f; } }

	protected abstract void OnUpdate(float factor, bool isFinished);

	protected virtual void Update()
	{
		float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!mStarted)
		{
			mStarted = true;
			mDelayLeft = delay;
		}
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= dt;
			if (mDelayLeft > 0f) return;
			dt = -mDelayLeft;
			mDelayLeft = 0f;
		}

		mFactor += amountPerDelta * dt;
		if (style == Style.Loop)
		{
			if (mFactor > 1f || mFactor < 0f) mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
				mDirection = -mDirection;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= Mathf.Floor(mFactor);
				mDirection = -mDirection;
			}
		}

		if (style == Style.Once && (mFactor >= 1f || mFactor <= 0f) && (mFactor >= 1f) == (mDirection > 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			Finish();
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	// Delegates added while the list runs (a callback restarting this tween) wait for the next finish.
	void Finish()
	{
		List<EventDelegate> running = onFinished;
		onFinished = new List<EventDelegate>();
		try
		{
			EventDelegate.Execute(running);
		}
		finally
		{
			foreach (EventDelegate d in onFinished)
				if (!running.Contains(d)) running.Add(d);
			onFinished = running;
		}
	}

	public void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		if (method == Method.EaseIn) val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
		else if (method == Method.EaseOut) val = Mathf.Sin(0.5f * Mathf.PI * val);
		if (animationCurve != null) val = animationCurve.Evaluate(val);
		OnUpdate(val, isFinished);
	}

	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
	}

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mDirection < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.mFactor = 0f;
		comp.mDirection = 1f;
		comp.duration = duration;
		comp.delay = 0f;
		comp.style = Style.Once;
		comp.method = Method.Linear;
		comp.animationCurve = null;
		comp.enabled = true;
		return comp;
	}
}
