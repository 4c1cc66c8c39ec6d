// Stand-in for NGUI's tweens (UITweener, TweenAlpha, TweenColor, TweenPosition, TweenScale, TweenWidth; NGUI not rebuilt): while enabled, a tween moves its value linearly from `from` to `to` over `duration` seconds (unscaled time when ignoreTimeScale), after `delay`.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
		Loop
	}

	public Style style = Style.Once;
	public bool ignoreTimeScale = true;
	public float delay = 0f;
	public float duration = 1f;

	private bool mStarted;
	private float mDelayLeft;
	private float mFactor;

	void Update()
	{
		DoUpdate();
	}

	/// <summary>
	/// The first update after a (re)start only begins the tween; time counts from the next one.
	/// Once ends at the target and switches the tween off; Loop wraps back to the start.
	/// </summary>
	private void DoUpdate()
	{
		float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
		if (!mStarted)
		{
			mStarted = true;
			mDelayLeft = delay;
			delta = 0f;
		}
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= delta;
			return;
		}

		float amountPerDelta = duration > 0f ? 1f / duration : 1000f;
		mFactor += amountPerDelta * delta;

		if (style == Style.Loop)
		{
			mFactor -= System.MathF.Floor(mFactor);
			OnUpdate(mFactor);
		}
		else if (duration == 0f || mFactor > 1f)
		{
			mFactor = System.Math.Clamp(mFactor, 0f, 1f);
			OnUpdate(mFactor);
			enabled = false;
		}
		else
		{
			OnUpdate(mFactor);
		}
	}

	public void PlayForward()
	{
		enabled = true;
		DoUpdate();
	}

	/// <summary>
	/// Puts the value back at `from`; the delay counts again.
	/// </summary>
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = 0f;
		OnUpdate(mFactor);
	}

	/// <summary>
	/// Applies the value at aFactor (0 = from, 1 = to).
	/// </summary>
	protected abstract void OnUpdate(float aFactor);
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float aFactor)
	{
		UIRect rect = GetComponent<UIRect>();
		if (rect != null)
		{
			rect.alpha = from + (to - from) * aFactor;
		}
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void OnUpdate(float aFactor)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
		{
			widget.color = Color.Lerp(from, to, aFactor);
		}
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float aFactor)
	{
		transform.localPosition = from * (1f - aFactor) + to * aFactor;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float aFactor)
	{
		transform.localScale = from * (1f - aFactor) + to * aFactor;
	}
}

public class TweenWidth : UITweener
{
	public int from = 100;
	public int to = 100;

	protected override void OnUpdate(float aFactor)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
		{
			widget.width = (int)System.Math.Round(from + (to - from) * aFactor);
		}
	}
}
