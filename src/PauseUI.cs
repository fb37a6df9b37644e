using UnityEngine;

/// <summary>
/// The pause window; its resume button calls PauseGame(false).
/// </summary>
public class PauseUI : MonoBehaviour {

	public GameObject PauseWindow;

	public void PauseGame(bool pause)
	{
		PauseWindow.SetActive(pause);
		GameSettings._instance.PauseGame(pause);
	}
}
