/*
 * Exercises the inventory, equipment and currency code through a running game. Each test drives it
 * with Do command strings, reads results back from the UI, Player and Inventory, and often calls
 * Restart to check that the change was saved. The static helpers at the top turn the bag and
 * equipment lists into item names, load item prefabs by name, and read the Text children of an
 * item icon. The tests fix equipment slot 0 as the weapon, 1 the shield, 2 body armour, 3 the helm
 * and 4 the pauldrons.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class InventoryTests : GameTest
{
    /// <summary>
    /// Bag item names in list order, so a test can compare the whole bag with one array.
    /// </summary>
    static string[] Bag => Inventory.GetInventoryList().Select(i => i.name).ToArray();
    static string Equipped(int slot) => Inventory.CurrentlyEquipedList[slot].name;
    /// <summary>
    /// Loads an item prefab from the InventoryList resources folder, so tests can add items
    /// directly instead of through the Player command.
    /// </summary>
    static GameObject Prefab(string name) => (GameObject)Resources.Load("InventoryList/" + name, typeof(GameObject));
    /// <summary>
    /// On an item icon, child 0 holds the class requirement, child 1 the level requirement and
    /// child 2 the item name, as the equipped and swap window tests read them.
    /// </summary>
    static string ItemText(GameObject icon, int child) => icon.transform.GetChild(child).GetComponent<Text>().text;
    static Color ItemColour(GameObject icon, int child) => icon.transform.GetChild(child).GetComponent<Text>().color;

    /// <summary>
    /// Flattens every visible stat into one string so a test can compare them all before and after
    /// a change. GetPossibleStats gets five zeros so it reports stats with nothing added, and the
    /// five attribute totals are appended with no separator.
    /// </summary>
    static string StatsSnapshot() => string.Join(",", Player.GetPossibleStats(new int[5])) + "|" + Player.MaxHP + "," + Player.MaxMP + ","
        + Player.GetTotalSTR() + Player.GetTotalVIT() + Player.GetTotalDEX() + Player.GetTotalINT() + Player.GetTotalWIS() + ","
        + Player.GetWeaponMinDMG() + "-" + Player.GetWeaponMaxDMG() + "," + Player.TotalArmorDefence;

    [Fact]
    public void GoldAndGemsChangeAreSavedAndShown()
    {
        // The HUD is read after a one second wait and shows the amount with a thousands separator.
        // Crossing 10,000 gold is expected to report the 10K achievement.
        Do("Player AddGold 12345");
        Do("wait 1");
        Assert.Equal("12,345", HUD.GoldText.text);
        Assert.Equal(new[] { "ACHIEVEMENT_ID_GOLD_10K" }, Social.Reported);
        Do("Player AddGems 7");
        Do("Player RemoveGems 2");
        Do("HUD CharacterMenuPressed");
        Assert.Equal("12,345", UI.TotalGoldtext.text);
        Assert.Equal("5", UI.TotalGemstext.text);

        // Restart checks that both currencies were saved, with gems at 7 added minus 2 removed.
        Restart();
        Assert.Equal(12345, Inventory.GetGold());
        Assert.Equal(5, Inventory.GetGems());
        Do("Player RemoveGold 12345");
        Do("wait 1");
        Assert.Equal("0", HUD.GoldText.text);
        // Setting 999,999 and adding 1 lands exactly on 1,000,000. The expected report list still
        // begins with the 10K report from before Restart, then lists 10K again, 100K and 1M. The
        // total is saved under CHARACTER1_TotalGold.
        Do("Player SetGold 999999");
        Do("Player AddGold 1");
        Assert.Equal(new[] { "ACHIEVEMENT_ID_GOLD_10K", "ACHIEVEMENT_ID_GOLD_10K", "ACHIEVEMENT_ID_GOLD_100K", "ACHIEVEMENT_ID_GOLD_1M" }, Social.Reported);
        Assert.Equal(1000000, PlayerPrefs.GetInt("CHARACTER1_TotalGold"));
    }

    [Fact]
    public void PickUpsEquipWhenTheyFitElseGoToTheBag()
    {
        // A pick-up whose slot is empty is equipped and skips the bag. Later weapons find the slot
        // taken and go to the bag in pick-up order, while the shield still fills its own empty
        // slot.
        Do("Player AddItemToInventorySave RustySword");
        Assert.Equal("RustySword", Equipped(0));
        Assert.Empty(Bag);
        Do("Player AddItemToInventorySave KingsBlade");
        Do("Player AddItemToInventorySave HuntersBow");
        Do("Player AddItemToInventorySave IronSword");
        Do("Player AddItemToInventorySave WoodenShield");
        Assert.Equal(new[] { "KingsBlade", "HuntersBow", "IronSword" }, Bag);
        Assert.Equal("WoodenShield", Equipped(1));
        // Only bag items count toward the sell worth. 4999 is the KingsBlade sell value that the
        // price test also expects, 199 each is added for the other two items, and the equipped
        // RustySword adds nothing.
        Assert.Equal(4999 + 199 + 199, Inventory.GetTotalGearSellWorth());

        Do("Player PlayItemPickUpSound");
        var audio = Find("PlayerRoot").GetComponent<AudioSource>();
        Assert.True(audio.isPlaying);
        Assert.Equal("ItemPickUp", audio.clip.name);
        // With sound effects off, the gold pick-up call leaves the previous clip in place.
        GameSettings._Options_SFXEnabled = false;
        Do("Player PlayGoldPickUpSound");
        Assert.Equal("ItemPickUp", audio.clip.name);

        Restart();
        Assert.Equal(new[] { "KingsBlade", "HuntersBow", "IronSword" }, Bag);
        Assert.Equal("RustySword", Equipped(0));
        // A minimum damage of 3 matches the 3-6 range that the swap test shows for RustySword.
        Assert.Equal(3, Player.GetWeaponMinDMG());
        Do("Player RemoveAllItemsFromInventory");
        Restart();
        Assert.Empty(Bag);
    }

    [Fact]
    public void TheBagIsFullAtTenItemsABag()
    {
        // Nineteen direct adds leave the bag one short of full, and the twentieth item fills it.
        // This is ten places for each of the two bags owned at start.
        for (int i = 0; i < 19; i++)
            Inventory.AddItemToInventory(Prefab("IronSword"));
        Assert.False(Inventory.isInventoryFull());
        Do("Player AddItemToInventorySave KingsBlade");
        Assert.True(Inventory.isInventoryFull());
    }

    [Fact]
    public void EquipmentAddsItsStatsAndHangsOnTheHoldingPoints()
    {
        Do("Player AddItemToInventorySave LeatherVest");
        Do("Player AddItemToInventorySave SteelPauldrons");
        Do("Player AddItemToInventorySave RustySword");
        var player = PlayerManager._Player.transform;
        // The expected maximum HP starts from the 175 base that the stats tests read for a bare
        // character.
        Assert.Equal(175 + 50 + 2 * 5, Player.MaxHP);
        Assert.Equal(14, Player.TotalArmorDefence);
        Assert.Equal(7, Player.GetTotalSTR());
        Assert.Equal(6, Player.GetWeaponMaxDMG());
        // Worn pieces are spawned as clones under the player, and their skinned meshes are bound
        // to named holding points. The pauldrons also add a separate left piece that is bound to
        // the second shoulder point.
        var vest = player.FindChild("LeatherVest(Clone)");
        Assert.Equal(player.FindChild("Body_HoldingPoint"), vest.GetComponent<SkinnedMeshRenderer>().rootBone);
        Assert.Equal(player.FindChild("Shoulder_HoldingPoint2"), player.FindChild("SteelPauldronsLeft").GetComponent<SkinnedMeshRenderer>().rootBone);

        Do("HUD CharacterMenuPressed");
        // Unequipping the pauldrons in slot 4 lowers armour defence from 14 to 8 and removes both
        // the clone and its left piece.
        Do("CharacterUI ShowEquipedItem 4");
        Do("CharacterUI UnequipBTN");
        Assert.Equal(8, Player.TotalArmorDefence);
        Assert.Null(player.FindChild("SteelPauldrons(Clone)"));
        Assert.Null(player.FindChild("SteelPauldronsLeft"));
    }

    [Fact]
    public void PricesGoByLevelAndRarity()
    {
        // Prices are read straight from the prefab components, so no game state is involved.
        var sword = Prefab("RustySword").GetComponent<EquipmentStats>();
        var blade = Prefab("KingsBlade").GetComponent<EquipmentStats>();
        Assert.Equal(new[] { 399, 99, 4 }, new[] { sword.GetGoldValue(), sword.GetGoldValueSell(), sword.GetGemValue() });
        Assert.Equal(new[] { 19999, 4999, 249 }, new[] { blade.GetGoldValue(), blade.GetGoldValueSell(), blade.GetGemValue() });
    }

    [Fact]
    public void EquipThenUnequipLeavesEveryStatAsBefore()
    {
        // The snapshot is taken with nothing equipped. Filling slots 0 to 4 must change it, and
        // unequipping each slot must bring back the exact snapshot with all five items in the bag.
        string before = StatsSnapshot();
        foreach (var item in new[] { "RustySword", "WoodenShield", "LeatherVest", "IronHelm", "SteelPauldrons" })
            Do("Player AddItemToInventorySave " + item);
        Assert.NotEqual(before, StatsSnapshot());
        Do("HUD CharacterMenuPressed");
        for (int slot = 0; slot < 5; slot++)
        {
            Do("CharacterUI ShowEquipedItem " + slot);
            Do("CharacterUI UnequipBTN");
        }
        Assert.Equal(before, StatsSnapshot());
        Assert.Equal(5, Bag.Length);
    }

    [Fact]
    public void TheEquippedItemShowsUnequipsAndIsDiscarded()
    {
        Do("Player AddItemToInventorySave IronHelm");
        Do("HUD CharacterMenuPressed");
        Do("CharacterUI ShowEquipedItem 3");
        Do("wait 0.5");
        var window = UI.EquipedWindow_Character;
        Assert.Equal(1, window.GetComponent<CanvasGroup>().alpha);
        // The icon is found by a fixed child path inside the window, once the half second fade has
        // made the window fully visible.
        var icon = window.transform.GetChild(0).GetChild(4).GetChild(2).gameObject;
        Assert.Equal(new[] { "Kni", "LVL 1", "IronHelm" }, new[] { ItemText(icon, 0), ItemText(icon, 1), ItemText(icon, 2) });
        var rows = window.transform.GetChild(0).GetChild(0);
        // Joins the label and value of the first two stat rows, giving Defence 4 and VIT 3 for the
        // helm.
        Assert.Equal("Defence 4 VIT 3", string.Join(" ", Enumerable.Range(0, 2).SelectMany(r => new[] { 0, 1 }.Select(c => rows.GetChild(r).GetChild(c).GetComponent<Text>().text))));

        Do("CharacterUI UnequipBTN");
        Assert.Equal("Unequiped!", Message);
        Assert.Equal(new[] { "IronHelm" }, Bag);
        Assert.Equal("MISSING_HeadArmor", Equipped(3));
        Do("wait 0.5");
        Assert.Equal(0, window.GetComponent<CanvasGroup>().alpha);

        // A second helm equips into the now empty slot while the first stays in the bag. This lets
        // the test tell discarding apart from unequipping.
        Do("Player AddItemToInventorySave IronHelm");
        Do("CharacterUI ShowEquipedItem 3");
        Do("CharacterUI DiscardEquipedBTN");
        Assert.True(Find("PopUpWindow").activeSelf);
        // No closes the pop-up and keeps the helm. Yes removes it from the slot without adding it
        // to the bag, so VIT and armour fall back to 5 and 0.
        Do("YesNoPopUp NoPressed");
        Assert.False(Find("PopUpWindow").activeSelf);
        Assert.Equal("IronHelm", Equipped(3));
        Do("CharacterUI DiscardEquipedBTN");
        Do("YesNoPopUp YesPressed");
        Assert.Equal("Discarded!", Message);
        Assert.Equal("MISSING_HeadArmor", Equipped(3));
        Assert.Equal(new[] { "IronHelm" }, Bag);
        Assert.Equal(5, Player.GetTotalVIT());
        Assert.Equal(0, Player.TotalArmorDefence);

        // Showing an empty slot brings up character window 1, the bag window.
        Do("CharacterUI ShowEquipedItem 3");
        Do("wait 0.5");
        Assert.Equal(1, UI.CharacterWindows[1].alpha);
    }

    [Fact]
    public void UnequipWithAFullBagDoesNothing()
    {
        // The weapon is equipped and twenty swords fill both bags. The unequip button is hidden,
        // and pressing it anyway changes nothing.
        Do("Player AddItemToInventorySave RustySword");
        for (int i = 0; i < 20; i++)
            Inventory.AddItemToInventory(Prefab("IronSword"));
        Do("HUD CharacterMenuPressed");
        Do("CharacterUI ShowEquipedItem 0");
        Assert.False(UI.EquipedWindow_Character.transform.GetChild(0).GetChild(2).gameObject.activeSelf);
        Do("CharacterUI UnequipBTN");
        Assert.Equal("RustySword", Equipped(0));
        Assert.Equal(20, Bag.Length);
        Assert.Equal(3, Player.GetWeaponMinDMG());
    }

    [Fact]
    public void BagsShowTheirItemsAndALockedBagStaysLockedWhileUnpaid()
    {
        // RustySword takes the weapon slot. Ten swords fill bag 1 up to slot index 9, and the
        // eleventh sword and KingsBlade go to bag 2.
        Do("Player AddItemToInventorySave RustySword");
        for (int i = 0; i < 11; i++)
            Do("Player AddItemToInventorySave IronSword");
        Do("Player AddItemToInventorySave KingsBlade");
        Do("HUD CharacterMenuPressed");
        Do("CharacterUI ChangeWindow 1");
        var slots = UI.GetComponent<InventoryUIManager>().InventorySlots;
        Assert.True(slots[9].activeSelf);
        // Slot views are reused for each bag. On bag 2, slot 1 shows KingsBlade in the expected
        // colour, and slot 2 is hidden because bag 2 holds only two items.
        Do("toggle Bag2");
        Assert.Equal("bag 2", UI.BagTitleText.text);
        Assert.Equal("KingsBladeIcon", slots[1].transform.GetChild(0).GetComponent<Image>().sprite.name);
        Assert.Equal(new Color(0.9921f, 0.7019f, 0.11764f, 1f), slots[1].GetComponent<Image>().color);
        Assert.False(slots[2].activeSelf);

        // Without payment, toggling the third bag keeps two bags owned, keeps bag 2 shown and
        // leaves lock index 1, the third bag's lock, opaque.
        Do("toggle Bag3");
        Assert.Equal(2, GameSettings._BagsOwned);
        Assert.Equal("bag 2", UI.BagTitleText.text);
        Assert.Equal(1, UI.LocksInventory[1].GetComponent<Image>().color.a);
    }

    [Fact]
    public void APaidBagUnlocksAndStaysUnlocked()
    {
        // The finally block turns forced payment off again even if a step throws, so later tests
        // see unpaid billing.
        BillingService.SetPaidForTest(true);
        try
        {
            Do("HUD CharacterMenuPressed");
            Do("toggle Bag3");
        }
        finally
        {
            BillingService.SetPaidForTest(false);
        }
        Assert.Equal(3, GameSettings._BagsOwned);
        Assert.Equal("BAG PURCHASED!", Message);
        Assert.Equal(0, UI.LocksInventory[1].GetComponent<Image>().color.a);
        // The purchase survives Restart, and lock index 2 for the next bag stays opaque.
        Restart();
        Assert.Equal(3, GameSettings._BagsOwned);
        Assert.Equal(0, UI.LocksInventory[1].GetComponent<Image>().color.a);
        Assert.Equal(1, UI.LocksInventory[2].GetComponent<Image>().color.a);
    }

    [Fact]
    public void SwapComparesAndSwapsBothWays()
    {
        Do("Player AddItemToInventorySave RustySword");
        Do("Player AddItemToInventorySave IronSword");
        Do("HUD CharacterMenuPressed");
        Do("CharacterUI ChangeWindow 1");
        // The SwapShow argument counts bag positions from 1, as every call here shows. The window
        // puts the equipped item beside the chosen one, with their damage ranges and stat names.
        Do("CharacterUI SwapShow 1");
        Assert.Equal("RustySword", ItemText(UI.CurrentSwapIcon, 2));
        Assert.Equal("IronSword", ItemText(UI.NewSwapIcon, 2));
        Assert.Equal("3-6", UI.StatholderCurrent.transform.GetChild(0).GetChild(1).GetComponent<Text>().text);
        Assert.Equal("4-8", UI.StatholderNew.transform.GetChild(0).GetChild(1).GetComponent<Text>().text);
        Assert.Equal("STR", UI.StatholderCurrent.transform.GetChild(1).GetChild(0).GetComponent<Text>().text);
        Assert.True(UI.SwapButton.activeSelf);
        // Swapping equips the bag item and puts the old one in the bag, so damage and STR follow
        // the new sword.
        Do("CharacterUI SwapNow");
        Assert.Equal("IronSword", Equipped(0));
        Assert.Equal(new[] { "RustySword" }, Bag);
        Assert.Equal(8, Player.GetWeaponMaxDMG());
        Assert.Equal(5, Player.GetTotalSTR());

        Restart();
        Assert.Equal("IronSword", Equipped(0));
        Assert.Equal(new[] { "RustySword" }, Bag);
        Do("Player AddItemToInventorySave LeatherVest");
        Do("HUD CharacterMenuPressed");
        Do("CharacterUI ShowEquipedItem 2");
        Do("CharacterUI UnequipBTN");
        // With slot 2 empty, the comparison shows Empty, and SwapNow equips the vest without
        // adding anything to the bag.
        Do("CharacterUI SwapShow 2");
        Assert.Equal("Empty", ItemText(UI.CurrentSwapIcon, 2));
        Do("CharacterUI SwapNow");
        Assert.Equal("LeatherVest", Equipped(2));
        Assert.Equal(new[] { "RustySword" }, Bag);

        // Discarding from the swap window also asks for confirmation, and the empty bag is saved.
        Do("CharacterUI SwapShow 1");
        Do("CharacterUI DiscardNow");
        Do("YesNoPopUp YesPressed");
        Assert.Empty(Bag);
        Restart();
        Assert.Empty(Bag);
    }

    [Fact]
    public void TheSwapWindowMarksTheRequirementThatFails()
    {
        Do("Player AddItemToInventorySave RustySword");
        Do("Player AddItemToInventorySave KingsBlade");
        Do("Player AddItemToInventorySave HuntersBow");
        Do("HUD CharacterMenuPressed");
        // KingsBlade fails its level requirement (child 1 red), and HuntersBow fails the class
        // requirement (child 0 red). Either failure hides the swap button. Position 3 lies past
        // the two bag items, and the bag is left as it was.
        Do("CharacterUI SwapShow 1");
        Assert.Equal(Color.red, ItemColour(UI.NewSwapIcon, 1));
        Assert.Equal(Color.white, ItemColour(UI.NewSwapIcon, 0));
        Assert.False(UI.SwapButton.activeSelf);
        Do("CharacterUI SwapShow 2");
        Assert.Equal(Color.white, ItemColour(UI.NewSwapIcon, 1));
        Assert.Equal(Color.red, ItemColour(UI.NewSwapIcon, 0));
        Assert.Equal("Arc", ItemText(UI.NewSwapIcon, 0));
        Assert.False(UI.SwapButton.activeSelf);
        Do("CharacterUI SwapShow 3");
        Assert.Equal(2, Bag.Length);
    }
}
