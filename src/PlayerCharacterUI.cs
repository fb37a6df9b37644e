/*
 * Drives the player's basic attack combo and the sliding movement during attacks. An accepted
 * press of the first attack button advances AttackID through 1, 2, 3 and back to 1, starts the
 * attack on CharacterSystem and arms a one-second timer that resets the combo. ResetAttackID
 * clears the attacking flag that blocks further presses. The two EnableMoveForward methods set
 * flags that Update turns into per-frame CharacterMotor movement until a coroutine clears them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerCharacterUI : ItemUI
{
	[HideInInspector] public CharacterSystem character;
	CharacterMotor characterMotor;
	[HideInInspector] public CharacterSkillManager characterSkill;
	[HideInInspector] public UpdateUI updateUI;
	[HideInInspector] public int AttackID = 0;
	
	bool isMoveForwardAttack = false;
	int directionStep = 1;
	public float HowLongIsDirectionStep = 0.25f;
	public float moveSpeedOfComboAttack = 1.0f;
	
	bool isRangedPerson;
	
	bool isMoveForwardAttackSpecial = false;
	int directionStepSpecial = 1;
	float moveSpeedOfComboAttackSpecial = 1.0f;

	void Start()
	{
		isRangedPerson = GetComponent<CharacterStats>().doesShootProjectile;

		characterMotor = GetComponent<CharacterMotor>();
		if (gameObject.GetComponent<CharacterSystem>())
		{
			// Left null when the component is missing; the button and reset methods need it.
			character = gameObject.GetComponent<CharacterSystem>();
		}
	}
	void ComboTimer()
	{	
		AttackID = 0;
		characterMotor.isAttacking = false;
	}
	
	public void CheckIfHittedAnythingAndDamage()
	{
		gameObject.GetComponent<CharacterAttack>().StartDamage();
		if (isRangedPerson == true)
		{
			gameObject.GetComponent<CharacterAttack>().DoDamage(false, AttackID, 0, true);
			gameObject.GetComponent<CharacterAttack>().launchProjectile(AttackID);
		}
		else
		{
			gameObject.GetComponent<CharacterAttack>().DoAttack(false, AttackID);
		}
    }
	
	/// <summary>
	/// If a second call starts while an earlier coroutine still waits, the earlier one clears the
	/// flag at its own time.
	/// </summary>
	IEnumerator MoveForwardCanceller(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		isMoveForwardAttack = false;
	}
	
	IEnumerator MoveForwardCancellerSpecial(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		isMoveForwardAttackSpecial = false;
	}
	
	public void EnableMoveForwardWhileAttackingSpecial(int direction, float HowLong, float moveSpeed)
	{
		isMoveForwardAttackSpecial = true;
		
		directionStepSpecial = direction;
		
		moveSpeedOfComboAttackSpecial = moveSpeed;
		
		StartCoroutine(MoveForwardCancellerSpecial(HowLong));
	}
	
	public void EnableMoveForwardWhileAttacking(int direction)
	{
		isMoveForwardAttack = true;
		
		directionStep = direction;
		
		StartCoroutine(MoveForwardCanceller(HowLongIsDirectionStep));
	}
	
	public void ResetSkillID()
	{
		character.animator.SetInteger("SkillID", 0);
	}
	
	public void ResetAttackID()
	{
		characterMotor.isAttacking = false;
		
		character.animator.SetInteger("AttackID", 0);
	}

	public void PlayerAttack1ButtonPress()
	{
		if (characterMotor.isAttacking == false && character.Stunned == false)
		{
			// CancelInvoke stops every pending Invoke on this component, so IsInvoking below is
			// false and the one-second reset timer restarts on each accepted press.
			CancelInvoke();
			
			characterMotor.isAttacking = true;
			
			// Example: after the third hit AttackID 3 wraps to 0, and the increment makes it 1.
			if(AttackID == 3)
			{
				AttackID = 0;
			}
			
			AttackID = AttackID + 1;

			character.Attack(AttackID);
			
			if(!IsInvoking())
			{
				Invoke("ComboTimer", 1);
			}
		}
	}
	
	public void PlayerAttack2ButtonPress()
	{
	}

	void Awake()
	{

	}
	
	void Update()
	{
		// The two movement channels are independent; when both are on, the motor is moved twice in
		// one frame.
		if (isMoveForwardAttack)
		{
			characterMotor.MoveWhileAttacking(directionStep, moveSpeedOfComboAttack);
		}
		
		if (isMoveForwardAttackSpecial)
		{
			characterMotor.MoveWhileAttacking(directionStepSpecial, moveSpeedOfComboAttackSpecial);
		}
	}
}
