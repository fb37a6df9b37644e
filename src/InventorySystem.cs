/*
 * Keeps the player's bag, equipped slots, gold and gems, and stores each in PlayerPrefsElite under
 * keys that include GameSettings._CurrentCharacterSlot. Start first fills one equipped slot per
 * equipment type with a placeholder from CharacterArmorSystem, then loads the bag and the equipped
 * items by prefab name from Resources/InventoryList. Equipped slots are indexed by the item's
 * equipmentType, and an empty slot holds a placeholder whose EquipmentStats.Name is "MISSING".
 * Some changes save at once, while others, such as RemoveItemAt, leave saving to a later
 * SaveInventory call.
 */
using System.Collections.Generic;
using UnityEngine;

public class InventorySystem : MonoBehaviour 
{
	private int TotalGold;
	private int TotalGems;
	
	public AudioClip itemPickUpSound;
	public AudioClip orbPickUpSound;
	public AudioClip goldPickUpSound;

	private List<GameObject> InventoryList = new List<GameObject>();
	
	[HideInInspector] public List<GameObject> CurrentlyEquipedList = new List<GameObject>();
	
	public bool isInventoryFull()
	{
		// Capacity is ten items per owned bag: with 3 bags the bag is full at 30 items, and with 0
		// bags it is always full.
		return (InventoryList.Count >= GameSettings._BagsOwned * 10);
	}
	
	public int GetGems()
	{
		return TotalGems;
	}
	
	public void AddGems(int amountToAdd)
	{
		TotalGems += amountToAdd;
		
		SaveGems();
	}
	
	public void RemoveGems(int amountToRemove)
	{
		TotalGems -= amountToRemove;
		
		SaveGems();
	}
	
	private void SaveGems()
	{
		PlayerPrefsElite.SetInt("CHARACTER" + GameSettings._CurrentCharacterSlot + "_TotalGems", TotalGems);
	}
	
	
	public int GetGold()
	{
		return TotalGold;
	}
	
	/// <summary>
	/// The thresholds are checked on every add, so once the total passes one, each later add asks
	/// to unlock that achievement again; SetGold and RemoveGold skip these checks.
	/// </summary>
	public void AddGold(int amountToAdd)
	{
		TotalGold += amountToAdd;
		
		if(AchivementSystem.instance != null)
		{
			if(TotalGold >= 10000)
			{
				AchivementSystem.instance.UnlockFollowingAchievement("ACHIEVEMENT_ID_GOLD_10K");
			}
			
			if(TotalGold >= 100000)
			{
				AchivementSystem.instance.UnlockFollowingAchievement("ACHIEVEMENT_ID_GOLD_100K");
			}
			
			if(TotalGold >= 1000000)
			{
				AchivementSystem.instance.UnlockFollowingAchievement("ACHIEVEMENT_ID_GOLD_1M");
			}
		}
		CharacterHUD.instance.UpdateGoldText(GetGold());
		SaveGold();
	}
	
	public void SetGold(int value)
	{
		TotalGold = value;
		CharacterHUD.instance.UpdateGoldText(GetGold());
		SaveGold();
	}
	
	public int GetTotalGearSellWorth()
	{
		int sellWorth = 0;
		
		for(int i = 0; i < InventoryList.Count; i++)
		{
			// Every bag item must carry EquipmentStats for this call to work.
			sellWorth += InventoryList[i].GetComponent<EquipmentStats>().GetGoldValueSell();
		}
		
		return sellWorth;
	}
	
	public void RemoveGold(int amountToRemove)
	{
		TotalGold -= amountToRemove;
		CharacterHUD.instance.UpdateGoldText(GetGold());
		
		SaveGold();
	}
	
	private void SaveGold()
	{
		PlayerPrefsElite.SetInt("CHARACTER" + GameSettings._CurrentCharacterSlot + "_TotalGold", TotalGold);
	}
	
	public List<GameObject>GetInventoryList()
	{
		return this.InventoryList;
	}
	
	private void ClearInventory()
	{
		PlayerPrefsElite.SetStringArray("InventoryItemList_Slot" + GameSettings._CurrentCharacterSlot, new string[0]);

		InventoryList.Clear();
	}
	
	public void RemoveItemAt(int itemID)
	{
		// Does not save; the removed item comes back on the next load unless SaveInventory runs
		// first.
		InventoryList.RemoveAt(itemID);
	}
	
	public void RemoveAllItemsFromInventory()
	{
		InventoryList.Clear();
		
		SaveInventory();
	}
	
	private void LoadInventory()
	{
		InventoryList.Clear();
		
		string[] ItemName = PlayerPrefsElite.GetStringArray("InventoryItemList_Slot" + GameSettings._CurrentCharacterSlot);
		
		for (int i = 0; i < ItemName.Length; i++)
		{
			// Names that no longer match a prefab load as null and are skipped.
			GameObject Item = (GameObject)Resources.Load("InventoryList/" + ItemName[i], typeof(GameObject));
			if(Item)
			{
				AddItemToInventory(Item);
			}
		}
	}
	
