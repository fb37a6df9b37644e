using UnityEngine;

/// <summary>
/// The HUD's skill bar. Its holder has the children "0".."4" and "EmptySkill0".."EmptySkill4",
/// which CharacterUI reorders so that the skills in use come first.
/// </summary>
public class SkillChooser : MonoBehaviour {

	public static SkillChooser instance;

	public GameObject skillholder;

	// Set in Awake, since CharacterUI.Start uses it.
	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// The bar shows its first three children.
	/// </summary>
	public void UpdateSkillIcons()
	{
		for (int i = 0; i < skillholder.transform.childCount; i++)
		{
			skillholder.transform.GetChild(i).gameObject.SetActive(i < 3);
		}
	}
}
