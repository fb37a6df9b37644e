using UnityEngine;

/// <summary>
/// Reports achievements to the platform's achievement service.
/// </summary>
public class AchivementSystem : MonoBehaviour {

	public static AchivementSystem instance;

	void Awake()
	{
		instance = this;
	}

	public void UnlockFollowingAchievement(string id)
	{
		Social.ReportProgress(id, 100.0, success => { });
	}
}
