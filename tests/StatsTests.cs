/*
 * Tests health, mana and experience bars, level-ups, status point allocation and equipment damage.
 * Each test drives the game with Do commands and reads HUD widths and stats screen texts.
 * DerivedRow reads the value of one derived-stat row: row 0 is maximum HP, row 1 maximum MP and
 * row 2 the damage range. DeathProbe overrides the death hook of a bare CharacterStats object so a
 * test can count how often it fires.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StatsTests : GameTest
{
    static string DerivedRow(int row) => UI.StatsScreen.transform.GetChild(2).GetChild(row).GetChild(0).GetChild(1).GetComponent<Text>().text;

    [Fact]
    public void SceneStartShowsTheClassLevelBarsAndSavedPotions()
    {
        Assert.True(Find("Portrait_Knight").activeSelf);
        Assert.False(Find("Portrait_Archer").activeSelf);
        Assert.Equal("Attack_Knight", HUD.AttackBtn.image.sprite.name);
        Assert.Equal("1", HUD.LevelText.text);
        Assert.Equal(250, Width(HUD.healthImage));
        Assert.Equal(250, Width(HUD.energyImage));
        Assert.Equal(0, Width(HUD.expImage));
        Assert.Equal(new[] { "3", "3" }, new[] { HUD.PotionText[0].text, HUD.PotionText[1].text });
        Assert.Equal(1, HUD.PotionGroup_CanvasGroup.alpha);
        Assert.Equal(1, HUD.Attack_CanvasGroup.alpha);
    }

    [Fact]
    public void TownLevelsHideThePotionsAndTheAttackButton()
    {
        // The second NewGame argument picks the scene. In scene 2 the potion and attack groups are
        // both hidden; in scene 3 the potions are interactive while the attack group stays at
        // alpha 0.
        NewGame("Mage", 2);
        Assert.True(Find("Portrait_Mage").activeSelf);
        Assert.Equal("Attack_Mage", HUD.AttackBtn.image.sprite.name);
        Assert.False(HUD.PotionGroup_CanvasGroup.interactable);
        Assert.Equal(0, HUD.PotionGroup_CanvasGroup.alpha);
        Assert.False(HUD.Attack_CanvasGroup.blocksRaycasts);

        NewGame("Archer", 3);
        Assert.True(HUD.PotionGroup_CanvasGroup.interactable);
        Assert.Equal(0, HUD.Attack_CanvasGroup.alpha);
    }

    [Fact]
    public void BarsFollowHealthAndMana()
    {
        // 70 damage leaves 105 of 175 HP, and the 250 wide bar scales to 250 × 105 / 175 = 150.
        // Removing 60 MP gives 100, which fits a maximum of 100 MP: 250 × 40 / 100.
        Do("Player TakeDamage 70");
        Assert.Equal(105, Player.GetHP());
        Assert.Equal(150, Width(HUD.healthImage), 2);
        Player.RestoreMP(-60);
        Do("HUD UpdateManaUI");
        Assert.Equal(100, Width(HUD.energyImage), 2);
        Assert.Equal(250, Width(HUD.maxHealthImage));
    }

    [Fact]
    public void DamageStopsAtZeroAndTheDeathHookRunsOnce()
    {
        var dummy = new GameObject("Dummy");
        var enemy = dummy.AddComponent<CharacterStats>();
        enemy.isEnemy = true;
        var probe = dummy.AddComponent<DeathProbe>();
        // One frame runs the component's start-up so MaxHP is set before damage. The second hit
        // finds HP already at 0, so HP stays at 0 and OnDead runs once.
        Engine.Frame();
        Assert.Equal(175, enemy.MaxHP);
        enemy.TakeDamage(200);
        enemy.TakeDamage(5);
        Assert.Equal(0, enemy.GetHP());
        Assert.Equal(1, probe.Deaths);
    }

    [Fact]
    public void ExperienceFillsTheBarAndLevelsUp()
    {
        // A bonus of 2 doubles each gain: 25 becomes 50 of the first level's 100, and 175 becomes
        // 350, for 400 in all. Spending 100 and 200 on two level-ups leaves 100 of 300 at level 3.
        // The bar goes from 890 to 593, a third of the 1780 width a full bar implies. Each level
        // adds 5 status points and one skill point to the 3 at start.
        GameSettings._BonusEXP = 2;
        Do("HUD UpdateEXPUI_ADDEXP 25");
        Do("wait 1");
        Assert.Equal(50, Player.EXP);
        Assert.Equal(890, Width(HUD.expImage));

        Do("HUD UpdateEXPUI_ADDEXP 175");
        Assert.Equal(3, Player.Level);
        Assert.Equal(100, Player.EXP);
        Assert.Equal(300, Player.MaxEXP);
        Assert.Equal("3", HUD.LevelText.text);
        Assert.Equal(593, Width(HUD.expImage));
        Assert.Equal(10, Player.StatusPoints);
        Assert.Equal(5, Player.SkillPoints);
        Assert.Equal(5, PlayerPrefs.GetInt("CHARACTER1_SkillPoints"));
    }

    [Fact]
    public void LevelUpRefillsTheBars()
    {
        Do("Player TakeDamage 100");
        Do("HUD UpdateEXPUI_ADDEXP 100");
        Assert.Equal(Player.MaxHP, Player.GetHP());
        Assert.Equal(250, Width(HUD.healthImage));
    }

    [Fact]
    public void TheCapReachedPartWayEmptiesTheBar()
    {
        // At the cap, leftover experience is dropped and the bar empties, and later gains are not
        // kept.
        GameSettings._LevelCap = 3;
        Do("HUD UpdateEXPUI_ADDEXP 5000");
        Assert.Equal(3, Player.Level);
        Assert.Equal(0, Player.EXP);
        Assert.Equal(0, Width(HUD.expImage));
        Do("HUD UpdateEXPUI_ADDEXP 50");
        Assert.Equal(0, Player.EXP);
    }

    [Fact]
    public void StatPointsPreviewApplyAndReset()
    {
        // One level-up gives 5 status points. Presses only preview: the screen shows 195 while
        // MaxHP stays 175 until Apply. HP then stays at 175 of 195, so the bar is 250 × 175 / 195.
        Do("HUD UpdateEXPUI_ADDEXP 100");
        Do("HUD CharacterMenuPressed");
        Do("CharacterUI OpenCloseStatScreen true");
        Assert.False(UI.ApplyStatsBTN.activeSelf);
        Do("CharacterUI PlusMinusPress 1");
        Do("CharacterUI PlusMinusPress 1");
        Do("CharacterUI PlusMinusPress 2");
        Assert.Equal("195", DerivedRow(0));
        Assert.Equal("7-7", DerivedRow(2));
        Assert.True(UI.MinusButtons[1].activeSelf);
        Assert.False(UI.MinusButtons[2].activeSelf);
        Assert.Equal(175, Player.MaxHP);

        Do("CharacterUI ApplyStatsNowBTN");
        Assert.Equal(195, Player.MaxHP);
        Assert.Equal(7, Player.GetTotalSTR());
        Assert.Equal(2, Player.StatusPoints);
        Assert.Equal(250f * 175 / 195, Width(HUD.healthImage), 2);
        Assert.False(UI.ApplyStatsBTN.activeSelf);

        // Reset drops the unapplied press and shows the 2 remaining points again.
        Do("CharacterUI PlusMinusPress 4");
        Do("CharacterUI ResetStatsNowBTN");
        Assert.Equal("2", UI.StatsScreen.transform.GetChild(1).GetChild(5).GetChild(0).GetChild(0).GetComponent<Text>().text);
        Assert.Equal("5", UI.StatsScreen.transform.GetChild(1).GetChild(3).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text);
        Assert.Equal(2, Player.StatusPoints);
    }

    [Fact]
    public void ThePreviewEqualsWhatApplyGives()
    {
        Do("HUD UpdateEXPUI_ADDEXP 100");
        Do("HUD CharacterMenuPressed");
        Do("CharacterUI OpenCloseStatScreen true");
        // Presses each of the five stats once. The ten derived rows must match before and after
        // Apply, and rows 0 and 1 must equal the real maximum HP and MP.
        for (int stat = 1; stat <= 5; stat++)
            Do("CharacterUI PlusMinusPress " + stat);
        var preview = new string[10];
        for (int row = 0; row < 10; row++)
            preview[row] = DerivedRow(row);
        Do("CharacterUI ApplyStatsNowBTN");
        for (int row = 0; row < 10; row++)
            Assert.Equal(preview[row], DerivedRow(row));
        Assert.Equal(int.Parse(preview[0]), Player.MaxHP);
        Assert.Equal(int.Parse(preview[1]), Player.MaxMP);
    }

    [Fact]
    public void EquipmentDamageCountsForTheBuildTypeOnly()
    {
        NewGame("Archer", 4);
        Do("Player AddItemToInventorySave HuntersBow");
        Do("CharacterUI OpenCloseStatScreen true");
        Assert.Equal("12-15", DerivedRow(2));
        // Stats added straight through AdditionalEquipmentStats are checked via GetPossibleStats
        // index 2. Unequipping the bow then drops the damage row from 12-15 to 5-5.
        Player.AdditionalEquipmentStats(0, 0, 9, 0, 9, 0, 0, 0, 0, 0, 0, 0);
        Assert.Equal(8, Player.GetPossibleStats(new int[5])[2]);

        Do("HUD CharacterMenuPressed");
        Do("CharacterUI ShowEquipedItem 0");
        Do("CharacterUI UnequipBTN");
        Do("CharacterUI OpenCloseStatScreen true");
        Assert.Equal("5-5", DerivedRow(2));
    }

    class DeathProbe : CharacterDie
    {
        public int Deaths;
        public override void OnDead() => Deaths++;
    }
}
