// Stand-in for the community script PlayerPrefsX: bools and int arrays on top of PlayerPrefs.
using System;
using UnityEngine;

public static class PlayerPrefsX
{
    // an int 0 or 1 under the same key, so PlayerPrefs.HasKey sees it
    public static bool GetBool(string key) => PlayerPrefs.GetInt(key, 0) == 1;
    public static void SetBool(string key, bool value) => PlayerPrefs.SetInt(key, value ? 1 : 0);

    // one string per key, e.g. "1,0,0"; a missing key gives an empty array
    public static int[] GetIntArray(string key)
    {
        string s = PlayerPrefs.GetString(key, "");
        return s.Length == 0 ? new int[0] : Array.ConvertAll(s.Split(','), int.Parse);
    }
    public static void SetIntArray(string key, int[] values) => PlayerPrefs.SetString(key, string.Join(",", values));
}
