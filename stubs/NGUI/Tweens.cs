// Stand-in for NGUI's TweenPosition and TweenScale: Begin animates the object's local position or
// scale from its current value to the target over the duration, in real time.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration;
	public Vector3 from;
	public Vector3 to;
	float m_StartTime;

	protected abstract Vector3 value { get; set; }

	protected static T Begin<T>(GameObject go, float duration, Vector3 to) where T : UITweener
	{
		T tween = go.GetComponent<T>() ?? go.AddComponent<T>();
		tween.from = tween.value;
		tween.to = to;
		tween.duration = duration;
		tween.m_StartTime = Time.realtimeSinceStartup;
		tween.enabled = true;
		if (duration <= 0f)
			tween.Update();
		return tween;
	}

	void Update()
	{
		float factor = duration <= 0f ? 1f : (Time.realtimeSinceStartup - m_StartTime) / duration;
		value = Vector3.Lerp(from, to, factor);
		if (factor >= 1f)
			enabled = false;
	}
}

public class TweenPosition : UITweener
{
	protected override Vector3 value
	{
		get { return transform.localPosition; }
		set { transform.localPosition = value; }
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		return Begin<TweenPosition>(go, duration, pos);
	}
}

public class TweenScale : UITweener
{
	protected override Vector3 value
	{
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		return Begin<TweenScale>(go, duration, scale);
	}
}
