/*
 * Empty component; its RequireComponent attribute makes Unity add a CharacterSystem alongside it.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterSystem))]
public class PlayerSave : MonoBehaviour
{
	public PlayerSave()
	{
	}
}
