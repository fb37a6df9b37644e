using UnityEngine;

public class ArmorStats2 : EquipmentStats
{
	[HideInInspector] public int DEF;

	/// <summary>
	/// Parents the armour and applies its bonuses as soon as it spawns.
	/// </summary>
	public void Start ()
	{
		SetUpTheEquipmentStatsAtStart();
	}

	public override void SetUpTheEquipment()
	{
		PlayerManager._Player.GetComponent<CharacterStats>().TotalArmorDefence += DEF;
	}

	public override void UnequipDefaultStats()
	{
		PlayerManager._Player.GetComponent<CharacterStats>().TotalArmorDefence -= DEF;
		Unequip();
	}
}
