using UnityEngine;

/// <summary>
/// Wears a copy of each equipped item on the player. InventorySystem keeps the prefabs.
/// </summary>
public class CharacterArmorSystem : MonoBehaviour {

	/// <summary>
	/// The five "MISSING" placeholders, one per EquipmentType, in EquipmentType order.
	/// </summary>
	public GameObject[] _missingEquipment = new GameObject[5];

	GameObject[] wornCopies = new GameObject[5];

	/// <summary>
	/// The copy's Start attaches it to the player and adds its attributes and stats.
	/// </summary>
	public void EquipSelected(GameObject item)
	{
		int slot = (int)item.GetComponent<EquipmentStats>().equipmentType;
		UnequipSelected(slot);
		wornCopies[slot] = Instantiate(item);
		wornCopies[slot].GetComponent<EquipmentStats>().SetUpTheEquipment();
	}

	/// <summary>
	/// Takes away exactly what the worn copy added, then destroys it.
	/// </summary>
	public void UnequipSelected(int slot)
	{
		if (wornCopies[slot])
		{
			wornCopies[slot].GetComponent<EquipmentStats>().UnequipDefaultStats();
			Destroy(wornCopies[slot]);
			wornCopies[slot] = null;
		}
	}
}
