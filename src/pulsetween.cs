using UnityEngine;
using DG.Tweening;

/// <summary>
/// Pulses an icon's scale.
/// </summary>
public class pulsetween : MonoBehaviour {

	public float PulseScale = 1.2f;
	public float PulseTime = 0.25f;

	bool pulsing;

	public void StartPulseOnce()
	{
		pulsing = false;
		Pulse();
	}

	/// <summary>
	/// Pulses until StopPulse.
	/// </summary>
	public void StartPulse()
	{
		pulsing = true;
		Pulse();
	}

	public void StopPulse()
	{
		pulsing = false;
		DOTween.Kill(transform, false);
		transform.localScale = Vector3.one;
	}

	void Pulse()
	{
		// Killing this transform's tweens and resetting to scale 1 first lets a new pulse replace
		// a running one instead of stacking on it.
		DOTween.Kill(transform, false);
		transform.localScale = Vector3.one;
		transform.DOScale(Vector3.one * PulseScale, PulseTime).OnComplete(delegate () {
			transform.DOScale(Vector3.one, PulseTime).OnComplete(delegate () {
				if (pulsing)
					Pulse();
			});
		});
	}
}
