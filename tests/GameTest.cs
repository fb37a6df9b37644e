using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the example's scene on a new character's save and drives it with the
/// example's own commands; a script that threw during a frame fails the test.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameTest() => NewGame("Knight", 4);

    protected static void NewGame(string characterClass, int level)
    {
        Engine.Clear();
        File.Copy(Path.Combine(AppContext.BaseDirectory, "NewCharacterSave.txt"), "PlayerPrefs.txt", true);
        GameSettings._Options_EnemyHPBarsEnabled = GameSettings._Options_SFXEnabled = true;
        GameSettings._DisableJoystick = GameSettings._GameOver = false;
        GameSettings._LevelCap = 50;
        GameSettings._BonusEXP = 1;
        Social.Reported.Clear();
        Restart(characterClass, level);
    }

    /// <summary>A new scene on the save as it is now, as a restart of the game.</summary>
    protected static void Restart(string characterClass = "Knight", int level = 4)
    {
        Engine.Clear();
        Scene.Build(Enum.Parse<CharacterStats.CharacterClass>(characterClass), level);
        Engine.Frame();
    }

    protected static void Do(string command) => Program.Run(command.Split(' '));

    protected static GameObject Find(string name) => Engine.Find(name);
    protected static CharacterStats Player => PlayerManager._Player.GetComponent<CharacterStats>();
    protected static InventorySystem Inventory => PlayerManager._Player.GetComponent<InventorySystem>();
    protected static CharacterHUD HUD => Find("HUD").GetComponent<CharacterHUD>();
    protected static CharacterUI UI => Find("CharacterUI").GetComponent<CharacterUI>();
    protected static string TextOf(string name) => Find(name).GetComponent<Text>().text;
    protected static float Width(Component c) => c.GetComponent<RectTransform>().sizeDelta.x;
    protected static string Message => Find("Message").GetComponent<Text>().text;

    /// <summary>The newest floating text.</summary>
    protected static Text LastNotification
    {
        get
        {
            var notifications = Find("NotificationManager").transform;
            return notifications.GetChild(notifications.childCount - 1).GetComponent<Text>();
        }
    }

    public void Dispose() => Assert.Empty(Engine.Exceptions);
}
