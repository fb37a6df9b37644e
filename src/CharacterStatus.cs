using UnityEngine;

/// <summary>
/// Levels the player up.
/// </summary>
public class CharacterStatus : MonoBehaviour {

	public int StatusPointsPerLevel = 5;
	public int SkillPointsPerLevel = 1;

	/// <summary>
	/// Takes one level's worth of EXP, so CharacterHUD.UpdateEXPUI_ADDEXP can loop until EXP is
	/// below MaxEXP. Points are granted, the bars refilled and the new level shown.
	/// </summary>
	public void LevelUp()
	{
		CharacterStats stats = GetComponent<CharacterStats>();
		stats.EXP -= stats.MaxEXP;
		stats.Level++;
		stats.MaxEXP = CharacterStats.EXPPerLevel * stats.Level;
		stats.StatusPoints += StatusPointsPerLevel;
		stats.SkillPoints += SkillPointsPerLevel;
		PlayerPrefsElite.SetInt("CHARACTER" + GameSettings._CurrentCharacterSlot + "_SkillPoints", stats.SkillPoints);
		stats.RestoreHP(stats.MaxHP);
		stats.RestoreMP(stats.MaxMP);
		CharacterHUD.instance.UpdateLevelUI();
	}
}
