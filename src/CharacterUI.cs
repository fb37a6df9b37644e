/*
 * Drives the character screen: a sliding panel with three sub-windows (overview, inventory bags,
 * skills) plus pop-up panels for stat allocation, inspecting an equipped item and comparing or
 * swapping an inventory item against what is worn. Nearly every action reads or changes the
 * player's CharacterStats and InventorySystem, redraws the affected panels and then saves through
 * InventorySystem or PlayerPrefsElite under keys built from the current character slot. Shared
 * state ties the calls together. The chosen bag and global slot, the selected equipment and skill,
 * and the pending stat points are set by one call and read by the next. Start must run first,
 * because it caches the components, hides every panel and loads the saved skill state. Most
 * transitions are DOTween tweens, killed before new ones start so that opposite animations do not
 * run on the same target.
 */
using System.Globalization;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

public class CharacterUI : MonoBehaviour
{
    /// <summary>
    /// Backing field for the static accessor below; it is assigned in Start, so other objects see
    /// null until this component has started.
    /// </summary>
    static CharacterUI instance;
    public static CharacterUI _instance {
        get {
            return instance; 
        }
        set {
            instance = value;
        }
    }

    /// <summary>
    /// Screen roots and shared state for the whole panel. currentBag is zero-based, currentSlot is
    /// a global inventory index spanning all bags, and currentlySelectedEquipment indexes
    /// CurrentlyEquipedList.
    /// </summary>
    [Header("GENERAL")]
    public Sprite[] CharacterPortraitIcons;
    public Image CharacterPortraitIconImg;
    public RectTransform CharacterUIScreen;
    public RectTransform SubWindowFade;
    public RectTransform StatScreen;
    public RectTransform swapScreen;
    public RectTransform buttonBG;
    public RectTransform bagBG;
    public CanvasGroup[] CharacterWindows;
    public RectTransform[] bags;
    public Text BagTitleText;
    public RectTransform[] skillHolders;
    public CanvasGroup FadeImage;
    /// <summary>
    /// Off-screen y position the main panel is parked at while closed; computed in Start as three
    /// screen heights.
    /// </summary>
    float TopOfScreen;
    private InventoryUIManager inventoryUIManager;
    private int currentBag;
    private int currentSlot;
    private int currentlySelectedEquipment;

    [Header("SWAP WINDOW")]
    public GameObject StatholderCurrent;
    public GameObject StatholderNew;
    public GameObject CurrentSwapIcon;
    public GameObject NewSwapIcon;
    public GameObject CurrentSwapIconUniqueType;
    public GameObject NewSwapIconUniqueType;
    public GameObject CurrentIconGlow;
    public GameObject NewIconGlow;
    public GameObject SwapButton;
    public GameObject EquipedItemsSlots_Character;
    public GameObject EquipedWindow_Character;
    /// <summary>
    /// Set by UpdateSwapInformation for the item shown in the swap window and read by SwapNow, so
    /// they describe the item last passed to SwapShow.
    /// </summary>
    bool RequirementsNotMetClass;
    bool RequirementsNotMetLevel;
    private InventorySystem inventorySystem;

    [Header("STATS")]
    public Text[] AttributeTexts;
    public GameObject OverviewScreen;
    public GameObject StatsScreen;
    public GameObject[] PlusButtons;
    public GameObject[] MinusButtons;
    public GameObject ApplyStatsBTN;
    public GameObject ResetStatsBTN;
    /// <summary>
    /// Pending, unapplied points per main stat in the order STR, VIT, DEX, INT, WIS, matching the
    /// five rows of the stats screen and the PlusButtons and MinusButtons arrays.
    /// </summary>
    public int[] StatsAdded = new int[5];
    /// <summary>
    /// Free status points left after subtracting the pending allocation in StatsAdded; it equals
    /// CharacterStats.StatusPoints whenever nothing is pending.
    /// </summary>
    int TempStatusPoint;

    [Header("CURRENCIES")]
    public Text TotalGoldtext;
    public Text TotalGemstext;

    [Header("SKILLS")]
    public Sprite UsedSkillSlot;
    public Sprite UnusedSkillSlot;
    public Sprite UnableSkillSlot;
    public Image[] SkillSlotsImages;
    public Text UseSkillButtonText;
    /// <summary>
    /// Indexed as skill + 5 * class, so this array and the name and description arrays below need
    /// five consecutive entries per character class. For example, class value 2 uses entries 10 to
    /// 14.
    /// </summary>
    public Sprite[] allSkillIconsList;
    public string[] allSkillNames;
    public Text skillNameText;
    public Text skillCurrentLevelText;
    public int[] SkillRequiredLevels;
    public Text skillRequiredLevelText;
    public Image[] skillIconsList;
    int currentlySelectedSkill;
    public Text SkillDescriptionText;
    public string[] SkillDescriptions;
    public Text CurrentAmountOfSkillPointsText;
    public Text CostOfSkillPoints;
    /// <summary>
    /// Whether each of the five class skills is placed in a skill slot; loaded from and saved to
    /// the "_SkillsUsed" string array.
    /// </summary>
    bool[] skillsUsed = new bool[5];
    /// <summary>
    /// Per-skill upgrade level, starting at 1; a value above 3 counts as maxed. Start replaces the
    /// array with the saved one.
    /// </summary>
    public int[] skillsCurrentLevels = new int[] { 1, 1, 1, 1, 1 };

    [Header("BAGS")]
    public GameObject[] LocksInventory;
    public Toggle[] BagToggles;   

    /// <summary>
    /// Tables indexed by the cast rarity value (currentTypeOfEquipment), so each holds one entry
    /// per rarity, five in all. Entry 0 of col and colGlow has alpha 0, which hides the tint for
    /// that rarity; ColorText is the opaque text colour.
    /// </summary>
    Color[] col = { new Color(1f, 1f, 1f, 0f), new Color(0.1176f, 0.9921f, 0.5529f, 1f), new Color(0.1176f, 0.4549f, 0.9921f, 1f), new Color(0.7568f, 0.1176f, 0.9921f, 1f), new Color(0.9921f, 0.7019f, 0.11764f, 1f) };
    Color[] colGlow = { new Color(1f, 1f, 1f, 0f), new Color(0.1176f, 0.9921f, 0.5529f, 1f), new Color(0.23921f, 0.1058f, 0.9647f, 1f), new Color(0.9411f, 0.0901f, 0.3607f, 1f), new Color(0.9686f, 0.4627f, 0.10196f, 1f)};
    Color[] ColorText = { new Color(1f, 1f, 1f, 1f) , new Color(0.3176f, 1f, 0.7529f, 1f), new Color(0.3176f, 0.6549f, 1f, 1f), new Color(0.8568f, 0.3176f, 1f, 1f), new Color(1f, 0.9019f, 0.31764f, 1f)};

    /// <summary>
    /// Lock i covers bag i + 1, so it is hidden once i &lt; BagsOwned - 1. With three bags owned,
    /// locks 0 and 1 turn transparent. The loop only ever hides locks and never makes them visible
    /// again.
    /// </summary>
    void UpdateLocksOnInventory()
    {
        for (int i = 0; i < LocksInventory.Length; i++)
        {
            if(i < GameSettings._BagsOwned - 1)
            {
                LocksInventory[i].GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
            }
        }
    }

    /// <summary>
    /// Registers the singleton, hands the panel to the HUD and puts every panel into its closed
    /// state: the main screen sits above the view and the pop-ups are scaled to zero. Only window 0
    /// is left visible. Saved skill state is loaded before ResetupEquippedSkills and the slot
    /// sprites are drawn, so those calls see the stored choices and not the field defaults.
    /// </summary>
    void Start()
    {
        _instance = this;
        CharacterHUD.instance.CharacterUI = gameObject;
        UpdateLocksOnInventory();

        inventoryUIManager = GetComponent<InventoryUIManager>();
        inventorySystem = PlayerManager._Player.GetComponent<InventorySystem>();
        // Three screen heights up, so the closed panel sits well clear of the view. For example, a
        // height of 1080 gives 3240.
        TopOfScreen = Screen.height + Screen.height * 2;
        CharacterUIScreen.anchoredPosition = new Vector2(0,TopOfScreen);
        SubWindowFade.localScale = Vector3.zero;
        SubWindowFade.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0.9f);
        EquipedWindow_Character.transform.GetChild(0).localScale = Vector3.zero;
        StatScreen.anchoredPosition = new Vector2(130f, 0f);
        StatScreen.localScale = Vector3.zero;
        CharacterWindows[1].alpha = 0f;
        CharacterWindows[2].alpha = 0f;
        // Offsets the parent of the sub-windows, while the loop below zeroes each window inside it
        // so that all three windows overlap and are told apart only by their alpha.
        CharacterWindows[0].transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(75f, 0f);
        EquipedWindow_Character.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        swapScreen.anchoredPosition = Vector2.zero;
        swapScreen.localScale = Vector3.zero;

