// Stand-in for the PlayerPrefsElite save asset: arrays and ints stored through PlayerPrefs under the
// same keys; int arrays as comma-separated text, string arrays one item a line; a missing array is empty.
using System;
using System.Linq;
using UnityEngine;

public static class PlayerPrefsElite
{
    public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);

    public static void SetIntArray(string key, int[] value) => PlayerPrefs.SetString(key, string.Join(",", value));

    public static int[] GetIntArray(string key) =>
        PlayerPrefs.GetString(key).Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();

    public static void SetStringArray(string key, string[] value) => PlayerPrefs.SetString(key, string.Join("\n", value));

    public static string[] GetStringArray(string key)
    {
        string text = PlayerPrefs.GetString(key);
        return text.Length == 0 ? new string[0] : text.Split('\n');
    }
}
