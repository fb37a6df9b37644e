// The game's scene, built in code with the values its Inspector would hold. Art is blank
// placeholders: named Sprite, AudioClip and AnimationClip objects.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Class = CharacterStats.CharacterClass;
using Type = EquipmentStats.EquipmentType;
using Rarity = EquipmentStats.TypeOfEquipment;

/// <summary>
/// Builds the game's objects by hand with two helpers: Obj makes a named GameObject with
/// components, and Add makes a child carrying one component. Build is the only entry, and it calls
/// the other builders in an order that matters. Many UI trees are built in a fixed child order
/// because the game's scripts read children by index, so inserting or reordering a child shifts
/// what those scripts find.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Fifteen skill names, five per class in the ClassNames order. BuildHUD picks entry i + 5 *
    /// classIndex, so class index 1 gets entries 5 to 9, "Power Shot" through "Eagle Eye", while
    /// CharacterUI receives all fifteen.
    /// </summary>
    static readonly string[] SkillNames = {
        "Cleave", "Shield Bash", "War Cry", "Whirlwind", "Earthquake",
        "Power Shot", "Multi Shot", "Snare Trap", "Rain of Arrows", "Eagle Eye",
        "Fireball", "Frost Nova", "Mana Shield", "Chain Lightning", "Meteor" };

    /// <summary>
    /// Portraits, attack-button art, class art and portrait icons are all built from this array, so
    /// their indexes follow Knight, Archer, Mage and line up with the (int)characterClass passed to
    /// BuildHUD.
    /// </summary>
    static readonly string[] ClassNames = { "Knight", "Archer", "Mage" };

    /// <summary>Builds the scene for the character slot 1 on the given level; frames then start it.</summary>
    public static void Build(Class characterClass, int level)
    {
        // Slot 1 and the level from the command line (4 unless given) go into GameSettings'
        // statics before the GameSettings object exists.
        GameSettings._CurrentCharacterSlot = 1;
        GameSettings._CurrentLevel = level;
        Obj("GameSettings", null, typeof(GameSettings));
        // The tag is what Unity's Camera.main looks up. The camera sits at (-7, 10, 7), pitched
        // down 45 degrees and turned 135 degrees about the vertical axis.
        var camera = Obj("MainCamera", null, typeof(Camera));
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(-7, 10, 7);
        camera.transform.localEulerAngles = new Vector3(45, 135, 0);
        // This is the single ETCJoystick that Program's stick command finds with FindObjectOfType
        // and writes axis values into.
        Obj("Joystick", null, typeof(ETCJoystick));
        // Must come before BuildPlayer, which loads "InventoryList" through Resources.Load and
        // reads its MISSING_ children. Built later, the load would find nothing and BuildPlayer
        // would fail on the null list.
        BuildResources();
        BuildPlayer(characterClass);
        // With the player left at the origin facing +z, this enemy is 2 units straight ahead:
        // inside CharacterAttack's MeleeReach of 2.5, with a facing dot of 1 against the 0.5
        // limit. Hook at (10, 0, 0) is beyond melee reach and has a dot of 0, so a forward ray
        // misses it too until the player turns.
        BuildEnemy("Enemy", new Vector3(0, 0, 2), 120);
        BuildEnemy("Hook", new Vector3(10, 0, 0), 600);
        // Converted to the class index that selects the skill icons from SkillNames.
        BuildHUD((int)characterClass);
        BuildCharacterUI();
        // The message box starts at alpha 0, its MSGSystem points at the CanvasGroup on the same
        // object, and the text is a child.
        var messages = Obj("MSGSystem", null, typeof(MSGSystem), typeof(CanvasGroup));
        messages.GetComponent<CanvasGroup>().alpha = 0;
        messages.GetComponent<MSGSystem>().MessageGroup = messages.GetComponent<CanvasGroup>();
        messages.GetComponent<MSGSystem>().MessageText = Add<Text>("Message", messages.transform);
        // The pop-up window starts inactive, with the question text inside it.
        var popUp = Obj("YesNoPopUp", null, typeof(YesNoPopUp)).GetComponent<YesNoPopUp>();
        popUp.PopUpWindow = Obj("PopUpWindow", popUp.transform);
        popUp.PopUpWindow.SetActive(false);
        popUp.QuestionText = Add<Text>("Question", popUp.PopUpWindow.transform);
        // CharacterAttack's Hit reaches NotificationManager through its static instance, so this
        // object has to exist before the first hit. AchivementSystem likewise sets its instance in
        // Awake.
        Obj("NotificationManager", null, typeof(NotificationManager));
        Obj("AchivementSystem", null, typeof(AchivementSystem));
    }

    static void BuildPlayer(Class characterClass)
    {
        // The root carries only an AudioSource; the Player child holds the character's components.
        // Program's Press calls the first matching method among them, MonoBehaviours ahead of
        // built-in components.
        var root = Obj("PlayerRoot", null, typeof(AudioSource));
        var player = Obj("Player", root.transform, typeof(CharacterController), typeof(PlayerManager), typeof(CharacterStats),
            typeof(CharacterStatus), typeof(Animator), typeof(CharacterSystem), typeof(CharacterMotor), typeof(InventorySystem),
            typeof(CharacterArmorSystem), typeof(PlayerCharacterUI), typeof(CharacterAttack));
        player.tag = "Player";
        // CharacterAttack starts its rays and projectiles at the controller's bounds centre, so
        // this offset raises that point by 1 on y.
        player.GetComponent<CharacterController>().center = new Vector3(0, 1, 0);
        var stats = player.GetComponent<CharacterStats>();
        stats.characterClass = characterClass;
        // The build type comes from the same integer as the class, so both enums are taken to list
        // their members in matching order.
        stats.characterBuildType = (CharacterStats.CharacterBuildType)(int)characterClass;
        // Archer and Mage are marked as shooting projectiles; only the Knight is not.
        stats.doesShootProjectile = characterClass != Class.Knight;
        var inventory = player.GetComponent<InventorySystem>();
        (inventory.itemPickUpSound, inventory.orbPickUpSound, inventory.goldPickUpSound) = (Clip("ItemPickUp"), Clip("OrbPickUp"), Clip("GoldPickUp"));
        var list = Resources.Load("InventoryList", typeof(GameObject)) as GameObject;
        // Filled in Enum.GetNames order, one MISSING_<type> child per EquipmentType, which is the
        // order CharacterArmorSystem documents. A missing child makes FindChild return null, and
        // .gameObject then throws.
        player.GetComponent<CharacterArmorSystem>()._missingEquipment =
            Enum.GetNames(typeof(Type)).Select(t => list.transform.FindChild("MISSING_" + t).gameObject).ToArray();
        // One point per word, named and tagged "<word>_HoldingPoint". The same words appear as
        // tags on the item prefabs, and the shoulder gets a second point.
        foreach (var point in new[] { "MainHand", "Offhand", "Body", "Head", "Shoulder" })
            Obj(point + "_HoldingPoint", player.transform).tag = point + "_HoldingPoint";
        Obj("Shoulder_HoldingPoint2", player.transform).tag = "Shoulder_HoldingPoint2";
    }

    static void BuildEnemy(string name, Vector3 position, int hp)
    {
        // Enemies get no PlayerManager or inventory. CharacterAttack hits only objects with
        // isEnemy set and HP above zero.
        var enemy = Obj(name, null, typeof(CharacterStats), typeof(CharacterController), typeof(CharacterMotor), typeof(Animator),
            typeof(CharacterSystem), typeof(CharacterDie));
        enemy.transform.position = position;
        enemy.GetComponent<CharacterController>().center = new Vector3(0, 1, 0);
        var stats = enemy.GetComponent<CharacterStats>();
        stats.isEnemy = true;
        // Five zero attributes and ten base stats, where the hp argument is the first entry and
        // every other stat is zero.
        stats.Attributes = new int[5];
        stats.BaseStats = new[] { hp, 0, 0, 0, 0, 0, 0, 0, 0, 0 };
    }

    /// <summary>The item prefabs under an inactive root "Resources", as Resources.Load finds them.</summary>
    static void BuildResources()
    {
        // In Unity, an inactive root keeps the item prefabs beneath it from running Start, so
        // ArmorStats2 never applies bonuses from the prefab itself. Copies made with Instantiate
        // have no parent and come out active. The root's name lets Resources.Load reach
        // "InventoryList" and the "InventoryList/<name>" paths that Program's Argument uses.
        var resources = Obj("Resources", null);
        resources.SetActive(false);
        var list = Obj("InventoryList", resources.transform).transform;
        foreach (Type type in Enum.GetValues(typeof(Type)))
        {
            // MainHand gets a WeaponStats and every other type an ArmorStats2, all for Knight at
            // level 0 and Normal rarity.
            var missing = type == Type.MainHand ? Item<WeaponStats>(list, "MISSING_" + type, type, Class.Knight, 0, Rarity.Normal)
                                                : (EquipmentStats)Item<ArmorStats2>(list, "MISSING_" + type, type, Class.Knight, 0, Rarity.Normal);
            // Item named both the object and Name "MISSING_<type>". The object keeps that name for
            // FindChild, while Name becomes "MISSING". The weapon's damage is zeroed, and armour
            // DEF stays at its default.
            missing.Name = "MISSING";
            if (missing is WeaponStats w) w.Min_DMG = w.Max_DMG = 0;
        }
        // RustySword adds 2 STR through attributes. The next line fetches the component again by
        // name, which reaches the same WeaponStats.
        Weapon(list, "RustySword", Class.Knight, 1, Rarity.Normal, 3, 6, "MainHand").isAddingAttributes = true;
        list.FindChild("RustySword").GetComponent<EquipmentStats>().AdditionalSTR = 2;
        Weapon(list, "IronSword", Class.Knight, 1, Rarity.Rare, 4, 8, "MainHand");
        // The bow and staff switch on isAddingStats alongside their bonuses, while RustySword uses
        // isAddingAttributes instead.
        var bow = Weapon(list, "HuntersBow", Class.Archer, 1, Rarity.Rare, 4, 7, "MainHand");
        (bow.isAddingStats, bow.Additional_RangeDMG) = (true, 3);
        var staff = Weapon(list, "OakStaff", Class.Mage, 1, Rarity.Magic, 2, 8, "MainHand");
        (staff.isAddingStats, staff.Additional_MagicalDMG, staff.Additional_MaxMP) = (true, 4, 20);
        Weapon(list, "KingsBlade", Class.Knight, 10, Rarity.Legendary, 20, 30, "MainHand");
        // A null tag leaves the shield untagged and without a SkinnedMeshRenderer, unlike the four
        // tagged armour items.
        Armor(list, "WoodenShield", Type.Offhand, Rarity.Normal, 5, null);
        var vest = Armor(list, "LeatherVest", Type.BodyArmor, Rarity.Rare, 8, "Body");
        (vest.isAddingStats, vest.Additional_MaxHP, vest.Additional_Evasion) = (true, 50, 2);
        var helm = Armor(list, "IronHelm", Type.HeadArmor, Rarity.Unique, 4, "Head");
        (helm.isAddingAttributes, helm.AdditionalVIT) = (true, 3);
        var shoulders = Armor(list, "SteelPauldrons", Type.ShoulderArmor, Rarity.Magic, 6, "Shoulder");
        // The pauldrons carry a second renderer child, alongside the extra Shoulder_HoldingPoint2
        // the player has.
        Obj("SteelPauldronsLeft", shoulders.transform, typeof(SkinnedMeshRenderer));
    }

    static T Item<T>(Transform list, string name, Type type, Class required, int level, Rarity rarity) where T : EquipmentStats
    {
        // The item is created as a child of list, and its GameObject and Name both take the given
        // name. The icon is a fresh sprite named "<name>Icon".
        var item = Add<T>(name, list);
        (item.Name, item.equipmentType, item.RequiredCharacterClass, item.RequiredLevel, item.currentTypeOfEquipment, item.IconUISprite) =
            (name, type, required, level, rarity, Art(name + "Icon"));
        return item;
    }

    static WeaponStats Weapon(Transform list, string name, Class required, int level, Rarity rarity, int min, int max, string tag)
    {
        // Every weapon is typed MainHand; min and max become Min_DMG and Max_DMG.
        var weapon = Item<WeaponStats>(list, name, Type.MainHand, required, level, rarity);
        (weapon.Min_DMG, weapon.Max_DMG, weapon.tag) = (min, max, tag);
        weapon.gameObject.AddComponent<SkinnedMeshRenderer>();
        return weapon;
    }

    static ArmorStats2 Armor(Transform list, string name, Type type, Rarity rarity, int defence, string tag)
    {
        // Armour is always built for Knight at level 1; only the type, rarity and DEF vary.
        var armor = Item<ArmorStats2>(list, name, type, Class.Knight, 1, rarity);
        armor.DEF = defence;
        if (tag != null)
        {
            armor.tag = tag;
            armor.gameObject.AddComponent<SkinnedMeshRenderer>();
        }
        return armor;
    }

    static void BuildHUD(int classIndex)
    {
        var hud = Obj("HUD", null, typeof(CharacterHUD), typeof(AudioSource)).GetComponent<CharacterHUD>();
        var t = hud.transform;
        hud.maxHealthImage = Add<Image>("HealthBarMax", t);
        hud.healthImage = Add<Image>("HealthBar", t);
        hud.maxEnergyImage = Add<Image>("ManaBarMax", t);
        hud.energyImage = Add<Image>("ManaBar", t);
        hud.maxExpImage = Add<Image>("EXPBarMax", t);
        hud.expImage = Add<Image>("EXPBar", t);
        hud.LevelText = Add<Text>("Level", t);
        var portraits = Obj("Portraits", t).transform;
        hud.Portraits = ClassNames.Select(c => Obj("Portrait_" + c, portraits)).ToArray();
        // One portrait per class name, all inactive at start.
        foreach (var portrait in hud.Portraits) portrait.SetActive(false);
        var potions = Obj("Potions", t, typeof(CanvasGroup));
        hud.PotionGroup_CanvasGroup = potions.GetComponent<CanvasGroup>();
        // Three icons each for health and mana potions; both overlay icons start on index 0.
        hud.HealthPotionIcons = Enumerable.Range(0, 3).Select(i => Art("HealthPotion" + i)).ToArray();
        hud.ManaPotionIcons = Enumerable.Range(0, 3).Select(i => Art("ManaPotion" + i)).ToArray();
        hud.PotionIconsInOverlay = new[] { Obj("HealthPotion", potions.transform, typeof(Image), typeof(pulsetween)), Obj("ManaPotion", potions.transform, typeof(Image), typeof(pulsetween)) };
        hud.PotionIconsInOverlay[0].GetComponent<Image>().sprite = hud.HealthPotionIcons[0];
        hud.PotionIconsInOverlay[1].GetComponent<Image>().sprite = hud.ManaPotionIcons[0];
        // Each overlay icon gets a "Count" text child, so PotionText[0] is health and
        // PotionText[1] is mana.
        hud.PotionText = hud.PotionIconsInOverlay.Select(p => Add<Text>("Count", p.transform)).ToArray();
        (hud.UseHealthPotionSound, hud.UseManaPotionSound) = (Clip("UseHealthPotion"), Clip("UseManaPotion"));
        hud.GoldImage = Obj("Gold", t, typeof(Image), typeof(pulsetween)).GetComponent<Image>();
        hud.GoldText = Add<Text>("GoldText", hud.GoldImage.transform);
        var attack = Obj("AttackButton", t, typeof(CanvasGroup), typeof(Image), typeof(Button));
        (hud.Attack_CanvasGroup, hud.AttackBtn) = (attack.GetComponent<CanvasGroup>(), attack.GetComponent<Button>());
        hud.AttackBtn_Imgs = ClassNames.Select(c => Art("Attack_" + c)).ToArray();
        // Starts at alpha 0 and holds the name and both health images that CharacterAttack's Hit
        // updates through UpdateEnemyHealthUI.
        var enemyBar = Obj("EnemyBar", t, typeof(CanvasGroup));
        hud.EnemyCanvasGroup = enemyBar.GetComponent<CanvasGroup>();
        hud.EnemyCanvasGroup.alpha = 0;
        hud.EnemyName = Add<Text>("EnemyName", enemyBar.transform);
        hud.maxEnemyHealth = Add<Image>("EnemyHealthMax", enemyBar.transform);
        hud.EnemyHealth = Add<Image>("EnemyHealth", enemyBar.transform);
        var chooser = Obj("SkillChooser", t, typeof(SkillChooser)).GetComponent<SkillChooser>();
        chooser.skillholder = Obj("SkillHolder", chooser.transform);
        // Holder children alternate "0", "EmptySkill0", "1", "EmptySkill1" and so on, so skill i
        // is child 2i and its empty twin is 2i + 1. For a Mage (index 2), skill 0 shows
        // "FireballIcon".
        for (int i = 0; i < 5; i++)
        {
            Obj(i.ToString(), chooser.skillholder.transform, typeof(Image)).GetComponent<Image>().sprite = Art(SkillNames[i + 5 * classIndex] + "Icon");
            Obj("EmptySkill" + i, chooser.skillholder.transform, typeof(Image));
        }
    }

    static void BuildCharacterUI()
    {
        // One object carries CharacterUI, InventoryUIManager and PauseUI, so Program commands
        // reach all three through "CharacterUI".
        var ui = Obj("CharacterUI", null, typeof(CharacterUI), typeof(InventoryUIManager), typeof(PauseUI)).GetComponent<CharacterUI>();
        var pause = ui.GetComponent<PauseUI>();
        pause.PauseWindow = Obj("PauseWindow", ui.transform);
        pause.PauseWindow.SetActive(false);
        ui.FadeImage = Add<CanvasGroup>("Fade", ui.transform);
        ui.FadeImage.alpha = 0;
        var screen = ui.CharacterUIScreen = Add<RectTransform>("Screen", ui.transform);
        ui.CharacterPortraitIcons = ClassNames.Select(c => Art("Portrait_" + c)).ToArray();
        ui.CharacterPortraitIconImg = Add<Image>("Portrait", screen);
        ui.TotalGoldtext = Add<Text>("Gold", screen);
        ui.TotalGemstext = Add<Text>("Gems", screen);
        ui.buttonBG = Add<RectTransform>("ButtonBG", screen);
        var windows = Obj("Windows", screen).transform;
        // The windows are created in the order Overview, Inventory, Skills, and the sections below
        // take them by index 0, 1 and 2.
        ui.CharacterWindows = new[] { "Overview", "Inventory", "Skills" }.Select(w => Add<CanvasGroup>(w, windows)).ToArray();

        // Overview: the children 2, 3, 4 and 6 that CharacterUI reads, and the equipped slots.
        var overview = ui.OverviewScreen = ui.CharacterWindows[0].gameObject;
        // Title and Frame fill places 0 and 1, and Stars place 5, so the children that are read
        // keep their indexes.
        Obj("Title", overview.transform);
        Obj("Frame", overview.transform);
        var attributes = Obj("Attributes", overview.transform).transform;
        // Label with depth 3 gives each attribute the chain STR/Value/Value/Value, with the Text
        // innermost.
        foreach (var a in new[] { "STR", "VIT", "DEX", "INT", "WIS" })
            Label(Obj(a, attributes).transform, "Value", 3);
        var exp = Label(Obj("Experience", overview.transform).transform, "EXP", 2);
        // MaxEXP is nested inside the EXP text object: Experience/EXP/EXP, then EXP/MaxEXP/MaxEXP.
        Label(exp.transform, "MaxEXP", 2);
        var classArt = Obj("ClassArt", overview.transform).transform;
        foreach (var c in ClassNames) Obj(c, classArt);
        Obj("Stars", overview.transform);
        var nameBox = Obj("Name", overview.transform).transform;
        Obj("Box", nameBox);
        // Both texts sit in Box, the only child of Name.
        Add<Text>("CharacterName", nameBox.GetChild(0));
        Add<Text>("CharacterLevel", nameBox.GetChild(0));
        ui.EquipedItemsSlots_Character = Obj("EquipedItemsSlots_Character", overview.transform);
        // Three decoration children come first, so equipment slots start at child 3 in
        // EquipmentType order, each holding Glow, Rarity and Icon.
        foreach (var n in new[] { "Background", "Title", "Shadow" }) Obj(n, ui.EquipedItemsSlots_Character.transform);
        foreach (var n in Enum.GetNames(typeof(Type)))
        {
            var slot = Obj(n, ui.EquipedItemsSlots_Character.transform).transform;
            Obj("Glow", slot, typeof(Image));
            Obj("Rarity", slot, typeof(Image), typeof(pulsetween));
            Obj("Icon", slot, typeof(Image));
        }

        // Inventory: bags, locks and the ten slots.
        var inventory = ui.CharacterWindows[1].transform;
        ui.bagBG = Add<RectTransform>("BagBG", inventory);
        ui.BagTitleText = Add<Text>("BagTitle", inventory);
        ui.bags = Enumerable.Range(1, 5).Select(i => Add<RectTransform>("Bag" + i, inventory)).ToArray();
        // Bags sit 100 apart on x: Bag1 at 0 and Bag5 at 400.
        for (int i = 0; i < 5; i++) ui.bags[i].anchoredPosition = new Vector2(100 * i, 0);
        ui.BagToggles = ui.bags.Select(b => b.gameObject.AddComponent<Toggle>()).ToArray();
        // The first bag is switched on before any listener is added, so this does not call
        // ChangeBag.
        ui.BagToggles[0].isOn = true;
        for (int i = 0; i < 5; i++)
        {
            // Copies the loop index, because a lambda capturing i itself would see its final value
            // 5 on every call.
            int bag = i;
            // The listener ignores the new value, so any change calls ChangeBag. Program's toggle
            // for Bag3 while Bag1 is on calls ChangeBag(0) as Bag1 goes off, then ChangeBag(2), so
            // the last call is the chosen bag.
            ui.BagToggles[i].onValueChanged.AddListener(on => ui.ChangeBag(bag));
        }
        // Four locks, on Bag2 to Bag5. Bag1 has none, so LocksInventory[0] belongs to Bag2.
        ui.LocksInventory = Enumerable.Range(2, 4).Select(i => Obj("Lock", ui.bags[i - 1], typeof(Image))).ToArray();
        // Ten slots, Slot1 to Slot10, sit directly in the inventory window, each with an Icon
        // child.
        ui.GetComponent<InventoryUIManager>().InventorySlots = Enumerable.Range(1, 10).Select(i => Obj("Slot" + i, inventory, typeof(Image))).ToArray();
        foreach (var slot in ui.GetComponent<InventoryUIManager>().InventorySlots) Obj("Icon", slot.transform, typeof(Image));

        // Skills: five holders with their slot image and icon, and the texts of the selected skill.
        var skills = ui.CharacterWindows[2].transform;
        ui.skillHolders = Enumerable.Range(0, 5).Select(i => Obj("Skill" + i, skills, typeof(Image), typeof(pulsetween)).GetComponent<RectTransform>()).ToArray();
        ui.SkillSlotsImages = ui.skillHolders.Select(h => h.GetComponent<Image>()).ToArray();
        // Each holder gets an Icon child, while SkillSlotsImages are the holders' own Images.
        ui.skillIconsList = ui.skillHolders.Select(h => Add<Image>("Icon", h)).ToArray();
        (ui.UsedSkillSlot, ui.UnusedSkillSlot, ui.UnableSkillSlot) = (Art("UsedSkillSlot"), Art("UnusedSkillSlot"), Art("UnableSkillSlot"));
        // CharacterUI gets all fifteen names, icons and one-line descriptions, but only five
        // required levels, one per skill slot.
        ui.allSkillNames = SkillNames;
        ui.allSkillIconsList = SkillNames.Select(n => Art(n + "Icon")).ToArray();
        ui.SkillDescriptions = SkillNames.Select(n => "Uses " + n + ".").ToArray();
        ui.SkillRequiredLevels = new[] { 1, 3, 5, 8, 12 };
        ui.skillNameText = Add<Text>("SkillName", skills);
        ui.skillCurrentLevelText = Add<Text>("SkillLevel", skills);
        ui.skillRequiredLevelText = Add<Text>("RequiredLevel", skills);
        ui.SkillDescriptionText = Add<Text>("Description", skills);
        ui.CurrentAmountOfSkillPointsText = Add<Text>("SkillPoints", skills);
        ui.CostOfSkillPoints = Add<Text>("Cost", skills);
        ui.UseSkillButtonText = Add<Text>("UseButton", skills);

        ui.SubWindowFade = Obj("SubWindowFade", screen, typeof(Image)).GetComponent<RectTransform>();

        // Stat screen: child 1 holds the five attribute rows and the free points, child 2 the ten derived rows.
        var stats = ui.StatsScreen = Obj("StatsScreen", screen);
        // StatsScreen and StatScreen are the same object, held once as a GameObject and once as
        // its RectTransform.
        ui.StatScreen = stats.GetComponent<RectTransform>();
        Obj("Title", stats.transform);
        var attributeRows = Obj("Attributes", stats.transform).transform;
        foreach (var a in new[] { "STR", "VIT", "DEX", "INT", "WIS" })
            Label(Obj(a, attributeRows).transform, "Value", 3);
        // FreePoints uses depth 2, one level less than the attribute rows.
        Label(Obj("FreePoints", attributeRows).transform, "Value", 2);
        var derived = Obj("Derived", stats.transform).transform;
        foreach (var d in new[] { "HP", "MP", "Damage", "Defence", "Evasion", "CritChance", "CritDMG", "SkillPower", "Accuracy", "ManaRegen" })
        {
            // Each derived row is <name>/Box, holding a Name text set to the row name and a Value
            // text beside it.
            var row = Obj(d, derived).transform;
            Add<Text>("Name", Obj("Box", row).transform).text = d;
            Add<Text>("Value", row.GetChild(0));
        }
        // Plus and Minus buttons 1 to 5 hang directly under the stats screen, after Title,
        // Attributes and Derived.
        ui.PlusButtons = Enumerable.Range(0, 5).Select(i => Obj("Plus" + (i + 1), stats.transform)).ToArray();
        ui.MinusButtons = Enumerable.Range(0, 5).Select(i => Obj("Minus" + (i + 1), stats.transform)).ToArray();
        ui.ApplyStatsBTN = Obj("Apply", stats.transform);
        ui.ResetStatsBTN = Obj("Reset", stats.transform);

        // The equipped item's window: child 0 holds the stat rows (0), the unequip button (2) and the item (4).
        ui.EquipedWindow_Character = Obj("EquipedWindow_Character", screen, typeof(CanvasGroup));
        // Hidden at alpha 0 at start.
        ui.EquipedWindow_Character.GetComponent<CanvasGroup>().alpha = 0;
        var window = Obj("Window", ui.EquipedWindow_Character.transform).transform;
        StatRows(Obj("Stats", window).transform);
        Obj("Title", window);
        Obj("UnequipButton", window);
        Obj("DiscardButton", window);
        // Item holds Glow, Rarity and Icon, with the Class, Level and Name texts under Icon.
        var data = Obj("Item", window).transform;
        Obj("Glow", data, typeof(Image));
        Obj("Rarity", data, typeof(Image), typeof(pulsetween));
        ItemTexts(Obj("Icon", data, typeof(Image)).transform);

        // The swap window compares the bag item with the equipped one.
        ui.swapScreen = Add<RectTransform>("SwapWindow", screen);
        // The current and new sides mirror each other: an icon with its three texts, a rarity
        // image, a glow and a five-row stat holder each.
        var swap = ui.swapScreen.transform;
        ui.CurrentSwapIcon = Obj("CurrentIcon", swap, typeof(Image));
        ui.NewSwapIcon = Obj("NewIcon", swap, typeof(Image));
        ItemTexts(ui.CurrentSwapIcon.transform);
        ItemTexts(ui.NewSwapIcon.transform);
        ui.CurrentSwapIconUniqueType = Obj("CurrentRarity", swap, typeof(Image), typeof(pulsetween));
        ui.NewSwapIconUniqueType = Obj("NewRarity", swap, typeof(Image), typeof(pulsetween));
        ui.CurrentIconGlow = Obj("CurrentGlow", swap, typeof(Image));
        ui.NewIconGlow = Obj("NewGlow", swap, typeof(Image));
        ui.StatholderCurrent = Obj("CurrentStats", swap);
        ui.StatholderNew = Obj("NewStats", swap);
        StatRows(ui.StatholderCurrent.transform);
        StatRows(ui.StatholderNew.transform);
        ui.SwapButton = Obj("SwapButton", swap);
    }

    static void StatRows(Transform parent)
    {
        // Five rows, Row0 to Row4, each with a Name and a Value text.
        for (int i = 0; i < 5; i++)
        {
            var row = Obj("Row" + i, parent).transform;
            Add<Text>("Name", row);
            Add<Text>("Value", row);
        }
    }

    static void ItemTexts(Transform icon)
    {
        // The texts become children 0, 1 and 2 of the icon.
        Add<Text>("Class", icon);
        Add<Text>("Level", icon);
        Add<Text>("Name", icon);
    }

    /// <summary>A chain of depth nested objects of that name, the last with a Text.</summary>
    static Text Label(Transform parent, string name, int depth)
    {
        // Creates depth - 1 plain objects, each under the last, then the Text. Depth 3 gives
        // name/name/name with the Text innermost; depth 1 or less gives just the Text.
        for (int i = 1; i < depth; i++) parent = Obj(name, parent).transform;
        return Add<Text>(name, parent);
    }

    static GameObject Obj(string name, Transform parent, params System.Type[] components)
    {
        // A null parent makes a root object; the components are added in the order listed.
        var go = new GameObject(name);
        go.transform.parent = parent;
        foreach (var c in components) go.AddComponent(c);
        return go;
    }

    /// <summary>
    /// For RectTransform no component is added, and the new object's own transform is cast and
    /// returned. Any other T is added, then fetched.
    /// </summary>
    static T Add<T>(string name, Transform parent) where T : Component =>
        typeof(T) == typeof(RectTransform) ? (T)(Component)Obj(name, parent).transform : Obj(name, parent, typeof(T)).GetComponent<T>();

    /// <summary>
    /// A new Sprite or AudioClip carrying only the name, which is what Program's show command
    /// prints for a sprite.
    /// </summary>
    static Sprite Art(string name) => new Sprite { name = name };
    static AudioClip Clip(string name) => new AudioClip { name = name };
}