	private void LoadEquipment()
	{
		string[] ItemName = PlayerPrefsElite.GetStringArray("CurrentlyEquipedList_Slot" + GameSettings._CurrentCharacterSlot);
		
		for (int i = 0; i < ItemName.Length; i++)
		{
			GameObject Item = (GameObject)Resources.Load("InventoryList/" + ItemName[i], typeof(GameObject));
			if(Item)
			{
				// Relies on Start having already created all five slots; the index is the item's
				// equipmentType.
				CurrentlyEquipedList[(int)Item.GetComponent<EquipmentStats>().equipmentType] = Item;
				
				GetComponent<CharacterArmorSystem>().EquipSelected(CurrentlyEquipedList[(int)Item.GetComponent<EquipmentStats>().equipmentType]);
			}
		}
	}

	public void SaveInventory()
	{	
		string[] ItemName = new string[InventoryList.Count];
		
		for (int i = 0; i < InventoryList.Count; i++)
		{
			// Only the object name is stored, so it must match a prefab name under
			// Resources/InventoryList for LoadInventory to find it again.
			ItemName[i] = InventoryList[i].name;
		}

		PlayerPrefsElite.SetStringArray("InventoryItemList_Slot" + GameSettings._CurrentCharacterSlot, ItemName);
	}
	
	
	public void SaveEquipment()
	{	
		string[] ItemName = new string[CurrentlyEquipedList.Count];
		
		for (int i = 0; i < CurrentlyEquipedList.Count; i++)
		{
			if(CurrentlyEquipedList[i] != null)
			{
				ItemName[i] = CurrentlyEquipedList[i].name;
			}
			else
			{
				// Empty slots are written as "null"; on load that name finds no prefab unless one
				// has that name, and the slot keeps its placeholder.
				ItemName[i] = "null";
			}
		}

		PlayerPrefsElite.SetStringArray("CurrentlyEquipedList_Slot" + GameSettings._CurrentCharacterSlot, ItemName);
	}

	public void UnequipSelectedID(int id)
	{
		GetComponent<CharacterArmorSystem>().UnequipSelected(id);
		
		// The slot gets back the armor system's placeholder for that index rather than a real
		// null.
		CurrentlyEquipedList[id] = GetComponent<CharacterArmorSystem>()._missingEquipment[id];
	}

	void Start()
	{
		// Five is the number of EquipmentType values; each slot starts unequipped with its
		// placeholder so that LoadEquipment can index into the list.
		for (int i = 0; i < 5; i++)
		{
			GetComponent<CharacterArmorSystem>().UnequipSelected(i);
			CurrentlyEquipedList.Add(GetComponent<CharacterArmorSystem>()._missingEquipment[i]);
		}
		
		LoadInventory();
		LoadEquipment();

		// Read after the items, with 0 for a character slot that has never saved.
		TotalGems = PlayerPrefs.GetInt("CHARACTER" + GameSettings._CurrentCharacterSlot + "_TotalGems", 0);
		TotalGold = PlayerPrefs.GetInt("CHARACTER" + GameSettings._CurrentCharacterSlot + "_TotalGold", 0);
		
		CharacterHUD.instance.UpdateGoldText(GetGold());
	}
	
	public void ReplaceSelectedItemInInventory(GameObject Item, int slot)
	{
		// Passing a placeholder removes the slot instead, shifting every later item down by one
		// index.
		if(Item.GetComponent<EquipmentStats>().Name != "MISSING")
		{
			InventoryList[slot] = Item;
		}
		else
		{
			InventoryList.RemoveAt(slot);
		}
		
		SaveInventory();
	}

	public void EquipSelected(GameObject Item)
	{
		CurrentlyEquipedList[(int)Item.GetComponent<EquipmentStats>().equipmentType] = Item;
		
		GetComponent<CharacterArmorSystem>().EquipSelected(Item);
	}
	
	public void AddItemToInventorySave(GameObject Item)
	{
		// An item goes straight to its equipment slot only if that slot holds the placeholder and
		// the player meets both the level and the class requirement; otherwise it goes to the bag.
		if(CurrentlyEquipedList[(int)Item.GetComponent<EquipmentStats>().equipmentType].GetComponent<EquipmentStats>().Name == "MISSING")
		{
			if(Item.GetComponent<EquipmentStats>().RequiredLevel <= GetComponent<CharacterStats>().Level && Item.GetComponent<EquipmentStats>().RequiredCharacterClass == GetComponent<CharacterStats>().characterClass)
			{
				EquipSelected(Item);
				
				SaveEquipment();
			}
			else
			{
				AddItemToInventory(Item);
				SaveInventory();
			}
		}
		else
		{
			AddItemToInventory(Item);
			SaveInventory();
		}
	}
	
	public void PlayGoldPickUpSound()
	{
		if(GameSettings._Options_SFXEnabled == true)
		{
			// Uses the parent's AudioSource and swaps its clip, so a new pick-up sound cuts off
			// one still playing.
			transform.parent.GetComponent<AudioSource>().clip = goldPickUpSound;
			transform.parent.GetComponent<AudioSource>().Play();
		}
    }
	public void PlayOrbPickUpSound()
	{
		if(GameSettings._Options_SFXEnabled == true)
		{
			transform.parent.GetComponent<AudioSource>().clip = orbPickUpSound;
			transform.parent.GetComponent<AudioSource>().Play();
		}
    }
	public void PlayItemPickUpSound()
	{
		if(GameSettings._Options_SFXEnabled == true)
		{
			transform.parent.GetComponent<AudioSource>().clip = itemPickUpSound;
			transform.parent.GetComponent<AudioSource>().Play();
		}
    }
	
	public void AddItemToInventory(GameObject item)
	{
		InventoryList.Add(item);
    }
}
