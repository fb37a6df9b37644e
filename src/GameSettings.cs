using UnityEngine;

/// <summary>
/// The game's global settings and the state of the current run.
/// </summary>
public class GameSettings : MonoBehaviour {

	public static GameSettings _instance;

	public static int _CurrentCharacterSlot = 1;
	public static int _CurrentLevel;
	public static int _LevelCap = 50;
	public static float _BonusEXP = 1;
	public static bool _Options_SFXEnabled = true;
	public static bool _Options_EnemyHPBarsEnabled = true;
	public static bool _DisableJoystick;
	public static bool _GameOver;
	public static int _CurrentDifficultyUnlocked;
	public static int _BagsOwned;

	void Awake()
	{
		_instance = this;
		// Two bags come with every character; the store sells the third to fifth.
		_BagsOwned = PlayerPrefs.GetInt("CHARACTER" + _CurrentCharacterSlot + "_BagsUnlocked", 2);
	}

	public void PauseGame(bool pause)
	{
		Time.timeScale = pause ? 0 : 1;
	}
}
