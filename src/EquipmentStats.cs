/*
 * Holds one equipment piece's data and applies it to the player. When the piece starts,
 * SetUpTheEquipmentStatsAtStart moves it under the player, binds its skinned mesh to a tagged
 * holding point and adds its attribute and stat bonuses to the parent's CharacterStats. Unequip
 * later subtracts the same values, so the bonus fields and the two isAdding flags must not change
 * between the two calls. The price methods derive gold and gem values from RequiredLevel and
 * rarity, and DictionarySetUp copies the bonus fields into two label-keyed dictionaries.
 * Subclasses fill in SetUpTheEquipment and UnequipDefaultStats.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipmentStats : MonoBehaviour 
{	
	public enum EquipmentType
	{
		MainHand = 0,
		Offhand,
		BodyArmor,
		HeadArmor,
		ShoulderArmor,
	}
	
	/// <summary>
	/// Rarity; its numeric value plus one is the multiplier in every price method, so Normal counts
	/// 1 and Legendary counts 5.
	/// </summary>
	public enum TypeOfEquipment
	{
		Normal = 0,
		Rare,
		Magic,
		Unique,
		Legendary,
	}
	
	[HideInInspector] public string Name = "Nameless";
	
	[HideInInspector] public EquipmentType equipmentType;
	[HideInInspector] public Sprite IconUISprite;
	
	public TypeOfEquipment currentTypeOfEquipment;
	
	[HideInInspector] public CharacterStats.CharacterClass RequiredCharacterClass;
	[HideInInspector] public int RequiredLevel;
	
	[HideInInspector] public bool showOffsetTab = true;
	[HideInInspector] public Vector3 PositionOffset;
	[HideInInspector] public Vector3 RotationOffset;
	
	[HideInInspector] public Vector3 PositionOffset2;
	[HideInInspector] public Vector3 RotationOffset2;
	
	[HideInInspector] public bool UseTheOffsetsValues = true;
	
	
	[HideInInspector] public bool showDefaultTab = true;
	
	[HideInInspector] public bool showStatsTab = true;
	
	[HideInInspector] public bool showAttributesTab = true;
	[HideInInspector] public bool isAddingAttributes;
	[HideInInspector] public int AdditionalSTR;
	[HideInInspector] public int AdditionalDEX;
	[HideInInspector] public int AdditionalINT;
	[HideInInspector] public int AdditionalVIT;
	[HideInInspector] public int AdditionalWIS;
	/// <summary>
	/// Both dictionaries are written only by DictionarySetUp, keyed by short display labels; they
	/// keep their old values if the fields change afterwards until it runs again.
	/// </summary>
	[HideInInspector] public Dictionary<string, int> AdditionalAttributes = new Dictionary<string, int>();
	
	
	[HideInInspector] public bool showRequirementTab = true;
	
	
	[HideInInspector] public bool isAddingStats;
	[HideInInspector] public int Additional_MaxHP;
	[HideInInspector] public int Additional_MaxMP;
	
	[HideInInspector] public int Additional_MeleeDMG;
	[HideInInspector] public int Additional_RangeDMG;
	[HideInInspector] public int Additional_MagicalDMG;
	
	[HideInInspector] public int Additional_SkillPower;
	
	[HideInInspector] public int Additional_Evasion;
	[HideInInspector] public int Additional_Defence;
	
	[HideInInspector] public int Additional_CryticalHitChance;
	[HideInInspector] public int Additional_CryticalHitDMG;
	
	[HideInInspector] public int Additional_Accuracy;
	[HideInInspector] public int Additional_ManaRegen;
	
	[HideInInspector] public Dictionary<string, int> AdditionalStats = new Dictionary<string, int>();
	
	public int GetGoldValue()
	{
		// Example: RequiredLevel 5 and Rare (1) give 400 * 5 * 2 - 1 = 3999; RequiredLevel 0 gives
		// -1.
		return ((400 * RequiredLevel) * ((int)currentTypeOfEquipment + 1) - 1);
	}
	
	public int GetGoldValueSell()
	{
		// Same price times 0.25, truncated toward zero by the int cast: 3999 becomes 999.
		return (int)(((400 * RequiredLevel) * ((int)currentTypeOfEquipment + 1) - 1) * 0.25f);
	}
	
	public int GetGemValue()
	{
		// Each unit of GameSettings._CurrentDifficultyUnlocked takes 10 off the level: level 20,
		// difficulty 1 and Magic (2) give 5 * 10 * 3 - 1 = 149.
		return (5 * (RequiredLevel + (GameSettings._CurrentDifficultyUnlocked * -10)) * ((int)currentTypeOfEquipment + 1) - 1);
	}
	
	
	public void DictionarySetUp()
	{
		// Both dictionaries are cleared first because Add throws on a key that already exists, so
		// a second call would fail without this.
		this.AdditionalAttributes.Clear();
        this.AdditionalStats.Clear();
        this.AdditionalAttributes.Add("STR", AdditionalSTR);
        this.AdditionalAttributes.Add("DEX", AdditionalDEX);
        this.AdditionalAttributes.Add("VIT", AdditionalVIT);
        this.AdditionalAttributes.Add("INT", AdditionalINT);
        this.AdditionalAttributes.Add("WIS", AdditionalWIS);
        this.AdditionalStats.Add("HP", Additional_MaxHP);
        this.AdditionalStats.Add("MP", Additional_MaxMP);
		
        // Only the damage kind matching RequiredCharacterClass is listed, under the single
        // "+Damage" label; any other class gets 0.
        int damage = 0;
        if (RequiredCharacterClass == CharacterStats.CharacterClass.Mage)
        {
            damage = Additional_MagicalDMG;
        } 
		else if (RequiredCharacterClass == CharacterStats.CharacterClass.Hero)
        {
            damage = Additional_MeleeDMG;
        } 
		else if (RequiredCharacterClass == CharacterStats.CharacterClass.Archer)
        {
            damage = Additional_RangeDMG;
        }
		
        this.AdditionalStats.Add("+Damage", damage);
        this.AdditionalStats.Add("Skill", Additional_SkillPower);
        this.AdditionalStats.Add("Evasion", Additional_Evasion);
        this.AdditionalStats.Add("Guard", Additional_Defence);
        this.AdditionalStats.Add("Crit Chance", Additional_CryticalHitChance);
        this.AdditionalStats.Add("Crit DMG", Additional_CryticalHitDMG);
        this.AdditionalStats.Add("Accuracy", Additional_Accuracy);
        this.AdditionalStats.Add("MP Regen", Additional_ManaRegen);
		
	}
	
	
	public void SetUpTheEquipmentStatsAtStart()
	{
		// Reparenting comes first because the bonus calls below reach CharacterStats through
		// transform.parent, which is now the player.
		transform.parent = PlayerManager._Player.transform;
		
		if(GetComponent<SkinnedMeshRenderer>() != null)
		{
			// The attach point is found by the tag "<own tag>_HoldingPoint". If no object has that
			// tag, the next line throws.
			GameObject TheHoldingPoint = GameObject.FindGameObjectWithTag(gameObject.tag + "_HoldingPoint");
			
			this.GetComponent<SkinnedMeshRenderer>().rootBone = TheHoldingPoint.transform;
			
			// When this is off, the holding point keeps whatever local pose it already has.
			if(UseTheOffsetsValues)
			{
				TheHoldingPoint.transform.localPosition = PositionOffset;
				TheHoldingPoint.transform.localEulerAngles = RotationOffset;
			}
			
			// A shoulder piece carries its second pad as child 0. That child is bound to the
			// object tagged with "_HoldingPoint2", remembered in OtherShoulder, then moved up to
			// the player so it no longer follows this object.
			if(transform.tag == "Shoulder")
			{
				GameObject TheHoldingPoint2 = GameObject.FindGameObjectWithTag(gameObject.tag + "_HoldingPoint2");
			
				OtherShoulder = transform.GetChild(0).gameObject;
				
				transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().rootBone = TheHoldingPoint2.transform;
				
				transform.GetChild(0).parent = transform.parent;
			
				if(UseTheOffsetsValues)
				{	
					TheHoldingPoint2.transform.localPosition = PositionOffset2;
					TheHoldingPoint2.transform.localEulerAngles = RotationOffset2;
				}
			}
		}
		
		// Applied as deltas: CharacterStats receives the positive values here and the same values
		// negated in Unequip.
		if(isAddingAttributes)
		{
			transform.parent.GetComponent<CharacterStats>().AdditionalEquipmentAttributes(AdditionalSTR, AdditionalDEX, AdditionalINT, AdditionalVIT, AdditionalWIS);
		}
		
		if(isAddingStats)
		{
			transform.parent.GetComponent<CharacterStats>().AdditionalEquipmentStats(Additional_MaxHP, Additional_MaxMP, Additional_MeleeDMG, Additional_RangeDMG, Additional_MagicalDMG, Additional_SkillPower, Additional_Evasion, Additional_Defence, Additional_CryticalHitChance, Additional_CryticalHitDMG, Additional_Accuracy, Additional_ManaRegen);
		}
	}
	
	/// <summary>
	/// Empty hooks for subclasses; WeaponStats overrides both.
	/// </summary>
	public virtual void UnequipDefaultStats()
	{
		
	}
	
	public virtual void SetUpTheEquipment()
	{
		
	}
	
	
	
	public void Unequip()
	{
		
		// Unequip neither detaches nor destroys the object; it only reverses the bonuses, so
		// calling it twice subtracts them twice.
		if(isAddingAttributes)
		{
			transform.parent.GetComponent<CharacterStats>().AdditionalEquipmentAttributes(-AdditionalSTR, -AdditionalDEX, -AdditionalINT, -AdditionalVIT, -AdditionalWIS);
		}
		
		if(isAddingStats)
		{
			transform.parent.GetComponent<CharacterStats>().AdditionalEquipmentStats(-Additional_MaxHP, -Additional_MaxMP, -Additional_MeleeDMG, -Additional_RangeDMG, -Additional_MagicalDMG, -Additional_SkillPower, -Additional_Evasion, -Additional_Defence, -Additional_CryticalHitChance, -Additional_CryticalHitDMG, -Additional_Accuracy, -Additional_ManaRegen);
		}
	}
	
	
	/// <summary>
	/// Set only for shoulder pieces; since the detached pad is no longer a child, OnDestroy removes
	/// it explicitly.
	/// </summary>
	GameObject OtherShoulder;
	void OnDestroy()
	{
		if(OtherShoulder)
		{
			Destroy(OtherShoulder);
		}
	}
}
