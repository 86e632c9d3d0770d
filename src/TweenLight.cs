using UnityEngine;

/// <summary>
/// The free chest button's glow: fades the glow widget's alpha from one value to another.
/// </summary>
public class TweenLight : UITweener {

	public UIWidget glow;
	public float from = 0f;
	public float to = 1f;

	protected override void OnUpdate(float factor, bool isFinished) {
		glow.alpha = from + (to - from) * factor;
	}
}