        foreach (var window in CharacterWindows)
        {
            window.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        }

        CharacterStats playerStats = PlayerManager._Player.GetComponent<CharacterStats>();
        for (int i = 0; i < skillIconsList.Length; i++)
        {
            // Picks this class's five icons from the flat list; there must be no more
            // skillIconsList entries than icons per class.
            skillIconsList[i].sprite = allSkillIconsList[i + (5 * (int)playerStats.characterClass)];
        }

        int characterSlot = GameSettings._CurrentCharacterSlot;
       // The saved array needs at least five entries. Any value other than the exact string
       // "false" is read as used.
       string[] strlist = PlayerPrefsElite.GetStringArray("CHARACTER" + characterSlot.ToString() + "_SkillsUsed");
        for (int i = 0; i < skillsUsed.Length; i++)
        {
            if(strlist[i] == "false")
            {
                skillsUsed[i] = false;
            } else
            {
                skillsUsed[i] = true;
            }
        }

        skillsCurrentLevels = PlayerPrefsElite.GetIntArray("CHARACTER" + characterSlot.ToString() + "_SkillsCurrentLevels");

        ResetupEquippedSkills();
        // Used slots get the used sprite here. Unused slots keep their sprite until
        // UpdateSkillIconSlots runs, when the skills window is opened.
        for (int i = 0; i < 5; i++)
        {
            if(skillsUsed[i])
            {
                SkillSlotsImages[i].sprite = UsedSkillSlot;
            }
        }

        SkillChooser.instance.UpdateSkillIcons();

