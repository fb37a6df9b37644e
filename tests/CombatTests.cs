/*
 * Drives combat, movement and the enemy health bar through the game's text commands, then checks
 * the results on scene objects. Each test starts from the Knight level-4 scene that the base class
 * builds. In that scene the enemy starts at 120 HP and the Hook at 600, as the unchanged-HP
 * assertions show. An attack counts only after the previous one's AttackID has been reset, so
 * Swing always issues press, hit check and reset in that order. The reading properties look
 * objects up by name on every use, so after NewGame they see the new scene.
 */
using UnityEngine;
using Xunit;

public class CombatTests : GameTest
{
    /// <summary>
    /// Found by name on each read, so these never keep a reference into a scene that NewGame has
    /// cleared.
    /// </summary>
    static CharacterStats Enemy => Find("Enemy").GetComponent<CharacterStats>();
    static CharacterStats Hook => Find("Hook").GetComponent<CharacterStats>();
    /// <summary>
    /// The combo step published on the player's Animator; ResetAttackID sets it back to 0.
    /// </summary>
    static int AttackID => PlayerManager._Player.GetComponent<Animator>().GetInteger("AttackID");
    static float EnemyBarAlpha => HUD.EnemyCanvasGroup.alpha;

    static void Swing()
    {
        Do("Player PlayerAttack1ButtonPress");
        Do("Player CheckIfHittedAnythingAndDamage");
        Do("Player ResetAttackID");
    }

    /// <summary>
    /// A tenth of a second of stick (-1, 1) turns the player to face +x, the direction in which the
    /// callers then place the Hook two units away.
    /// </summary>
    static void FaceHook()
    {
        Do("stick -1 1");
        Do("wait 0.1");
        Do("stick 0 0");
    }

    [Fact]
    public void TheComboHitsTheEnemyInReach()
    {
        Do("Player PlayerAttack1ButtonPress");
        Assert.Equal(1, AttackID);
        Do("Player CheckIfHittedAnythingAndDamage");
        // One hit takes 5 HP (120 to 115), and the newest floating text shows that 5.
        Assert.Equal(115, Enemy.GetHP());
        Assert.Equal("5", LastNotification.text);
        Assert.Equal("Enemy", HUD.EnemyName.text);
        Do("Player ResetAttackID");
        Assert.Equal(0, AttackID);
        // Each press after a reset advances the combo 1, 2, 3, and the fourth press wraps back to
        // 1.
        Do("Player PlayerAttack1ButtonPress");
        Assert.Equal(2, AttackID);
        Do("Player ResetAttackID");
        Do("Player PlayerAttack1ButtonPress");
        Assert.Equal(3, AttackID);
        Do("Player ResetAttackID");
        Do("Player PlayerAttack1ButtonPress");
        Assert.Equal(1, AttackID);
        // The Hook is out of reach from the start, so only the enemy was hit.
        Assert.Equal(600, Hook.GetHP());
    }

    [Fact]
    public void TheComboGoesBackToTheFirstAttackAfterASecondIdle()
    {
        Swing();
        // Half a second idle keeps the chain (the next press gives 2), but 1.1 seconds restarts it
        // at 1.
        Do("wait 0.5");
        Do("Player PlayerAttack1ButtonPress");
        Assert.Equal(2, AttackID);
        Do("Player ResetAttackID");
        Do("wait 1.1");
        Do("Player PlayerAttack1ButtonPress");
        Assert.Equal(1, AttackID);
    }

    [Fact]
    public void NoAttackWhileAttackingOrStunned()
    {
        Do("Player PlayerAttack1ButtonPress");
        // A second press before the reset is ignored, so PlayerCharacterUI still holds 1.
        Do("Player PlayerAttack1ButtonPress");
        Assert.Equal(1, PlayerManager._Player.GetComponent<PlayerCharacterUI>().AttackID);
        Do("Player ResetAttackID");
        PlayerManager._Player.GetComponent<CharacterSystem>().Stunned = true;
        Do("Player PlayerAttack1ButtonPress");
        Assert.Equal(0, AttackID);
    }

