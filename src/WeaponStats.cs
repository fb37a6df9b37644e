/*
 * Weapon equipment: Start runs the shared equip setup, SetUpTheEquipment sends Min_DMG and Max_DMG
 * to the player's CharacterStats, and UnequipDefaultStats sets that range to 0 and 0 before
 * removing the bonuses.
 */
using UnityEngine;

public class WeaponStats : EquipmentStats 
{	
	[HideInInspector] public bool DefaultTab = true;
	[HideInInspector] public int Min_DMG = 1;
	[HideInInspector] public int Max_DMG = 2;
	
	public void Start () 
	{
		SetUpTheEquipmentStatsAtStart();
	}
	
	public override void SetUpTheEquipment()
	{
		PlayerManager._Player.GetComponent<CharacterStats>().SetUpWeapon(Min_DMG, Max_DMG);
	}
	
	public override void UnequipDefaultStats()
	{
		PlayerManager._Player.GetComponent<CharacterStats>().SetUpWeapon(0, 0);
		Unequip();
	}
}
