using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Shows one message at a time in the middle of the screen.
/// </summary>
public class MSGSystem : MonoBehaviour {

	public static MSGSystem _instance;

	public Text MessageText;
	public CanvasGroup MessageGroup;

	void Awake()
	{
		_instance = this;
	}

	/// <summary>
	/// The message stays for duration seconds. Tweens run on unscaled time, so it also goes while
	/// the game is paused.
	/// </summary>
	public void DisplayMSG(string text, float duration, Color color)
	{
		DOTween.Kill(MessageGroup, false);
		MessageText.text = text;
		MessageText.color = color;
		MessageGroup.alpha = 1;
		MessageGroup.DOFade(1, duration).OnComplete(delegate () {
			MessageGroup.alpha = 0;
		});
	}
}
