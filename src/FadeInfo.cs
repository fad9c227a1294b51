/// <summary>
/// The target and length of a fade, handed to a DoFade coroutine.
/// </summary>
public class FadeInfo {
	public float targetValue;
	public float duration;

	public FadeInfo(float targetValue, float duration) {
		this.targetValue = targetValue;
		this.duration = duration;
	}
}
