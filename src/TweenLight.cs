using UnityEngine;

/// <summary>
/// The free chest button's glow: fades the glow widget in as the tween runs.
/// </summary>
public class TweenLight : UITweener {

	public UIWidget glow;

	protected override void OnUpdate(float factor, bool isFinished) {
		glow.alpha = factor;
	}
}
