using UnityEngine;

/// <summary>
/// Drives a character's animator.
/// </summary>
public class CharacterSystem : MonoBehaviour {

	[HideInInspector] public Animator animator;
	[HideInInspector] public bool Stunned;

	void Awake()
	{
		animator = GetComponent<Animator>();
	}

	/// <summary>
	/// Starts attack 1, 2 or 3; PlayerCharacterUI.ResetAttackID sets it back to 0.
	/// </summary>
	public void Attack(int id)
	{
		animator.SetInteger("AttackID", id);
	}
}
