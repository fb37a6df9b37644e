/*
 * Tests the HUD potion slots, pausing, the character menu and the skills tab. Each test drives the
 * game with Do commands and checks texts, icons, notifications, saved PlayerPrefs values and
 * reported achievements. SkillBar names the active children among the first ten of the skill
 * holder, in the order the bar shows them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class UiTests : GameTest
{
    static string SkillBar => string.Join(",", Enumerable.Range(0, 10).Select(i => SkillChooser.instance.skillholder.transform.GetChild(i))
        .Where(t => t.gameObject.activeSelf).Select(t => t.name));

    [Fact]
    public void PotionTiersCycleAndRestoreTheirShare()
    {
        // Each potion type has three tiers that the Recycle commands step through. Tier 1 starts
        // with 2 health potions, and two more steps wrap back to tier 0 with 3.
        Do("HUD RecycleHealth");
        Assert.Equal("2", HUD.PotionText[0].text);
        Assert.Equal("HealthPotion1", HUD.PotionIconsInOverlay[0].GetComponent<UnityEngine.UI.Image>().sprite.name);
        // From 75 of 175 HP, a tier 1 potion restores 87, half of 175 rounded down, and shows a
        // green notification. The saved counts per tier become 3,1,1.
        Do("Player TakeDamage 100");
        Do("HUD UseHealthPotionButton");
        Assert.Equal(75 + 87, Player.GetHP());
        Assert.Equal("1", HUD.PotionText[0].text);
        Assert.Equal("87HP", LastNotification.text);
        Assert.Equal(Color.green, LastNotification.color);
        Assert.Equal(250f * 162 / 175, Width(HUD.healthImage), 2);
        Assert.Equal("UseHealthPotion", HUD.GetComponent<AudioSource>().clip.name);
        Assert.Equal("3,1,1", PlayerPrefs.GetString("HealthPotions_Slot1"));
        Do("HUD RecycleHealth");
        Do("HUD RecycleHealth");
        Assert.Equal("3", HUD.PotionText[0].text);
        Assert.Equal("HealthPotion0", HUD.PotionIconsInOverlay[0].GetComponent<UnityEngine.UI.Image>().sprite.name);

        // Mana drops to 10 of 100. Two steps reach tier 2, whose single potion restores 75, three
        // quarters of 100. Notifications are removed after a second.
        Player.RestoreMP(-90);
        Do("HUD RecycleMana");
        Do("HUD RecycleMana");
        Do("HUD UseManaPotionButton");
        Assert.Equal(10 + 75, Player.GetMP());
        Assert.Equal("0", HUD.PotionText[1].text);
        Assert.Equal("75MP", LastNotification.text);
        Do("wait 1");
        Assert.Equal(0, Find("NotificationManager").transform.childCount);
    }

    [Fact]
    public void OutOfPotionsAndFullAreReported()
    {
        // At full HP or MP the potion is refused with a message and the count stays the same.
        Do("HUD UseHealthPotionButton");
        Assert.Equal("HP FULL!", LastNotification.text);
        Assert.Equal("3", HUD.PotionText[0].text);
        Do("HUD UseManaPotionButton");
        Assert.Equal("MP FULL!", LastNotification.text);
        Do("HUD RecycleHealth");
        Do("HUD RecycleHealth");
        // From 5 HP, a tier 2 potion restores 131, three quarters of 175 rounded down. The second
        // press finds tier 2 empty.
        Do("Player TakeDamage 170");
        Do("HUD UseHealthPotionButton");
        Do("HUD UseHealthPotionButton");
        Assert.Equal("Out of Potions!", LastNotification.text);
        Assert.Equal(5 + 131, Player.GetHP());
        Assert.Equal(0, HUD.GetAmoutOfHealthPotions(2));
    }

    [Fact]
    public void APotionCountIsSavedAndReadBack()
    {
        Do("HUD AddPotionToInventory 1 2");
        Do("HUD AddPotionToInventory 0 0");
        Assert.Equal("4", HUD.PotionText[0].text);
        Restart();
        Assert.Equal(2, HUD.GetAmoutOfManaPotions(2));
        Assert.Equal(4, HUD.GetAmoutOfHealthPotions(0));
    }

    [Fact]
    public void PauseAndTheMenuFromTheHud()
    {
        // Pausing by button or Escape shows the pause window and stops time. The character menu
        // also stops time and slides its screen to y = 0 within half a second.
        Do("HUD PausePressed");
        Assert.True(Find("PauseWindow").activeSelf);
        Assert.Equal(0, Time.timeScale);
        Do("CharacterUI PauseGame false");
        Assert.False(Find("PauseWindow").activeSelf);
        Assert.Equal(1, Time.timeScale);
        Do("key Escape");
        Assert.True(Find("PauseWindow").activeSelf);
        Do("CharacterUI PauseGame false");
        Do("HUD CharacterMenuPressed");
        Assert.Equal(0, Time.timeScale);
        Do("wait 0.5");
        Assert.Equal(0, UI.CharacterUIScreen.anchoredPosition.y);
    }

    [Fact]
    public void TheCharacterScreenSlidesInWithItsTabsAndOut()
    {
        Do("HUD UpdateEXPUI_ADDEXP 30");
        // Opening the menu disables the joystick, and the overview shows the 30 experience just
        // gained.
        Do("HUD CharacterMenuPressed");
        Assert.True(GameSettings._DisableJoystick);
        var overview = UI.OverviewScreen.transform;
        Assert.Equal("5", overview.GetChild(2).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("30 /", overview.GetChild(3).GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("Aldric", TextOf("CharacterName"));
        Assert.Equal("LVL1", TextOf("CharacterLevel"));
        Assert.True(overview.GetChild(4).GetChild(0).gameObject.activeSelf);
        Do("CharacterUI ChangeWindow 1");
        Do("wait 0.5");
        Assert.Equal(new[] { 0f, 1f, 0f }, UI.CharacterWindows.Select(w => w.alpha));
        Assert.True(UI.CharacterWindows[1].interactable);

        // Closing restores time and the joystick and slides the screen up by three screen heights.
        // Window 0 is reset to visible for the next opening.
        Do("CharacterUI OpenCloseCharacterUI false");
        Assert.Equal(1, Time.timeScale);
        Assert.False(GameSettings._DisableJoystick);
        Do("wait 1.1");
        Assert.Equal(3 * Screen.height, UI.CharacterUIScreen.anchoredPosition.y);
        Assert.Equal(1, UI.CharacterWindows[0].alpha);
    }

    [Fact]
    public void SkillsAreSelectedUpgradedAndUsed()
    {
        Do("HUD CharacterMenuPressed");
        Do("CharacterUI ChangeWindow 2");
        // An upgrade costs the skill's current level, so level 1 takes 1 of the 3 starting points
        // and the next upgrade costs 2.
        Assert.Equal(new[] { "Cleave", "Lvl: 1", "1", "3" }, new[] { UI.skillNameText.text, UI.skillCurrentLevelText.text, UI.CostOfSkillPoints.text, UI.CurrentAmountOfSkillPointsText.text });
        Do("CharacterUI UpgradeSkill");
        Assert.Equal(new[] { "Lvl: 2", "2", "2" }, new[] { UI.skillCurrentLevelText.text, UI.CostOfSkillPoints.text, UI.CurrentAmountOfSkillPointsText.text });
        // A used skill goes first on the bar under its index. Skill 1's required level is not met,
        // so its text is red and using it is refused. Levels, points and the bar all survive
        // Restart.
        Do("CharacterUI UseSkill");
        Assert.Equal("Unuse", UI.UseSkillButtonText.text);
        Assert.Equal("0,EmptySkill4,EmptySkill3", SkillBar);
        Do("CharacterUI SelectSkill 1");
        Assert.Equal(Color.red, UI.skillRequiredLevelText.color);
        Do("CharacterUI UseSkill");
        Assert.Equal("Required level not met!", Message);

        Restart();
        Assert.Equal(2, Player.SkillPoints);
        Assert.Equal(2, UI.skillsCurrentLevels[0]);
        Assert.Equal("0,EmptySkill4,EmptySkill3", SkillBar);
        Do("CharacterUI SelectSkill 0");
        Assert.Equal("Unuse", UI.UseSkillButtonText.text);
    }

    [Fact]
    public void AtMostThreeSkillsAreInUse()
    {
        // 2800 experience reaches level 8. The fourth use is refused, and the bar lists the newest
        // skill first. Unusing skill 1 removes it from the middle, and the in-use flags are saved
        // per skill.
        Do("HUD UpdateEXPUI_ADDEXP 2800");
        Assert.Equal(8, Player.Level);
        for (int skill = 0; skill < 4; skill++)
        {
            Do("CharacterUI SelectSkill " + skill);
            Do("CharacterUI UseSkill");
        }
        Assert.Equal("Maximum Skills used\nUnuse other skill!", Message);
        Assert.Equal("2,1,0", SkillBar);
        Do("CharacterUI SelectSkill 1");
        Do("CharacterUI UseSkill");
        Assert.Equal("2,0,EmptySkill4", SkillBar);
        Assert.Equal("true,false,true,false,false", string.Join(",", PlayerPrefsElite.GetStringArray("CHARACTER1_SkillsUsed")));
    }

    [Fact]
    public void UpgradesCostTheLevelNeedTheRequiredLevelAndStopAtMax()
    {
        // Locked skill 4 spends nothing. On skill 0, costs of 1 and 2 use up the 3 points, so the
        // third upgrade is refused. 600 experience gives three level-ups (100, 200, 300) and 3
        // points, which pay the level 3 cost and reach the maximum, level 4.
        Do("CharacterUI SelectSkill 4");
        Do("CharacterUI UpgradeSkill");
        Assert.Equal("Required level not met!", Message);
        Assert.Equal(3, Player.SkillPoints);
        Do("CharacterUI SelectSkill 0");
        Do("CharacterUI UpgradeSkill");
        Do("CharacterUI UpgradeSkill");
        Do("CharacterUI UpgradeSkill");
        Assert.Equal("Not Enough Skill Points!", Message);
        Assert.Equal(0, Player.SkillPoints);
        Do("HUD UpdateEXPUI_ADDEXP 600");
        Do("CharacterUI UpgradeSkill");
        Assert.Equal(new[] { "(MAX)", "0", "0" }, new[] { UI.skillCurrentLevelText.text, UI.CostOfSkillPoints.text, UI.CurrentAmountOfSkillPointsText.text });
        Do("CharacterUI UpgradeSkill");
        Assert.Equal("Skill already maxed!", Message);
        Assert.Equal(0, PlayerPrefs.GetInt("CHARACTER1_SkillPoints"));
        Assert.Empty(Social.Reported);
    }

    [Fact]
    public void MaxingEverySkillUnlocksTheClassAchievement()
    {
        // A bonus of 100 turns 66 into 6600 experience. The 30 points pay 1 + 2 + 3 for each of
        // the five skills, and the achievement is reported once.
        NewGame("Archer", 4);
        GameSettings._BonusEXP = 100;
        Do("HUD UpdateEXPUI_ADDEXP 66");
        Player.SkillPoints = 30;
        for (int skill = 0; skill < 5; skill++)
        {
            Do("CharacterUI SelectSkill " + skill);
            for (int upgrade = 0; upgrade < 3; upgrade++)
                Do("CharacterUI UpgradeSkill");
        }
        Assert.Equal(new[] { "ACHIEVEMENT_ID_ALL_SKILLS_ARCHER" }, Social.Reported);
        Assert.Equal("Eagle Eye", UI.skillNameText.text);
    }
}
