using UnityEngine;

/// <summary>
/// Sits on the player and makes it known to every other script.
/// </summary>
public class PlayerManager : MonoBehaviour {

	public static GameObject _Player;

	// Set in Awake, since every Start reads it.
	void Awake()
	{
		_Player = gameObject;
	}
}