    [Fact]
    public void MeleeHitsOnlyWithinReachAndInFront()
    {
        // At 2.6 units ahead the enemy is out of reach, and at 2 units behind it is out of the
        // front, so it keeps 120 HP both times.
        Find("Enemy").transform.position = new Vector3(0, 0, 2.6f);
        Swing();
        Assert.Equal(120, Enemy.GetHP());
        Find("Enemy").transform.position = new Vector3(0, 0, -2);
        Swing();
        Assert.Equal(120, Enemy.GetHP());
        FaceHook();
        Find("Hook").transform.position = PlayerManager._Player.transform.position + new Vector3(2, 0, 0);
        Swing();
        Assert.Equal(595, Hook.GetHP());
    }

    [Fact]
    public void RangedHitsTheFirstEnemyAheadWithAProjectile()
    {
        // With the Hook moved to z 6, the enemy is the first target on the line. Right after the
        // shot the projectile sits between z 0.1 and 1.5, and 0.1 s later it is gone.
        NewGame("Archer", 4);
        Find("Hook").transform.position = new Vector3(0, 0, 6);
        Do("Player PlayerAttack1ButtonPress");
        Do("Player CheckIfHittedAnythingAndDamage");
        Assert.Equal(115, Enemy.GetHP());
        Assert.Equal(600, Hook.GetHP());
        Assert.InRange(Find("Projectile1").transform.position.z, 0.1f, 1.5f);
        Do("wait 0.1");
        Assert.Null(Find("Projectile1"));

        // With the enemy moved off the line to (3, 0, 2), the Hook at z 6 becomes the first target
        // ahead.
        Find("Enemy").transform.position = new Vector3(3, 0, 2);
        Do("Player ResetAttackID");
        Do("Player PlayerAttack1ButtonPress");
        Do("Player CheckIfHittedAnythingAndDamage");
        Assert.Equal(595, Hook.GetHP());
    }

    [Fact]
    public void TheEnemyBarShowsAndFadesAfterTheLastHit()
    {
        Swing();
        Do("wait 0.5");
        Assert.Equal(1, EnemyBarAlpha);
        // The width follows HP: 150 × 115 / 120 = 143.75.
        Assert.Equal(143.75f, Width(HUD.EnemyHealth));
        Assert.Equal(150, Width(HUD.maxEnemyHealth));
        // A second hit restarts the fade. The bar is still full 1.5 s after the last hit and
        // hidden by 2.5 s.
        Do("wait 1");
        Swing();
        Do("wait 1.5");
        Assert.Equal(1, EnemyBarAlpha);
        Do("wait 1");
        Assert.Equal(0, EnemyBarAlpha);
    }

    [Fact]
    public void TheBossBarIsFourTimesAsWide()
    {
        FaceHook();
        Find("Hook").transform.position = PlayerManager._Player.transform.position + new Vector3(2, 0, 0);
        Swing();
        Assert.Equal("Hook", HUD.EnemyName.text);
        // The boss bar's full width is 600 instead of 150, so 595 of 600 HP gives a width of 595,
        // checked to two decimals.
        Assert.Equal(595, Width(HUD.EnemyHealth), 2);
        Assert.Equal(600, Width(HUD.maxEnemyHealth));
    }

    [Fact]
    public void TheBarGoesAtOnceAtZeroAndNeverWithTheOptionOff()
    {
        // Taking 116 leaves 4 HP, so the swing's 5 stops at 0. At zero the bar is hidden within
        // 0.6 s instead of after the fade, and a swing at the dead enemy leaves no floating text.
        Enemy.TakeDamage(116);
        Swing();
        Assert.Equal(0, Enemy.GetHP());
        Do("wait 0.6");
        Assert.Equal(0, EnemyBarAlpha);
        Swing();
        Assert.Equal(0, Find("NotificationManager").transform.childCount);

        NewGame("Knight", 4);
        // With the option off, damage still lands (115), but the bar stays hidden and unnamed.
        GameSettings._Options_EnemyHPBarsEnabled = false;
        Swing();
        Do("wait 0.5");
        Assert.Equal(115, Enemy.GetHP());
        Assert.Equal("", HUD.EnemyName.text);
        Assert.Equal(0, EnemyBarAlpha);
    }

