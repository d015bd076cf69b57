// Stand-in for NGUI (a paid Unity package): TweenPosition, sliding a panel between two local positions.
using UnityEngine;
using AnimationOrTween;

public class TweenPosition : MonoBehaviour
{
	public Vector3 from, to;
	public float duration = 0.3f;
	Direction mDirection = Direction.Reverse;
	float factor;
	bool playing;

	public Direction direction { get { return mDirection; } }

	public void Toggle() { Play(mDirection == Direction.Forward ? Direction.Reverse : Direction.Forward); }
	public void PlayForward() { Play(Direction.Forward); }
	public void PlayReverse() { Play(Direction.Reverse); }

	void Play(Direction dir)
	{
		mDirection = dir;
		playing = true;
	}

	void Update()
	{
		// Moves only after a Play call, while an enabled NGUI tween runs on its own.
		if(!playing) return;
		factor = Mathf.Clamp01(factor + (int)mDirection * Time.deltaTime / duration);
		transform.localPosition = Vector3.Lerp(from, to, factor);
		if(factor == 0f || factor == 1f) playing = false;
	}
}
