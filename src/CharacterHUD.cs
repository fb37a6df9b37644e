/*
 * Drives the player's on-screen HUD. It sizes the health, mana and experience bars from
 * CharacterStats, fades an enemy health bar in on each hit and out two seconds later, animates a
 * gold counter, and runs two potion slots. Start must run after PlayerManager._Player exists,
 * because it caches that player's CharacterStats and loads per-slot potion counts from
 * PlayerPrefsElite. Each potion slot cycles through three tiers via currentPotion, and every use
 * or pickup writes the changed count array back under the current character slot key. Other
 * scripts reach the HUD through the static instance property.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CharacterHUD : MonoBehaviour {
    public Image healthImage;
    public Image energyImage;
    public Image maxHealthImage;
    public Image maxEnergyImage;
    public Image expImage;
    public Image maxExpImage;

    public Text LevelText;
    private CharacterStats characterStats;
    public Text EnemyName;
    public Image EnemyHealth;
    public Image maxEnemyHealth;
    public CanvasGroup EnemyCanvasGroup;
    private static CharacterHUD _instance;
    [HideInInspector]
    public GameObject CharacterUI;
    public GameObject[] Portraits;
    public Text[] PotionText;

    public GameObject[] PotionIconsInOverlay;
    public Sprite[] HealthPotionIcons;
    public Sprite[] ManaPotionIcons;
    public Image GoldImage;
    public Text GoldText;
    public CanvasGroup PotionGroup_CanvasGroup;
    public CanvasGroup Attack_CanvasGroup;
    public AudioClip UseManaPotionSound;
    public AudioClip UseHealthPotionSound;
    /// <summary>
    /// Fraction of max HP or MP restored by potion tiers 0, 1 and 2; with MaxHP 200 a tier 1 potion
    /// restores 100.
    /// </summary>
    float[] PotionPercentages = { 0.25f, 0.5f, 0.75f };

    [HideInInspector]
    public int[] HealthPotionCountLimit = { 15, 10, 5 };
    [HideInInspector]
    public int[] ManaPotionCountLimit = { 15, 10, 5 };
    /// <summary>
    /// Counts per tier, loaded in Start and saved on each change under a key ending in the
    /// character slot number.
    /// </summary>
    private int[] HealthPotionCount = new int[3];
    private int[] ManaPotionCount = new int[3];
    /// <summary>
    /// Selected tier per slot: index 0 is the health slot, index 1 the mana slot, and each stays
    /// within 0..2.
    /// </summary>
    private int[] currentPotion = new int[2];

    public Button AttackBtn;
    public Sprite[] AttackBtn_Imgs;

    // Use this for initialization
    void Start()
    {
        // Assigning here lets the property skip its FindObjectOfType lookup on later reads.
        instance = this;

        characterStats = PlayerManager._Player.GetComponent<CharacterStats>();
        UpdateLevelUI();
        UpdateEXPUI();

        // characterClass is used as an index into Portraits and AttackBtn_Imgs, so both arrays
        // must follow the enum's order.
        Portraits[(int)characterStats.characterClass].SetActive(true);

        AttackBtn.image.sprite = AttackBtn_Imgs[((int)characterStats.characterClass)];

        // Only the first three entries are read, so each stored array must hold at least three
        // values.
        int[] tempHealthPotions = PlayerPrefsElite.GetIntArray("HealthPotions_Slot" + GameSettings._CurrentCharacterSlot);

        int[] tempManaPotions = PlayerPrefsElite.GetIntArray("ManaPotions_Slot" + GameSettings._CurrentCharacterSlot);


        HealthPotionCount[0] = tempHealthPotions[0];
        HealthPotionCount[1] = tempHealthPotions[1];
        HealthPotionCount[2] = tempHealthPotions[2];

        ManaPotionCount[0] = tempManaPotions[0];
        ManaPotionCount[1] = tempManaPotions[1];
        ManaPotionCount[2] = tempManaPotions[2];

        // Both labels start on tier 0, matching the zeroed currentPotion array.
        PotionText[0].text = HealthPotionCount[0].ToString();
        PotionText[1].text = ManaPotionCount[0].ToString();

        DisableTheUIINTown();
    }

    void DisableTheUIINTown()
    {
        // Level 2 hides the potion group, and levels 3 and below hide the attack group. Alpha 0
        // alone would leave the group clickable, so interactable and blocksRaycasts are cleared
        // too.
        if(GameSettings._CurrentLevel == 2)
        {
            PotionGroup_CanvasGroup.interactable = false;
            PotionGroup_CanvasGroup.alpha = 0;
            PotionGroup_CanvasGroup.blocksRaycasts = false;
        }

        if(GameSettings._CurrentLevel <= 3)
        {
            Attack_CanvasGroup.interactable = false;
            Attack_CanvasGroup.alpha = 0;
            Attack_CanvasGroup.blocksRaycasts = false;
        }

    }

    public void UpdateGoldText(int totalGold)
    {
        // Stops any running scramble tween so a new total does not race an old one.
        GoldText.DOKill();
        // The "#,#" format gives an empty string for zero, so zero is set directly as "0". 12345
        // becomes "12,345", scrambled in with the digits 1-9 over half a second.
        if (totalGold != 0)
            GoldText.DOText(totalGold.ToString("#,#", System.Globalization.CultureInfo.InvariantCulture), 0.5f,true, ScrambleMode.Custom, "123456789");
        else
            GoldText.text = "0";

         
         GoldImage.GetComponent<pulsetween>().StartPulseOnce();
    }

    /// <summary>
    /// ID is a tier index from 0 to 2.
    /// </summary>
    public int GetAmoutOfHealthPotions(int ID)
    {
        return HealthPotionCount[ID];
    }

    public int GetAmoutOfManaPotions(int ID)
    {
        return ManaPotionCount[ID];
    }

    public void AddPotionToInventory(int PotionType, int PotionID)
    {
        
        // Type 0 means health and any other value means mana. Both labels then refresh from the
        // selected tiers, so adding a potion of an unselected tier leaves the shown number
        // unchanged.
        if (PotionType == 0)
        {
            HealthPotionCount[PotionID]++;
            PlayerPrefsElite.SetIntArray("HealthPotions_Slot" + GameSettings._CurrentCharacterSlot, HealthPotionCount);
        }
        else
        {
            ManaPotionCount[PotionID]++;
            PlayerPrefsElite.SetIntArray("ManaPotions_Slot" + GameSettings._CurrentCharacterSlot, ManaPotionCount);
        }

        PotionText[0].text = HealthPotionCount[currentPotion[0]].ToString();
        PotionText[1].text = ManaPotionCount[currentPotion[1]].ToString();
    }

    public void RecycleHealth()
    {
        // Advances the selected tier 0→1→2→0, then refreshes the label and icon from that tier.
        if (currentPotion[0] < 2)
        {
            currentPotion[0]++;

        }
        else
        {
            currentPotion[0] = 0;
        }
        PotionIconsInOverlay[0].GetComponent<pulsetween>().StartPulseOnce();
        PotionText[0].text = HealthPotionCount[currentPotion[0]].ToString();
        PotionIconsInOverlay[0].GetComponent<Image>().sprite = HealthPotionIcons[currentPotion[0]];
    }

    public void RecycleMana()
    {
        if (currentPotion[1] < 2)
        {
            currentPotion[1]++;
        }
        else
        {
            currentPotion[1] = 0;
        }
        PotionIconsInOverlay[1].GetComponent<pulsetween>().StartPulseOnce();
        PotionText[1].text = ManaPotionCount[currentPotion[1]].ToString();
        PotionIconsInOverlay[1].GetComponent<Image>().sprite = ManaPotionIcons[currentPotion[1]];
    }

    public void CharacterMenuPressed()
    {
            CharacterUI.GetComponent<CharacterUI>().OpenCloseCharacterUI(true);
    }

    public void PausePressed()
    {
            CharacterUI.GetComponent<PauseUI>().PauseGame(true);
    }


    /// <summary>
    /// Finds the scene's CharacterHUD only when nothing is cached or the cached object was
    /// destroyed; Unity's bool conversion treats a destroyed object as false.
    /// </summary>
    public static CharacterHUD instance
    {
        get
        {
            if (_instance)
                return _instance;
            else
                _instance = GameObject.FindObjectOfType<CharacterHUD>();

            return _instance;
        }

        set
        {
            _instance = value;
        }
    }

    void Update()
    {
        // GetKey is true on every frame the key is held, so PauseGame(true) repeats while Escape
        // stays down.
        if (Input.GetKey(KeyCode.Escape))
            CharacterUI.GetComponent<PauseUI>().PauseGame(true);
    }

    /// <summary>
    /// Also redraws the health and mana bars along with the level label.
    /// </summary>
    public void UpdateLevelUI()
    {
        LevelText.text = characterStats.Level.ToString();
        UpdateHealthUI();
        UpdateManaUI();
    }

    public void UpdateEnemyHealthUI(string currentEnemyName,int currentEnemyHealth, int currentMaxEnemyHealth)
    {
        // With enemy HP bars turned off in options, nothing is shown or scheduled.
        if (!GameSettings._Options_EnemyHPBarsEnabled)
            return;

        // Cancels the hide pending from an earlier hit, so the bar stays up until two seconds
        // after the latest one; this cancels every Invoke pending on this component.
        CancelInvoke();
        EnemyCanvasGroup.DOFade(1, 0.5f);

        EnemyName.text = currentEnemyName;

        // Width is 150 times the health fraction, so 30 of 60 HP gives 75. The three named enemies
        // get a bar four times wider, giving 300 for the same fraction.
        float healthAMT = ((float)currentEnemyHealth / (float)currentMaxEnemyHealth);
        float scaleAMT = 150.0f * healthAMT;

        int mul = 1;

        if (currentEnemyName == "Hook" || currentEnemyName == "Zeleek" || currentEnemyName == "Luther")
        {
            mul = 4;
        }
        EnemyHealth.GetComponent<RectTransform>().sizeDelta = new Vector2(scaleAMT * mul, 100);
        maxEnemyHealth.GetComponent<RectTransform>().sizeDelta = new Vector2(150 * mul, 100);


        // A killing hit hides the bar at once instead of after the delay.
        if (currentEnemyHealth != 0)
            Invoke("HideEnemyHealthBar", 2);
        else
            HideEnemyHealthBar();
    }

    void HideEnemyHealthBar()
    {
        EnemyCanvasGroup.DOFade(0, 0.5f);
    }

    public void UseHealthPotionButton()
    {
        // Uses a potion only if the selected tier has stock and HP is below max. Otherwise an
        // empty stock shows "Out of Potions!", even at full HP, and a full bar shows "HP FULL!".
        if (HealthPotionCount[currentPotion[0]] > 0 && PlayerManager._Player.transform.GetComponent<CharacterStats>().MaxHP != PlayerManager._Player.transform.GetComponent<CharacterStats>().GetHP())
        {
            // The restore amount truncates, so MaxHP 150 with tier 0 (0.25) gives 37.
            int healthToRestore = (int)((float)(PlayerManager._Player.transform.GetComponent<CharacterStats>().MaxHP) * PotionPercentages[currentPotion[0]]);
            PlayerManager._Player.transform.GetComponent<CharacterStats>().RestoreHP(healthToRestore);

            HealthPotionCount[currentPotion[0]] -= 1;
            PotionText[0].text = HealthPotionCount[currentPotion[0]].ToString();

            NotificationManager.instance.AddNotification(NotificationManager.NotificationType.DamagePlayer, healthToRestore.ToString() + "HP", PlayerManager._Player.transform, Color.green, 0.5f);

            UpdateHealthUI();

            if(GameSettings._Options_SFXEnabled)
            {
                GetComponent<AudioSource>().clip = UseHealthPotionSound;
                GetComponent<AudioSource>().Play();
            }

            // Persisted at once under the slot key, as AddPotionToInventory also does.
            PlayerPrefsElite.SetIntArray("HealthPotions_Slot" + GameSettings._CurrentCharacterSlot, HealthPotionCount);
        }
        else if (HealthPotionCount[currentPotion[0]] <= 0)
        {
            NotificationManager.instance.AddNotification(NotificationManager.NotificationType.DamagePlayer, "Out of Potions!", PlayerManager._Player.transform, Color.green, 0.5f);
        }
        else
        {
            NotificationManager.instance.AddNotification(NotificationManager.NotificationType.DamagePlayer, "HP FULL!", PlayerManager._Player.transform, Color.green, 0.5f);
        }
        // The slot icon pulses whichever branch ran.
        PotionIconsInOverlay[0].GetComponent<pulsetween>().StartPulseOnce();
    }

    public void UseManaPotionButton()
    {
        // Same three-way choice as the health button, tested against MP and the selected mana
        // tier.
        if (ManaPotionCount[currentPotion[1]] > 0 && PlayerManager._Player.transform.GetComponent<CharacterStats>().MaxMP != PlayerManager._Player.transform.GetComponent<CharacterStats>().GetMP())
        {
            int manaToRestore = (int)((float)(PlayerManager._Player.transform.GetComponent<CharacterStats>().MaxMP) * PotionPercentages[currentPotion[1]]);
            PlayerManager._Player.transform.GetComponent<CharacterStats>().RestoreMP(manaToRestore);

            ManaPotionCount[currentPotion[1]] -= 1;
            PotionText[1].text = ManaPotionCount[currentPotion[1]].ToString();

            NotificationManager.instance.AddNotification(NotificationManager.NotificationType.DamagePlayer, manaToRestore.ToString() + "MP", PlayerManager._Player.transform, new Color(0, 0.56f, 1), 0.5f);
            UpdateManaUI();

            if (GameSettings._Options_SFXEnabled)
            {
                GetComponent<AudioSource>().clip = UseManaPotionSound;
                GetComponent<AudioSource>().Play();
            }

            PlayerPrefsElite.SetIntArray("ManaPotions_Slot" + GameSettings._CurrentCharacterSlot, ManaPotionCount);
        }
        else if (ManaPotionCount[currentPotion[1]] <= 0)
        {
            NotificationManager.instance.AddNotification(NotificationManager.NotificationType.DamagePlayer, "Out of Potions!", PlayerManager._Player.transform, new Color(0, 0.56f, 1), 0.5f);
        }
        else
        {
            NotificationManager.instance.AddNotification(NotificationManager.NotificationType.DamagePlayer, "MP FULL!", PlayerManager._Player.transform, new Color(0, 0.56f, 1), 0.5f);
        }
        PotionIconsInOverlay[1].GetComponent<pulsetween>().StartPulseOnce();
    }

    public void UpdateHealthUI()
    {
        // The bar is 250 units wide at full HP, so 75 of 100 HP gives 187.5; the max image is set
        // to the full 250 behind it.
        float healthAMT = ((float)characterStats.GetHP() / (float)characterStats.MaxHP);
        
        float scaleAMT = 250.0f * healthAMT;
        healthImage.GetComponent<RectTransform>().sizeDelta = new Vector2(scaleAMT, 100);
        maxHealthImage.GetComponent<RectTransform>().sizeDelta = new Vector2(250, 100);
    }
    public void UpdateManaUI()
    {
        float manaAMT = ((float)characterStats.GetMP() / (float)characterStats.MaxMP);
        float scaleAMT = 250.0f * manaAMT;
        energyImage.GetComponent<RectTransform>().sizeDelta = new Vector2(scaleAMT, 100);
        maxEnergyImage.GetComponent<RectTransform>().sizeDelta = new Vector2(250, 100);
    }

    public void UpdateEXPUI_ADDEXP(int ExpToAdd = 0)
    {
        // At the level cap, experience is discarded and the bar emptied. The same check repeats
        // inside the loop and after it, in case a level-up reaches the cap.
        if (characterStats.Level >= GameSettings._LevelCap)
        {
            characterStats.EXP = 0;
            expImage.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 50);
            return;
        }

        // The experience bar spans 1780 units, and added experience is scaled by _BonusEXP before
        // it is stored. For example, EXP 50 of 100 plus 20 at bonus 1 gives widths of 890 before
        // and 1246 after.
        int startingAMT = (int)(((float)(characterStats.EXP) / (float)(characterStats.MaxEXP)) * 1780.0f);
        characterStats.EXP = characterStats.EXP + (int)((float)ExpToAdd*GameSettings._BonusEXP);

        bool leveledUp = false;
        int finalAmt = (int)(((float)(characterStats.EXP) / (float)(characterStats.MaxEXP)) * 1780.0f);
        // The loop ends only once LevelUp lowers EXP below MaxEXP or raises Level to the cap;
        // finalAmt is recomputed for the new level after each pass.
        while (characterStats.EXP >= characterStats.MaxEXP)
        {
            if (characterStats.Level >= GameSettings._LevelCap)
            {
                characterStats.EXP = 0;
                expImage.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 50);
                return;
            }
            leveledUp = true;
            PlayerManager._Player.GetComponent<CharacterStatus>().LevelUp();
            finalAmt = (int)(((float)(characterStats.EXP) / (float)(characterStats.MaxEXP)) * 1780.0f);
        }

        float tweenedWidth = startingAMT;
        // Without a level-up the bar tweens from the old width to the new one over half a second.
        // DOTween.Kill first stops any earlier tween on expImage so two tweens do not both set the
        // width.
        if (!leveledUp)
        {
            DOTween.Kill(expImage);  
            DOTween.To(x => tweenedWidth = x, startingAMT, finalAmt, 0.5f).SetTarget(expImage).SetEase(Ease.OutQuint).OnUpdate(() =>
                expImage.GetComponent<RectTransform>().sizeDelta = new Vector2(tweenedWidth, 50));
        }
        else
        {
            // After a level-up the old width belongs to the previous level, so the bar jumps
            // straight to the new width.
            DOTween.Kill(expImage);
            expImage.GetComponent<RectTransform>().sizeDelta = new Vector2(finalAmt, 50);
        }

        if (characterStats.Level >= GameSettings._LevelCap)
        {
            characterStats.EXP = 0;
            expImage.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 50);
            return;
        }
    }

    public void UpdateEXPUI()
    {
        float expAMT = ((float)characterStats.EXP / (float)characterStats.MaxEXP);
        // The width is truncated to a whole number, so 333 of 1000 EXP gives 592.
        float scaleAMT = (int)(1780.0f * expAMT);
        expImage.GetComponent<RectTransform>().sizeDelta = new Vector2(scaleAMT, 50);

    }
}