        // The portrait array is indexed by the class enum value, so it needs one sprite per class
        // in enum order.
        CharacterPortraitIconImg.sprite = CharacterPortraitIcons[(int)PlayerManager._Player.GetComponent<CharacterStats>().characterClass];
    }

    /// <summary>
    /// With the custom format "#,#" the value 0 formats as an empty string, hence the explicit "0"
    /// branch. 1234567 shows as "1,234,567", and the invariant culture keeps the separator a comma
    /// on every device locale.
    /// </summary>
    public void UpdateGoldText()
    { 
        int _gold = PlayerManager._Player.GetComponent<InventorySystem>().GetGold();
        if (_gold != 0)
            TotalGoldtext.text = _gold.ToString("#,#",CultureInfo.InvariantCulture);
        else
            TotalGoldtext.text = "0";
    }

    /// <summary>
    /// Same formatting rule as the gold text: "#,#" renders zero as empty, so zero is written out
    /// as "0".
    /// </summary>
    public void UpdateGemsText()
    {
        int _gems = PlayerManager._Player.GetComponent<InventorySystem>().GetGems();
        if(_gems != 0)
            TotalGemstext.text = _gems.ToString("#,#",CultureInfo.InvariantCulture);
        else
            TotalGemstext.text = "0";
    }

    /// <summary>
    /// pressId encodes both the stat and the direction: +n adds a point to stat n (1 to 5) and -n
    /// removes one. For example, -3 lowers StatsAdded[2] by one and returns one free point. The
    /// value 0 would index -1, so buttons must never send it. The buttons shown by
    /// UpdateStatsScreen keep the totals within range.
    /// </summary>
    public void PlusMinusPress(int pressId)
    {
        StatsAdded[Mathf.Abs(pressId) - 1] += (pressId < 0) ? (-1) : (1);
        TempStatusPoint -= (pressId < 0) ? (-1) : (1);
        UpdateStatsScreen();
    }

    /// <summary>
    /// Commits the pending allocation. The remaining free points become the stored status points,
    /// CharacterStats receives the per-stat additions, and the HUD bars are refreshed because VIT
    /// and the mental stats can change health and mana.
    /// </summary>
    public void ApplyStatsNowBTN()
    {
        PlayerManager._Player.GetComponent<CharacterStats>().StatusPoints = TempStatusPoint;
        PlayerManager._Player.GetComponent<CharacterStats>().UpdateStatsAdded(StatsAdded);
        CharacterHUD.instance.UpdateHealthUI();
        CharacterHUD.instance.UpdateManaUI();
        // The pending points are zeroed only after CharacterStats has been handed the array. The
        // redraw that follows then shows the new base totals with no highlight, and Apply and
        // Reset hide because TempStatusPoint now equals StatusPoints.
        for (int i = 0; i < StatsAdded.Length; i++)
        {
            StatsAdded[i] = 0;
        }
        UpdateStatsInOverviewWindow();
        UpdateStatsScreen();
    }

    /// <summary>
    /// Drops the pending allocation without applying it and restores the free-point count from
    /// CharacterStats.
    /// </summary>
    public void ResetStatsNowBTN()
    {
        for (int i = 0; i < StatsAdded.Length; i++)
        {
            StatsAdded[i] = 0;
        }
        TempStatusPoint = PlayerManager._Player.GetComponent<CharacterStats>().StatusPoints;
        UpdateStatsScreen();
    }

    /// <summary>
    /// Redraws the allocation pop-up as a preview: each main stat shows its total plus pending
    /// points, and the derived values come from GetPossibleStats for the pending array. A value
    /// turns the highlight colour ColorText[1] when a stat that feeds it has pending points. The
    /// rows are reached through fixed child paths, so the order of objects in the hierarchy must
    /// not change.
    /// </summary>
    void UpdateStatsScreen()
    {
        CharacterStats playerStats = PlayerManager._Player.GetComponent<CharacterStats>();

        StatsScreen.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = (playerStats.GetTotalSTR() + StatsAdded[0]).ToString();
        StatsScreen.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().color = (StatsAdded[0] > 0) ? ColorText[1] : Color.white;
        StatsScreen.transform.GetChild(1).GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = (playerStats.GetTotalVIT() + StatsAdded[1]).ToString();
        StatsScreen.transform.GetChild(1).GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().color = (StatsAdded[1] > 0) ? ColorText[1] : Color.white;
        StatsScreen.transform.GetChild(1).GetChild(2).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = (playerStats.GetTotalDEX() + StatsAdded[2]).ToString();
        StatsScreen.transform.GetChild(1).GetChild(2).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().color = (StatsAdded[2] > 0) ? ColorText[1] : Color.white;
        StatsScreen.transform.GetChild(1).GetChild(3).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = (playerStats.GetTotalINT() + StatsAdded[3]).ToString();
        StatsScreen.transform.GetChild(1).GetChild(3).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().color = (StatsAdded[3] > 0) ? ColorText[1] : Color.white;
        StatsScreen.transform.GetChild(1).GetChild(4).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = (playerStats.GetTotalWIS() + StatsAdded[4]).ToString();
        StatsScreen.transform.GetChild(1).GetChild(4).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().color = (StatsAdded[4] > 0) ? ColorText[1] : Color.white;

        // The indices of this array are mapped to display rows below: 0 and 1 for the VIT/STR and
        // INT/WIS driven rows, 2 for the damage bonus, 5 for defence, and 3, 4 and 6 to 9 for the
        // bonus rows.
        var possibleStats = playerStats.GetPossibleStats(StatsAdded);

        StatsScreen.transform.GetChild(2).GetChild(0).GetChild(0).GetChild(1).GetComponent<Text>().text = (possibleStats[0]).ToString();
        StatsScreen.transform.GetChild(2).GetChild(0).GetChild(0).GetChild(1).GetComponent<Text>().color = (StatsAdded[0] > 0 || StatsAdded[1] > 0) ? ColorText[1] : Color.white;

        StatsScreen.transform.GetChild(2).GetChild(1).GetChild(0).GetChild(1).GetComponent<Text>().text = (possibleStats[1]).ToString();
        StatsScreen.transform.GetChild(2).GetChild(1).GetChild(0).GetChild(1).GetComponent<Text>().color = (StatsAdded[3] > 0 || StatsAdded[4] > 0) ? ColorText[1] : Color.white;

        // The damage bonus is added to both ends of the weapon range. With a bonus of 4 and a
        // weapon of 10 to 15 the text is "14-19".
        StatsScreen.transform.GetChild(2).GetChild(2).GetChild(0).GetChild(1).GetComponent<Text>().text = (possibleStats[2] + playerStats.GetWeaponMinDMG()).ToString() + "-" + (possibleStats[2] + playerStats.GetWeaponMaxDMG()).ToString();
        // Only the stat matching the build type highlights the damage row. A build type outside
        // these three leaves the colour as it was.
        if(playerStats.characterBuildType == CharacterStats.CharacterBuildType.Strength)
        {
            StatsScreen.transform.GetChild(2).GetChild(2).GetChild(0).GetChild(1).GetComponent<Text>().color = (StatsAdded[0] > 0) ? ColorText[1] : Color.white;
        } else if(playerStats.characterBuildType == CharacterStats.CharacterBuildType.Dexterity)
        {
            StatsScreen.transform.GetChild(2).GetChild(2).GetChild(0).GetChild(1).GetComponent<Text>().color = (StatsAdded[2] > 0) ? ColorText[1] : Color.white;
        } else if (playerStats.characterBuildType == CharacterStats.CharacterBuildType.Magic)
        {
            StatsScreen.transform.GetChild(2).GetChild(2).GetChild(0).GetChild(1).GetComponent<Text>().color = (StatsAdded[3] > 0) ? ColorText[1] : Color.white;
        }

        StatsScreen.transform.GetChild(2).GetChild(3).GetChild(0).GetChild(1).GetComponent<Text>().text = (possibleStats[5] + playerStats.TotalArmorDefence).ToString();
        StatsScreen.transform.GetChild(2).GetChild(3).GetChild(0).GetChild(1).GetComponent<Text>().color = (StatsAdded[1] > 0) ? ColorText[1] : Color.white;
        //STAT SCREEN

        //BONUS SCREEN
        StatsScreen.transform.GetChild(2).GetChild(4).GetChild(0).GetChild(1).GetComponent<Text>().text = possibleStats[4].ToString();
        StatsScreen.transform.GetChild(2).GetChild(4).GetChild(0).GetChild(1).GetComponent<Text>().color = (StatsAdded[2] > 0) ? ColorText[1] : Color.white;
        StatsScreen.transform.GetChild(2).GetChild(5).GetChild(0).GetChild(1).GetComponent<Text>().text = possibleStats[6].ToString();
        StatsScreen.transform.GetChild(2).GetChild(5).GetChild(0).GetChild(1).GetComponent<Text>().color = (StatsAdded[2] > 0) ? ColorText[1] : Color.white;
        StatsScreen.transform.GetChild(2).GetChild(6).GetChild(0).GetChild(1).GetComponent<Text>().text = possibleStats[7].ToString();
        StatsScreen.transform.GetChild(2).GetChild(6).GetChild(0).GetChild(1).GetComponent<Text>().color = (StatsAdded[0] > 0) ? ColorText[1] : Color.white;
        StatsScreen.transform.GetChild(2).GetChild(7).GetChild(0).GetChild(1).GetComponent<Text>().text = possibleStats[3].ToString();
        StatsScreen.transform.GetChild(2).GetChild(7).GetChild(0).GetChild(1).GetComponent<Text>().color = (StatsAdded[3] > 0) ? ColorText[1] : Color.white;
        StatsScreen.transform.GetChild(2).GetChild(8).GetChild(0).GetChild(1).GetComponent<Text>().text = possibleStats[8].ToString();
        StatsScreen.transform.GetChild(2).GetChild(8).GetChild(0).GetChild(1).GetComponent<Text>().color = (StatsAdded[2] > 0) ? ColorText[1] : Color.white;
        StatsScreen.transform.GetChild(2).GetChild(9).GetChild(0).GetChild(1).GetComponent<Text>().text = possibleStats[9].ToString();
        StatsScreen.transform.GetChild(2).GetChild(9).GetChild(0).GetChild(1).GetComponent<Text>().color = (StatsAdded[4] > 0) ? ColorText[1] : Color.white;
        //BONUS
        StatsScreen.transform.GetChild(1).GetChild(5).GetChild(0).GetChild(0).GetComponent<Text>().text = TempStatusPoint.ToString();

        // Plus buttons show only while free points remain, and a minus button only while its own
        // stat has pending points. This keeps TempStatusPoint from going below zero and StatsAdded
        // from going negative.
        bool WeHaveFreePoints = TempStatusPoint > 0;
        for (int i = 0; i < PlusButtons.Length; i++)
        {
            PlusButtons[i].SetActive(WeHaveFreePoints);
            MinusButtons[i].SetActive((StatsAdded[i] > 0));
        }

        // Any pending change makes TempStatusPoint differ from the stored points, which is the cue
        // to offer Apply and Reset.
        bool CanButtonsBeActive = TempStatusPoint != playerStats.StatusPoints;
        ApplyStatsBTN.SetActive(CanButtonsBeActive);
        ResetStatsBTN.SetActive(CanButtonsBeActive);
    }

    /// <summary>
    /// Fills the overview window from the current CharacterStats without any pending allocation, so
    /// it shows committed values only.
    /// </summary>
    void UpdateStatsInOverviewWindow()
    {
        CharacterStats playerStats = PlayerManager._Player.GetComponent<CharacterStats>();

        // OVERVIEW SCREEN
        for (int i = 0; i < 3; i++)
        {
            OverviewScreen.transform.GetChild(4).GetChild(i).gameObject.SetActive(false);
        }
        OverviewScreen.transform.GetChild(4).GetChild((int)playerStats.characterClass).gameObject.SetActive(true);
        // OVERVIEW SCREEN

        // MAIN STATS
        OverviewScreen.transform.GetChild(2).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = playerStats.GetTotalSTR().ToString();
        OverviewScreen.transform.GetChild(2).GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = playerStats.GetTotalVIT().ToString();
        OverviewScreen.transform.GetChild(2).GetChild(2).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = playerStats.GetTotalDEX().ToString();
        OverviewScreen.transform.GetChild(2).GetChild(3).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = playerStats.GetTotalINT().ToString();
        OverviewScreen.transform.GetChild(2).GetChild(4).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = playerStats.GetTotalWIS().ToString();
        // MAIN STATS

        // EXPERIENCE
        OverviewScreen.transform.GetChild(3).GetChild(0).GetChild(0).GetComponent<Text>().text = playerStats.EXP.ToString() + " /";
        OverviewScreen.transform.GetChild(3).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = playerStats.MaxEXP.ToString();
        // EXPERIENCE

        // NAME
        OverviewScreen.transform.GetChild(6).GetChild(0).GetChild(0).GetComponent<Text>().text = PlayerPrefs.GetString("CHARACTER" + GameSettings._CurrentCharacterSlot.ToString() + "_CharacterName");
        OverviewScreen.transform.GetChild(6).GetChild(0).GetChild(1).GetComponent<Text>().text = "LVL" + playerStats.Level.ToString();
        // NAME
    }

    /// <summary>
    /// Opens the detail pop-up for equipped slot id. An empty slot, whose EquipmentStats name is
    /// "MISSING", switches to the inventory window instead. The selected id is remembered for
    /// UnequipBTN and ConfirmedDiscardEquiped.
    /// </summary>
    public void ShowEquipedItem(int id)
    {
        if (inventorySystem.CurrentlyEquipedList[id].GetComponent<EquipmentStats>().Name == "MISSING")
        {
            ChangeWindow(1);
            return;
        } else
        {
            // The inventory holds ten items per owned bag, and the button under child 2 is hidden
            // when it is full. With three bags, a count of 30 gives 29 < 30, which hides it. The
            // same capacity rule guards UnequipBTN.
            if(GameSettings._BagsOwned * 10 - 1 < inventorySystem.GetInventoryList().Count)
            {
                EquipedWindow_Character.transform.GetChild(0).GetChild(2).gameObject.SetActive(false);
            } else
            {
                EquipedWindow_Character.transform.GetChild(0).GetChild(2).gameObject.SetActive(true);
            }
        }

        currentlySelectedEquipment = id;

        // Running scale and fade tweens are stopped first, so a quick close-then-open does not
        // leave a close animation shrinking the pop-up.
        DOTween.Kill(EquipedWindow_Character.transform.GetChild(0), false);
        DOTween.Kill(EquipedWindow_Character.transform.GetComponent<CanvasGroup>(), false);
        EquipedWindow_Character.transform.GetChild(0).DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBounce);
        EquipedWindow_Character.transform.GetComponent<CanvasGroup>().DOFade(1, 0.5f);
        EquipedWindow_Character.GetComponent<CanvasGroup>().interactable = true;
        EquipedWindow_Character.GetComponent<CanvasGroup>().blocksRaycasts = true;
        Transform data = EquipedWindow_Character.transform.GetChild(0).GetChild(4);

        data.GetChild(0).GetComponent<Image>().color = col[(int)inventorySystem.CurrentlyEquipedList[id].GetComponent<EquipmentStats>().currentTypeOfEquipment];

        data.GetChild(1).GetComponent<Image>().color = col[(int)inventorySystem.CurrentlyEquipedList[id].GetComponent<EquipmentStats>().currentTypeOfEquipment];

        if(inventorySystem.CurrentlyEquipedList[id].GetComponent<EquipmentStats>().currentTypeOfEquipment == EquipmentStats.TypeOfEquipment.Legendary)
        {
            data.GetChild(1).GetComponent<pulsetween>().StartPulse();
        } else
        {
            data.GetChild(1).GetComponent<pulsetween>().StopPulse();
        }
        data.GetChild(2).GetComponent<Image>().sprite = inventorySystem.CurrentlyEquipedList[id].GetComponent<EquipmentStats>().IconUISprite;
        // The class text is the first three characters of the enum name, so every class name must
        // be at least three characters long.
        data.GetChild(2).GetChild(0).GetComponent<Text>().text = inventorySystem.CurrentlyEquipedList[id].GetComponent<EquipmentStats>().RequiredCharacterClass.ToString().Substring(0, 3);
        data.GetChild(2).GetChild(1).GetComponent<Text>().text = "LVL " + inventorySystem.CurrentlyEquipedList[id].GetComponent<EquipmentStats>().RequiredLevel;
        data.GetChild(2).GetChild(2).GetComponent<Text>().text = inventorySystem.CurrentlyEquipedList[id].GetComponent<EquipmentStats>().Name;
        data.GetChild(2).GetChild(2).GetComponent<Text>().color = ColorText[(int)inventorySystem.CurrentlyEquipedList[id].GetComponent<EquipmentStats>().currentTypeOfEquipment];

        inventorySystem.CurrentlyEquipedList[id].GetComponent<EquipmentStats>().DictionarySetUp();
        // Rows 0 to 4 are cleared first so rows left over from a previously shown item do not
        // remain. Row 0 holds damage or defence, and rows 1 to 4 hold extra attributes.
        for (int i = 0; i <= 4; i++)
        {
            EquipedWindow_Character.transform.GetChild(0).GetChild(0).GetChild(i).GetChild(0).GetComponent<Text>().text = string.Empty;
            EquipedWindow_Character.transform.GetChild(0).GetChild(0).GetChild(i).GetChild(1).GetComponent<Text>().text = string.Empty;
        }
        // Next free row for bonus lines. Attributes fill it first, then stats, skipping values of
        // zero or less. Extra entries beyond the fourth row are not shown.
        int startID = 1;
        // The Unity object boolean test on GetComponent picks the headline: weapons show their
        // damage range and ArmorStats2 items their defence. If neither component is present, row 0
        // stays blank.
        if(inventorySystem.CurrentlyEquipedList[id].GetComponent<WeaponStats>())
        {
            EquipedWindow_Character.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = "Damage";
            EquipedWindow_Character.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(1).GetComponent<Text>().text = inventorySystem.CurrentlyEquipedList[id].GetComponent<WeaponStats>().Min_DMG + "-" + inventorySystem.CurrentlyEquipedList[id].GetComponent<WeaponStats>().Max_DMG;
        } else if (inventorySystem.CurrentlyEquipedList[id].GetComponent<ArmorStats2>())
        {
            EquipedWindow_Character.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = "Defence";
            EquipedWindow_Character.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(1).GetComponent<Text>().text = inventorySystem.CurrentlyEquipedList[id].GetComponent<ArmorStats2>().DEF.ToString();
        }
        foreach (var item in inventorySystem.CurrentlyEquipedList[id].GetComponent<EquipmentStats>().AdditionalAttributes)
        {
            if(startID > 4)
            {
                break;
            }
            if(item.Value > 0)
            {
                EquipedWindow_Character.transform.GetChild(0).GetChild(0).GetChild(startID).GetChild(0).GetComponent<Text>().text = item.Key;
                EquipedWindow_Character.transform.GetChild(0).GetChild(0).GetChild(startID).GetChild(1).GetComponent<Text>().text = item.Value.ToString();
                startID++;
            }
        }
        foreach (var item in inventorySystem.CurrentlyEquipedList[id].GetComponent<EquipmentStats>().AdditionalStats)
        {
            if (startID > 4)
            {
                break;
            }
            if (item.Value > 0)
            {
                EquipedWindow_Character.transform.GetChild(0).GetChild(0).GetChild(startID).GetChild(0).GetComponent<Text>().text = item.Key;
                EquipedWindow_Character.transform.GetChild(0).GetChild(0).GetChild(startID).GetChild(1).GetComponent<Text>().text = item.Value.ToString();
                startID++;
            }
        }
    }

    /// <summary>
    /// Closes the equipped-item pop-up with a scale and fade and turns off interaction at once, so
    /// clicks stop before the fade ends.
    /// </summary>
    public void ShowEquipedHideBTN()
    {
        DOTween.Kill(EquipedWindow_Character.transform, false);
        DOTween.Kill(EquipedWindow_Character.transform.GetComponent<CanvasGroup>(), false);
        EquipedWindow_Character.transform.GetChild(0).DOScale(Vector3.zero, 0.25f);
        EquipedWindow_Character.transform.GetComponent<CanvasGroup>().DOFade(0, 0.5f);
        EquipedWindow_Character.GetComponent<CanvasGroup>().interactable = false;
        EquipedWindow_Character.GetComponent<CanvasGroup>().blocksRaycasts = false;
    }

    /// <summary>
    /// Moves the selected equipped item into the inventory only if there is room, ten slots per
    /// bag. With the inventory full the button does nothing. The item is added to the inventory
    /// before the slot is cleared, and both inventory and equipment are saved afterwards.
    /// </summary>
    public void UnequipBTN()
    {
        if(GameSettings._BagsOwned * 10 > inventorySystem.GetInventoryList().Count)
        {
            MSGSystem._instance.DisplayMSG("Unequiped!", 1.2f, new Color(1f, 0.2666f, 0.2666f));
            inventorySystem.AddItemToInventory(inventorySystem.CurrentlyEquipedList[currentlySelectedEquipment]);
            inventorySystem.UnequipSelectedID(currentlySelectedEquipment);
            UpdateTheEquipedListIcons();
            ShowEquipedHideBTN();
            inventorySystem.SaveInventory();
            inventorySystem.SaveEquipment();
            UpdateStatsInOverviewWindow();
        }
    }

    /// <summary>
    /// Target of the confirmation pop-up. The popup receives this object and the method name as a
    /// string, so the name must match that string. The int parameter only fits the popup's call
    /// shape and is unused. The item is removed from the equipment without entering the inventory,
    /// so only the equipment list is saved.
    /// </summary>
    public void ConfirmedDiscardEquiped(int none)
    {
        MSGSystem._instance.DisplayMSG("Discarded!", 1.2f, new Color(1f, 0.2666f, 0.2666f));
        inventorySystem.UnequipSelectedID(currentlySelectedEquipment);
        UpdateTheEquipedListIcons();
        ShowEquipedHideBTN();
        UpdateStatsInOverviewWindow();
        inventorySystem.SaveEquipment();
    }
    public void DiscardEquipedBTN()
    {
        YesNoPopUp._instance.CreatePopUp("Are you sure you want to Discard the item? Warning: the item will be gone forever!", gameObject, "ConfirmedDiscardEquiped", 0);
    }

    void UpdateTheEquipedListIcons()
    {
        // Hierarchy children 3 to 7 of the slots panel show equipped indices 0 to 4, hence the
        // offset of 3. Each slot gets a rarity tint and glow, a pulse for legendary items, and an
        // icon whose alpha drops to 0 for an empty "MISSING" slot.
        for (int i = 3; i < 8; i++)
        {
            int rarity = (int)inventorySystem.CurrentlyEquipedList[i - 3].GetComponent<EquipmentStats>().currentTypeOfEquipment;
            EquipedItemsSlots_Character.transform.GetChild(i).GetChild(0).GetComponent<Image>().color = colGlow[rarity];
            EquipedItemsSlots_Character.transform.GetChild(i).GetChild(1).GetComponent<Image>().color = col[rarity];
            if(inventorySystem.CurrentlyEquipedList[i - 3].GetComponent<EquipmentStats>().currentTypeOfEquipment == EquipmentStats.TypeOfEquipment.Legendary)
            {
                EquipedItemsSlots_Character.transform.GetChild(i).GetChild(1).GetComponent<pulsetween>().StartPulse();
            } else
            {
                EquipedItemsSlots_Character.transform.GetChild(i).GetChild(1).GetComponent<pulsetween>().StopPulse();
            }
            EquipedItemsSlots_Character.transform.GetChild(i).GetChild(2).GetComponent<Image>().sprite = inventorySystem.CurrentlyEquipedList[i - 3].GetComponent<EquipmentStats>().IconUISprite;
            if (inventorySystem.CurrentlyEquipedList[i - 3].GetComponent<EquipmentStats>().Name == "MISSING")
            {
                Color oldCOL = EquipedItemsSlots_Character.transform.GetChild(i).GetChild(2).GetComponent<Image>().color;
                EquipedItemsSlots_Character.transform.GetChild(i).GetChild(2).GetComponent<Image>().color = new Color(oldCOL.r, oldCOL.g, oldCOL.b, 0f);
            }
            else
            {
                Color oldCOL = EquipedItemsSlots_Character.transform.GetChild(i).GetChild(2).GetComponent<Image>().color;
                EquipedItemsSlots_Character.transform.GetChild(i).GetChild(2).GetComponent<Image>().color = new Color(oldCOL.r, oldCOL.g, oldCOL.b, 1f);
            }
        }
    }

    /// <summary>
    /// Opens (true) or closes (false) the character screen, pausing the game and disabling the
    /// joystick for as long as it is open. Existing slide and fade tweens are killed so a reversed
    /// request takes over at once. Opening refreshes currencies, equipment icons and the overview
    /// before the slide-in starts.
    /// </summary>
    public void OpenCloseCharacterUI(bool b)
    {
        GameSettings._instance.PauseGame(b);
        GameSettings._DisableJoystick = b;
        DOTween.Kill(CharacterUIScreen, false);
        DOTween.Kill(FadeImage, false);
        if (b) {
            UpdateGemsText();
            UpdateGoldText();
            TempStatusPoint = PlayerManager._Player.GetComponent<CharacterStats>().StatusPoints;
            UpdateTheEquipedListIcons();
            UpdateStatsInOverviewWindow();
            CharacterUIScreen.DOAnchorPos(Vector2.zero, 0.5f, false).SetEase(Ease.OutBounce);
            FadeImage.DOFade(1f, 0.5f);
        } else
        {
            // Any unapplied stat allocation is dropped on close by resetting the free points. The
            // overview window is selected only after the slide-out finishes, so the next open
            // starts on window 0 without a visible switch.
            TempStatusPoint = PlayerManager._Player.GetComponent<CharacterStats>().StatusPoints;
            CharacterUIScreen.DOAnchorPos(new Vector2(0, TopOfScreen), 0.5f, false).SetEase(Ease.OutQuint).OnComplete(delegate() {
                ChangeWindow(0);
            });
            FadeImage.DOFade(0f, 0.5f);
        }

    }

    /// <summary>
    /// Shows sub-window 0 (overview), 1 (inventory) or 2 (skills). Any other index fails on the
    /// array access. Every window fades out and loses input, then the chosen one fades in and
    /// regains input only when its fade completes, which blocks clicks on a half-visible window.
    /// </summary>
    public void ChangeWindow(int window)
    {
        foreach (var item in CharacterWindows)
        {
            item.DOFade(0f, 0.3f);
            item.interactable = false;
            item.blocksRaycasts = false;
        }
        // The 0.3 s fade-out just started on the target window is killed here, so that fade-out
        // does not compete with its 0.5 s fade-in.
        DOTween.Kill(CharacterWindows[window], false);
        CharacterWindows[window].DOFade(1f, 0.5f).OnComplete(delegate () {
            CharacterWindows[window].interactable = true;
            CharacterWindows[window].blocksRaycasts = true;
        });
        switch (window)
        {

            case 0:
                // The y values move the highlight behind the tab buttons to the selected tab.
                buttonBG.DOAnchorPos(new Vector2(0f, -200f), 0.5f, false);
                UpdateStatsInOverviewWindow();
                break;
            case 1:
                // UpdateInventoryList takes a one-based bag number, while currentBag is
                // zero-based.
                inventoryUIManager.UpdateInventoryList(currentBag + 1);
                buttonBG.DOAnchorPos(new Vector2(0f, -467f), 0.5f, false);
                break;
            case 2:
                buttonBG.DOAnchorPos(new Vector2(0f, -732f), 0.5f, false);
                UpdateSkillIconSlots();
                SelectSkill(0);
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Refreshes only the slots not marked as used: a skill above the player's level gets the
    /// unable sprite, the rest the unused one. It compares sprite references, so a used slot is
    /// recognised by carrying UsedSkillSlot.
    /// </summary>
    public void UpdateSkillIconSlots()
    {
        CharacterStats playerStats = PlayerManager._Player.GetComponent<CharacterStats>();
        for (int i = 0; i < 5; i++)
        {
            if(SkillSlotsImages[i].sprite != UsedSkillSlot)
            {
                SkillSlotsImages[i].sprite = (SkillRequiredLevels[i] > playerStats.Level) ? UnableSkillSlot : UnusedSkillSlot;
            }
        }
    }

    /// <summary>
    /// Both opening and closing discard pending points and redraw, so the pop-up never reopens with
    /// an old allocation.
    /// </summary>
    public void OpenCloseStatScreen(bool b)
    {
        DOTween.Kill(StatScreen, false);
        if(b)
        {
            for (int i = 0; i < StatsAdded.Length; i++)
            {
                StatsAdded[i] = 0;
            }
            TempStatusPoint = PlayerManager._Player.GetComponent<CharacterStats>().StatusPoints;
            UpdateStatsScreen();
            SubWindowFadeOnOff(true);
            StatScreen.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBounce);
        } else
        {
            for (int i = 0; i < StatsAdded.Length; i++)
            {
                StatsAdded[i] = 0;
            }
            TempStatusPoint = PlayerManager._Player.GetComponent<CharacterStats>().StatusPoints;
            UpdateStatsScreen();
            // With two SetEase calls the later one is the one DOTween keeps, so the close uses
            // OutQuint.
            StatScreen.DOScale(Vector3.zero, 0.5f).SetEase(Ease.OutBounce).SetEase(Ease.OutQuint);
            SubWindowFadeOnOff(false);
        }
    }

    /// <summary>
    /// The dark backdrop behind pop-ups. Turning it on is instant at 0.9 alpha and full scale.
    /// Turning it off fades first and scales it to zero only after the fade, so it stops catching
    /// clicks once invisible. Opening resets the colour because an earlier fade leaves alpha at 0.
    /// </summary>
    public void SubWindowFadeOnOff(bool active)
    {
        DOTween.Kill(SubWindowFade, false);
        if(active)
        {
            SubWindowFade.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0.9f);
            SubWindowFade.localScale = Vector3.one;
        } else
        {
            SubWindowFade.GetComponent<Image>().DOFade(0f, 0.5f).OnComplete(delegate () {
                SubWindowFade.localScale = Vector3.zero;
            });
        }
    }

    /// <summary>
    /// Starts the in-app purchase for the next bag. The product is chosen from the character slot
    /// (1 to 3) and the bags already owned (2 to 4). Any other combination starts no purchase. The
    /// bag is not granted here; that happens in UnlockABag.
    /// </summary>
    void TryToPurchaseBag()
    {
        if (GameSettings._CurrentCharacterSlot == 1)
        {
            if (GameSettings._BagsOwned == 2)
            {
                InAppPurchases.buyItem("com.valmeria.hcbag1_char1");
            }
            else if (GameSettings._BagsOwned == 3)
            {
                InAppPurchases.buyItem("com.valmeria.hcbag2_char1");
            }
            else if (GameSettings._BagsOwned == 4)
            {
                InAppPurchases.buyItem("com.valmeria.hcbag3_char1");
            }
        }

        if (GameSettings._CurrentCharacterSlot == 2)
        {
            if (GameSettings._BagsOwned == 2)
            {

                InAppPurchases.buyItem("com.valmeria.hcbag1_char2");

            }
            else if (GameSettings._BagsOwned == 3)
            {
                InAppPurchases.buyItem("com.valmeria.hcbag2_char2");
            }
            else if (GameSettings._BagsOwned == 4)
            {
                InAppPurchases.buyItem("com.valmeria.hcbag3_char2");
            }
        }

        if (GameSettings._CurrentCharacterSlot == 3)
        {
            if (GameSettings._BagsOwned == 2)
            {

                InAppPurchases.buyItem("com.valmeria.hcbag1_char3");

            }
            else if (GameSettings._BagsOwned == 3)
            {
                InAppPurchases.buyItem("com.valmeria.hcbag2_char3");
            }
            else if (GameSettings._BagsOwned == 4)
            {
                InAppPurchases.buyItem("com.valmeria.hcbag3_char3");
            }
        }
    }

    /// <summary>
    /// Grants one more bag. It raises the owned count, hides the matching lock and saves the count
    /// under the slot's "_BagsUnlocked" key.
    /// </summary>
    public void UnlockABag()
    {
        MSGSystem._instance.DisplayMSG("BAG PURCHASED!", 1f, Color.green);
        GameSettings._BagsOwned++;
        UpdateLocksOnInventory();
        PlayerPrefsElite.SetInt("CHARACTER" + GameSettings._CurrentCharacterSlot.ToString() + "_BagsUnlocked", GameSettings._BagsOwned);
    }

    /// <summary>
    /// Called by the bag toggles. The call made when a toggle switches off is ignored. bag is
    /// zero-based, so with two bags owned, bags 0 and 1 open while bag 2 starts a purchase and
    /// leaves the current bag unchanged. An owned bag becomes current, moves the highlight onto its
    /// button and reloads the item list.
    /// </summary>
    public void ChangeBag(int bag)
    {
        if(!BagToggles[bag].isOn)
        {
            return;
        }
        if(bag >= GameSettings._BagsOwned)
        {
            TryToPurchaseBag();
            return;
        }
        currentBag = bag;
        DOTween.Kill(bagBG, false);
        BagTitleText.text = "bag " + (bag + 1);
        bagBG.anchoredPosition = bags[bag].anchoredPosition;
        inventoryUIManager.UpdateInventoryList(currentBag + 1);
    }
    /// <summary>
    /// Fills the swap pop-up: the item in the one-based slot of the current bag is compared with
    /// whatever is equipped in the slot given by its equipmentType. Both icons, rarity markers and
    /// headline stats are drawn, and the requirement flags read by SwapNow are set. The global
    /// index is slot - 1 + currentBag * 10, so slot 3 of bag 1 is index 12.
    /// </summary>
    void UpdateSwapInformation(int slot)
    {
        var equipmentBeingUsed = inventoryUIManager.GetEquipmentStats(slot - 1 + currentBag * 10 );
        int ID = (int)equipmentBeingUsed.equipmentType;
        EquipmentStats stats = inventorySystem.CurrentlyEquipedList[ID].GetComponent<EquipmentStats>();
        ArmorStats2 armorStats = inventorySystem.CurrentlyEquipedList[ID].GetComponent<ArmorStats2>();
        WeaponStats weaponStats = inventorySystem.CurrentlyEquipedList[ID].GetComponent<WeaponStats>();

        CurrentSwapIcon.GetComponent<Image>().sprite = stats.IconUISprite;
        // An empty equipped slot keeps its sprite but becomes fully transparent, and its texts are
        // replaced by "Empty" further down.
        if (stats.Name == "MISSING")
        {
            Color oldCOL = CurrentSwapIcon.GetComponent<Image>().color;
            CurrentSwapIcon.GetComponent<Image>().color = new Color(oldCOL.r, oldCOL.g, oldCOL.b, 0f);
        }
        else
        {
            Color oldCOL = CurrentSwapIcon.GetComponent<Image>().color;
            CurrentSwapIcon.GetComponent<Image>().color = new Color(oldCOL.r, oldCOL.g, oldCOL.b, 1f);
        }
        NewSwapIcon.GetComponent<Image>().sprite = equipmentBeingUsed.IconUISprite;
        if (stats.currentTypeOfEquipment == EquipmentStats.TypeOfEquipment.Normal)
        {
            CurrentIconGlow.SetActive(false);
            CurrentSwapIconUniqueType.SetActive(false);
        } else
        {
            CurrentIconGlow.SetActive(true);
            CurrentSwapIconUniqueType.SetActive(true);
            CurrentSwapIconUniqueType.GetComponent<Image>().color = col[(int)stats.currentTypeOfEquipment];
        }
        if(stats.currentTypeOfEquipment == EquipmentStats.TypeOfEquipment.Legendary)
        {
            CurrentSwapIconUniqueType.GetComponent<pulsetween>().StartPulse();
        }
        else
        {
            CurrentSwapIconUniqueType.GetComponent<pulsetween>().StopPulse();
        }
        NewSwapIconUniqueType.GetComponent<Image>().color = col[(int)equipmentBeingUsed.currentTypeOfEquipment];
        if (equipmentBeingUsed.currentTypeOfEquipment == EquipmentStats.TypeOfEquipment.Normal)
        {
            NewIconGlow.SetActive(false);
            NewSwapIconUniqueType.SetActive(false);
        }
        else
        {
            NewIconGlow.SetActive(true);
            NewSwapIconUniqueType.SetActive(true);
            NewSwapIconUniqueType.GetComponent<Image>().color = col[(int)equipmentBeingUsed.currentTypeOfEquipment];
        }

        if (equipmentBeingUsed.currentTypeOfEquipment == EquipmentStats.TypeOfEquipment.Legendary)
        {
            NewSwapIconUniqueType.GetComponent<pulsetween>().StartPulse();
        }
        else
        {
            NewSwapIconUniqueType.GetComponent<pulsetween>().StopPulse();
        }

        if (stats.Name != "MISSING")
        {
            CurrentSwapIcon.transform.GetChild(0).GetComponent<Text>().text = stats.RequiredCharacterClass.ToString().Substring(0, 3);
            CurrentSwapIcon.transform.GetChild(1).GetComponent<Text>().text = "Lvl " + stats.RequiredLevel;
            CurrentSwapIcon.transform.GetChild(2).GetComponent<Text>().text = stats.Name;
            CurrentSwapIcon.transform.GetChild(2).GetComponent<Text>().color = ColorText[(int)stats.currentTypeOfEquipment];
            CurrentIconGlow.GetComponent<Image>().color = ColorText[(int)stats.currentTypeOfEquipment];
        }
        else
        {
            CurrentSwapIcon.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
            CurrentSwapIcon.transform.GetChild(1).GetComponent<Text>().text = string.Empty;
            CurrentSwapIcon.transform.GetChild(2).GetComponent<Text>().text = "Empty";
            CurrentSwapIcon.transform.GetChild(2).GetComponent<Text>().color = Color.red;
            CurrentIconGlow.GetComponent<Image>().color = ColorText[(int)stats.currentTypeOfEquipment];
        }

        // The level and class checks colour the failing requirement red and hide the swap button
        // if either one fails.
        if (PlayerManager._Player.GetComponent<CharacterStats>().Level < equipmentBeingUsed.RequiredLevel)
        {
            RequirementsNotMetLevel = true;
            NewSwapIcon.transform.GetChild(1).GetComponent<Text>().color = Color.red;
        }
        else
        {
            NewSwapIcon.transform.GetChild(1).GetComponent<Text>().color = Color.white;
            RequirementsNotMetLevel = false;
        }
        if (PlayerManager._Player.GetComponent<CharacterStats>().characterClass != equipmentBeingUsed.RequiredCharacterClass)
        {
            RequirementsNotMetClass = true;
            NewSwapIcon.transform.GetChild(0).GetComponent<Text>().color = Color.red;
        }
        else
        {
            NewSwapIcon.transform.GetChild(0).GetComponent<Text>().color = Color.white;
            RequirementsNotMetClass = false;
        }

        if(RequirementsNotMetLevel || RequirementsNotMetClass)
        {
            SwapButton.SetActive(false);
        } else
        {
            SwapButton.SetActive(true);
        }

        //RESETUP
        for (int i = 0; i < StatholderCurrent.transform.childCount; i++)
        {
            StatholderCurrent.transform.GetChild(i).GetChild(0).GetComponent<Text>().text = string.Empty;
            StatholderCurrent.transform.GetChild(i).GetChild(1).GetComponent<Text>().text = string.Empty;
            StatholderNew.transform.GetChild(i).GetChild(0).GetComponent<Text>().text = string.Empty;
            StatholderNew.transform.GetChild(i).GetChild(1).GetComponent<Text>().text = string.Empty;
        }

        //NEW
        NewSwapIcon.transform.GetChild(0).GetComponent<Text>().text = equipmentBeingUsed.RequiredCharacterClass.ToString().Substring(0, 3);
        NewSwapIcon.transform.GetChild(1).GetComponent<Text>().text = "Lvl " + equipmentBeingUsed.RequiredLevel;
        NewSwapIcon.transform.GetChild(2).GetComponent<Text>().text = equipmentBeingUsed.Name;
        NewSwapIcon.transform.GetChild(2).GetComponent<Text>().color = ColorText[(int)equipmentBeingUsed.currentTypeOfEquipment];
        NewIconGlow.GetComponent<Image>().color = ColorText[(int)equipmentBeingUsed.currentTypeOfEquipment];

        // The cast below assumes the item's component really is a WeaponStats or an ArmorStats2.
        // The current item's weaponStats or armorStats will be null if the equipped slot is
        // "MISSING" without that component.
        if (inventoryUIManager.IsEquipmentTypeAWeapon(slot - 1 + currentBag * 10))
        {
            
            //CURENT
            StatholderCurrent.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "Damage";
            StatholderCurrent.transform.GetChild(0).GetChild(1).GetComponent<Text>().text = weaponStats.Min_DMG + "-" + weaponStats.Max_DMG;
            //NEW
            StatholderNew.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "Damage";
            StatholderNew.transform.GetChild(0).GetChild(1).GetComponent<Text>().text = ((WeaponStats)equipmentBeingUsed).Min_DMG.ToString() + "-" + ((WeaponStats)equipmentBeingUsed).Max_DMG.ToString();
        } else
        {
            //CURRENT
            StatholderCurrent.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "Defence";
            StatholderCurrent.transform.GetChild(0).GetChild(1).GetComponent<Text>().text = armorStats.DEF.ToString();
            //NEW
            StatholderNew.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "Defence";
            StatholderNew.transform.GetChild(0).GetChild(1).GetComponent<Text>().text = ((ArmorStats2)equipmentBeingUsed).DEF.ToString();
        }

        //ADDED NEW
        int startID = 1;
        equipmentBeingUsed.DictionarySetUp();

        foreach (var item in equipmentBeingUsed.AdditionalAttributes)
        {
            if (startID > 4)
            {
                break;
            }
            if (item.Value > 0)
            {
                StatholderNew.transform.GetChild(startID).GetChild(0).GetComponent<Text>().text = item.Key;
                StatholderNew.transform.GetChild(startID).GetChild(1).GetComponent<Text>().text = item.Value.ToString();
                startID++;
            }
        }
        foreach (var item in equipmentBeingUsed.AdditionalStats)
        {
            if (startID > 4)
            {
                break;
            }
            if (item.Value > 0)
            {
                StatholderNew.transform.GetChild(startID).GetChild(0).GetComponent<Text>().text = item.Key;
                StatholderNew.transform.GetChild(startID).GetChild(1).GetComponent<Text>().text = item.Value.ToString();
                startID++;
            }
        }
        //ADDED NEW

        //CURRENT
        stats.DictionarySetUp();
        startID = 1;
        foreach (var item in stats.AdditionalAttributes)
        {
            if (startID > 4)
            {
                break;
            }
            if (item.Value > 0)
            {
                StatholderCurrent.transform.GetChild(startID).GetChild(0).GetComponent<Text>().text = item.Key;
                StatholderCurrent.transform.GetChild(startID).GetChild(1).GetComponent<Text>().text = item.Value.ToString();
                startID++;
            }
        }
        foreach (var item in stats.AdditionalStats)
        {
            if (startID > 4)
            {
                break;
            }
            if (item.Value > 0)
            {
                StatholderCurrent.transform.GetChild(startID).GetChild(0).GetComponent<Text>().text = item.Key;
                StatholderCurrent.transform.GetChild(startID).GetChild(1).GetComponent<Text>().text = item.Value.ToString();
                startID++;
            }
        }



    }

    /// <summary>
    /// Opens the swap pop-up for a one-based slot in the current bag. An empty slot is ignored.
    /// With 12 items in bag 1, slot 3 asks for 13 &gt; 12 and returns, while slot 2 opens global
    /// index 11. The global index is stored for SwapNow and ConfirmDiscardNow.
    /// </summary>
    public void SwapShow(int slot)
    {
        if(inventorySystem.GetInventoryList().Count < slot + currentBag * 10)
        {
            return;
        }

        currentSlot = slot - 1 + currentBag * 10;
        DOTween.Kill(swapScreen.transform, false);
        SubWindowFadeOnOff(true);
        swapScreen.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBounce);
        UpdateSwapInformation(slot);
    }

    /// <summary>
    /// Target of the discard confirmation, named by string in DiscardNow, so it must keep this
    /// name. It removes the item at the stored global slot, redraws the bag and saves the
    /// inventory.
    /// </summary>
    public void ConfirmDiscardNow(int none = 0)
    {
        DOTween.Kill(swapScreen.transform,false);
        MSGSystem._instance.DisplayMSG("Discarded!", 1.2f, new Color(1f, 0.2666f, 0.2666f));
        SubWindowFadeOnOff(false);
        swapScreen.transform.DOScale(Vector3.zero, 0.3f);
        inventorySystem.RemoveItemAt(currentSlot);
        inventoryUIManager.UpdateInventoryList(currentBag + 1);
        inventorySystem.SaveInventory();
    }

    public void DiscardNow()
    {
       YesNoPopUp._instance.CreatePopUp("Are you sure you want to Discard the item? Warning: the item will be gone forever!", gameObject, "ConfirmDiscardNow", 0);
    }

    /// <summary>
    /// Exchanges the selected inventory item with the equipped item of the same type. The previous
    /// equipped object is read before EquipSelected runs, then placed back into the inventory slot
    /// the new item came from. Inventory and equipment are both saved after the UI is redrawn.
    /// </summary>
    public void SwapNow()
    {
        if (RequirementsNotMetLevel && RequirementsNotMetClass)
        {
            return;
        }
        MSGSystem._instance.DisplayMSG("Swaped!", 1.2f, col[1]);
        GameObject tempInventory = inventoryUIManager.GetEquipmentObject(currentSlot);
        int ID = (int)tempInventory.GetComponent<EquipmentStats>().equipmentType;
        GameObject tempEquiped = inventorySystem.CurrentlyEquipedList[ID];
        inventorySystem.EquipSelected(tempInventory);
        inventorySystem.ReplaceSelectedItemInInventory(tempEquiped, currentSlot);
        DOTween.Kill(swapScreen.transform, false);
        SubWindowFadeOnOff(false);
        swapScreen.transform.DOScale(Vector3.zero, 0.3f);
        inventoryUIManager.UpdateInventoryList(currentBag + 1);
        UpdateTheEquipedListIcons();
        inventorySystem.SaveInventory();
        inventorySystem.SaveEquipment();
    }

    /// <summary>
    /// Closes the swap pop-up and its backdrop without changing any item.
    /// </summary>
    public void SwapHide()
    {
        DOTween.Kill(swapScreen.transform, false);
        SubWindowFadeOnOff(false);
        swapScreen.transform.DOScale(Vector3.zero, 0.3f);
    }

    //-------------SKILLS

    public void UpgradeSkill()
    {
        // Upgrading costs as many skill points as the current level, so level 1 costs 1, and a
        // skill maxes at level 4 after 1 + 2 + 3 = 6 points. Points and levels are saved right
        // after the change. The checks run in this order: level requirement, maxed, then points.
        CharacterStats playerStats = PlayerManager._Player.GetComponent<CharacterStats>();
        if (SkillRequiredLevels[currentlySelectedSkill] > playerStats.Level)
        {
            MSGSystem._instance.DisplayMSG("Required level not met!", 2.5f, new Color(1f, 0.2666f, 0.2666f));
            return;
        }

        if (skillsCurrentLevels[currentlySelectedSkill] > 3)
        {
            MSGSystem._instance.DisplayMSG("Skill already maxed!", 2.5f, col[1]);
            return;
        }

        if (playerStats.SkillPoints < skillsCurrentLevels[currentlySelectedSkill])
        {
            MSGSystem._instance.DisplayMSG("Not Enough Skill Points!", 2.5f, new Color(1f, 0.2666f, 0.2666f));
            return;
        }

        playerStats.SkillPoints -= skillsCurrentLevels[currentlySelectedSkill];
        int characterSlot = GameSettings._CurrentCharacterSlot;
        PlayerPrefsElite.SetInt("CHARACTER" + characterSlot.ToString() + "_SkillPoints", playerStats.SkillPoints);
        skillsCurrentLevels[currentlySelectedSkill] += 1;
        PlayerPrefsElite.SetIntArray("CHARACTER" + characterSlot.ToString() + "_SkillsCurrentLevels", skillsCurrentLevels);
        // Level 4 and above shows as maxed with a cost of 0; otherwise the next cost equals the
        // new level.
        if (skillsCurrentLevels[currentlySelectedSkill] > 3)
        {
            skillCurrentLevelText.text = "(MAX)";
        }
        else
        {
            skillCurrentLevelText.text = "Lvl: " + skillsCurrentLevels[currentlySelectedSkill].ToString();
        }
        MSGSystem._instance.DisplayMSG("Skill Upgraded!", 2.5f, col[1]);

        CurrentAmountOfSkillPointsText.text = playerStats.SkillPoints.ToString();

        if (skillsCurrentLevels[currentlySelectedSkill] <= 3)
        {
            CostOfSkillPoints.text = skillsCurrentLevels[currentlySelectedSkill].ToString();
        } else
        {
            CostOfSkillPoints.text = "0";
        }

        // The class achievement unlocks once all five skills are above level 3. It is checked
        // after every upgrade, so the call repeats for later upgrades. Nothing runs when there is
        // no achievement system instance.
        if(AchivementSystem.instance)
        {
            int howManySkillsMaxed = 0;
            for (int i = 0; i < 5; i++)
            {
                if(skillsCurrentLevels[i] > 3)
                {
                    howManySkillsMaxed++;
                }
            }
            if(howManySkillsMaxed == 5)
            {
                if(playerStats.characterClass == CharacterStats.CharacterClass.Knight)
                {
                    AchivementSystem.instance.UnlockFollowingAchievement("ACHIEVEMENT_ID_ALL_SKILLS_KNIGHT");
                } else if( playerStats.characterClass == CharacterStats.CharacterClass.Archer)
                {
                    AchivementSystem.instance.UnlockFollowingAchievement("ACHIEVEMENT_ID_ALL_SKILLS_ARCHER");
                } else if (playerStats.characterClass == CharacterStats.CharacterClass.Mage)
                {
                    AchivementSystem.instance.UnlockFollowingAchievement("ACHIEVEMENT_ID_ALL_SKILLS_MAGE");
                }
            }
           
        }
    }

    /// <summary>
    /// Saves the used flags as the strings "true" and "false", the form Start parses back.
    /// </summary>
    void SaveSkillsUsedSlots()
    {
        int characterSlot = GameSettings._CurrentCharacterSlot;

        string[] strlist = new string[5];

        for (int i = 0; i < 5; i++)
        {
            if(skillsUsed[i] == false)
            {
                strlist[i] =  "false";
            } else
            {
                strlist[i] = "true";
            }
        }

        PlayerPrefsElite.SetStringArray("CHARACTER" + characterSlot.ToString() + "_SkillsUsed", strlist);
    }

    /// <summary>
    /// Toggles the selected skill in or out of the equipped set. At most three skills can be used,
    /// and a skill above the player's level cannot be added. Failures only show a message. The slot
    /// order and SkillChooser icons are rebuilt afterwards, even when nothing changed.
    /// </summary>
    public void UseSkill()
    {
        int amountOfUsedSkillSlots = 0;
        for (int i = 0; i < skillsUsed.Length; i++)
        {
            if(skillsUsed[i])
            {
                amountOfUsedSkillSlots++;
            }
        }


        if (!skillsUsed[currentlySelectedSkill])
        {
            CharacterStats playerStats = PlayerManager._Player.GetComponent<CharacterStats>();
            if (amountOfUsedSkillSlots < 3)
            {
                if (SkillRequiredLevels[currentlySelectedSkill] > playerStats.Level)
                {
                    MSGSystem._instance.DisplayMSG("Required level not met!", 2.5f, new Color(1f, 0.2666f, 0.2666f));
                }
                else
                {
                    UseSkillButtonText.text = "Unuse";
                    skillsUsed[currentlySelectedSkill] = true;
                    SkillSlotsImages[currentlySelectedSkill].sprite = UsedSkillSlot;
                    SaveSkillsUsedSlots();
                }
            } else
            {
                MSGSystem._instance.DisplayMSG("Maximum Skills used\nUnuse other skill!", 2.5f, new Color(1f, 0.2666f, 0.2666f));
            }
        } else if (skillsUsed[currentlySelectedSkill])
        {
            UseSkillButtonText.text = "Use";
            skillsUsed[currentlySelectedSkill] = false;
            SkillSlotsImages[currentlySelectedSkill].sprite = UnusedSkillSlot;
            SaveSkillsUsedSlots();
        }
        ResetupEquippedSkills();
        SkillChooser.instance.UpdateSkillIcons();
    }

    /// <summary>
    /// Orders the children of the skill holder. Each SetAsFirstSibling moves a child to the front,
    /// so empty placeholders are moved first and used skills are moved in after them, ending in
    /// reverse index order. With skills 0 and 2 used, the order becomes 2, 0, then the
    /// placeholders. Children must be named "EmptySkill" plus the index and the bare index.
    /// </summary>
    void ResetupEquippedSkills()
    {
        for (int i = 0; i < skillsUsed.Length; i++)
        {
            if(skillsUsed [i] == false)
            {
                SkillChooser.instance.skillholder.transform.FindChild("EmptySkill" + i.ToString()).SetAsFirstSibling();
            }
        }
        for (int i = 0; i < skillsUsed.Length; i++)
        {
            if (skillsUsed[i])
            {
                SkillChooser.instance.skillholder.transform.FindChild(i.ToString()).SetAsFirstSibling();
            }
        }
    }

    /// <summary>
    /// Selects skill i of the current class for the skills window. Every holder's pulse is stopped
    /// and its scale reset before the chosen holder pulses, so only one pulses at a time. The name,
    /// description, level, cost and required level texts are filled from the arrays, using the same
    /// maxed rule as UpgradeSkill.
    /// </summary>
    public void SelectSkill(int i)
    {
        currentlySelectedSkill = i;
        UseSkillButtonText.text = (!skillsUsed[currentlySelectedSkill]) ? "Use" : "Unuse";
        foreach (var item in skillHolders)
        {
            item.GetComponent<pulsetween>().StopPulse();
            item.localScale = Vector3.one;
        }
        DOTween.Kill(skillHolders[i],false);
        CharacterStats playerStats = PlayerManager._Player.GetComponent<CharacterStats>();
        skillNameText.text = allSkillNames[i + 5 * (int)playerStats.characterClass];
        SkillDescriptionText.text = SkillDescriptions[i + 5 * (int)playerStats.characterClass];
        if (skillsCurrentLevels[currentlySelectedSkill] > 3)
        {
            skillCurrentLevelText.text = "(MAX)";
        }
        else
        {
            skillCurrentLevelText.text = "Lvl: " + skillsCurrentLevels[i].ToString();
        }

        CurrentAmountOfSkillPointsText.text = playerStats.SkillPoints.ToString();
        if (skillsCurrentLevels[currentlySelectedSkill] <= 3)
        {
            CostOfSkillPoints.text = skillsCurrentLevels[i].ToString();
        }
        else
        {
            CostOfSkillPoints.text = "0";
        }
        skillRequiredLevelText.text = SkillRequiredLevels[i].ToString();
        if (SkillRequiredLevels[i] > playerStats.Level)
        {
            skillRequiredLevelText.color = Color.red;
        } else
        {
            skillRequiredLevelText.color = Color.white;
        }
        skillHolders[i].GetComponent<pulsetween>().StartPulse();
    }
}