    [Fact]
    public void TheStickTurnsAndMovesThePlayerAndTheCameraLeads()
    {
        var player = PlayerManager._Player.transform;
        var camera = Camera.main.transform.position;
        // Half a second of stick (-1, 1) turns the player to face +x, moves it more than 2 units
        // while it stays on the floor, and moves the camera.
        Do("stick -1 1");
        Do("wait 0.5");
        Assert.Equal(1, player.forward.x, 2);
        Assert.True(player.position.x > 2);
        Assert.Equal(0, player.position.y, 3);
        Assert.NotEqual(camera, Camera.main.transform.position);
        Do("stick 0 0");
        var stopped = player.position;
        Do("wait 0.5");
        // Releasing the stick stops the player at once, with no drift over the next half second.
        Assert.Equal(stopped, player.position);

        Do("stick 1 1");
        Do("wait 0.2");
        // Stick (1, 1) turns the player to face -z within 0.2 s.
        Assert.Equal(-1, player.forward.z, 2);

        // One axis alone moves the player too.
        Do("stick 0 0");
        var before = player.position;
        Do("stick 1 0");
        Do("wait 0.5");
        Assert.True((before - player.position).magnitude > 1);

        // The character screen clears the stick: once closed, the player does not walk on by itself.
        Do("HUD CharacterMenuPressed");
        Do("CharacterUI OpenCloseCharacterUI false");
        Do("wait 1");
        before = player.position;
        Do("wait 1");
        Assert.True((before - player.position).magnitude < 0.01f);
    }

    [Fact]
    public void AnImmobilizedPlayerStopsAtOnce()
    {
        var player = PlayerManager._Player.transform;
        Do("stick -1 1");
        Do("wait 0.5");
        // Setting the motor's flag mid-walk stops the player within 0.1 s.
        PlayerManager._Player.GetComponent<CharacterMotor>().immobolizePlayer = true;
        Do("wait 0.1");
        var stopped = player.position;
        Do("wait 0.5");
        Assert.Equal(stopped, player.position);
    }

    [Fact]
    public void AJumpStartsOnlyFromTheFloorAndGravityBringsItBack()
    {
        var player = PlayerManager._Player.transform;
        // Jump 20 lifts the player more than 1 unit in 0.1 s. Jump 40 in mid-air adds less than 1
        // unit, so it starts no new jump, and after a second gravity has landed the player at
        // exactly 0.
        Do("Player Jump 20");
        Do("wait 0.1");
        float height = player.position.y;
        Assert.True(height > 1);
        Do("Player Jump 40");
        Do("wait 0.1");
        Assert.True(player.position.y < height + 1);
        Do("wait 1");
        Assert.Equal(0, player.position.y);

        // Off a ledge after the landing, the fall starts from rest, not at the landing speed.
        player.position = new Vector3(0, 3, 0);
        Do("wait 0.05");
        Assert.True(player.position.y > 2.8f);
    }

    [Fact]
    public void AnEnemyWalksWhereMovePointsUntilStop()
    {
        // Move 0,0,3 puts the enemy at z 2 to 2.1 at once and at 4.5 to 5 a second later.
        Do("Enemy Move 0,0,3");
        Assert.InRange(Find("Enemy").transform.position.z, 2, 2.1f);
        Do("wait 1");
        Assert.InRange(Find("Enemy").transform.position.z, 4.5f, 5);
        // After Stop the enemy holds its position.
        Do("Enemy Stop");
        var stopped = Find("Enemy").transform.position;
        Do("wait 1");
        Assert.Equal(stopped, Find("Enemy").transform.position);
    }

    [Fact]
    public void TheAttackLungeMovesThePlayerForward()
    {
        Do("Player PlayerAttack1ButtonPress");
        // With the lunge enabled, the player moves 0.1 to 1 unit forward in half a second, then
        // less than 0.05 more in the next half second.
        Do("Player EnableMoveForwardWhileAttacking 1");
        Do("wait 0.5");
        float lunge = PlayerManager._Player.transform.position.z;
        Assert.InRange(lunge, 0.1f, 1);
        Do("wait 0.5");
        Assert.InRange(PlayerManager._Player.transform.position.z - lunge, 0, 0.05f);
    }
}
