using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the items of one bag on the character screen. Bags hold ten items each.
/// </summary>
public class InventoryUIManager : MonoBehaviour {

	/// <summary>
	/// The ten slots of the bag window: the slot's Image takes the rarity colour, child 0's Image
	/// the item's icon.
	/// </summary>
	public GameObject[] InventorySlots;

	// One colour per TypeOfEquipment; the lowest rarity shows no tint.
	Color[] rarityColours = { new Color(1f, 1f, 1f, 0f), new Color(0.1176f, 0.9921f, 0.5529f, 1f), new Color(0.1176f, 0.4549f, 0.9921f, 1f), new Color(0.7568f, 0.1176f, 0.9921f, 1f), new Color(0.9921f, 0.7019f, 0.11764f, 1f) };

	/// <summary>
	/// bag is 1-based. Slots past the last item are hidden.
	/// </summary>
	public void UpdateInventoryList(int bag)
	{
		var items = PlayerManager._Player.GetComponent<InventorySystem>().GetInventoryList();
		for (int slot = 0; slot < InventorySlots.Length; slot++)
		{
			int index = (bag - 1) * 10 + slot;
			InventorySlots[slot].SetActive(index < items.Count);
			if (index < items.Count)
			{
				EquipmentStats item = items[index].GetComponent<EquipmentStats>();
				InventorySlots[slot].GetComponent<Image>().color = rarityColours[(int)item.currentTypeOfEquipment];
				InventorySlots[slot].transform.GetChild(0).GetComponent<Image>().sprite = item.IconUISprite;
			}
		}
	}

	public GameObject GetEquipmentObject(int index)
	{
		return PlayerManager._Player.GetComponent<InventorySystem>().GetInventoryList()[index];
	}

	public EquipmentStats GetEquipmentStats(int index)
	{
		return GetEquipmentObject(index).GetComponent<EquipmentStats>();
	}

	public bool IsEquipmentTypeAWeapon(int index)
	{
		return GetEquipmentStats(index).equipmentType == EquipmentStats.EquipmentType.MainHand;
	}
}
