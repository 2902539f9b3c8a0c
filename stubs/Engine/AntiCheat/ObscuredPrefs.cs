// Stand-in for the anti-cheat plugin's ObscuredPrefs: the same calls, stored plainly in PlayerPrefs, under the key with a
// prefix so that they stay apart from the game's own PlayerPrefs of the same name (as in the plugin).
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        const string P = "obscured:";
        public static bool HasKey(string key) => PlayerPrefs.HasKey(P + key);
        public static void DeleteKey(string key) => PlayerPrefs.DeleteKey(P + key);
        public static int GetInt(string key, int defaultValue = 0) => PlayerPrefs.GetInt(P + key, defaultValue);
        public static void SetInt(string key, int value) => PlayerPrefs.SetInt(P + key, value);
        // A uint is kept in the int's bits.
        public static uint GetUInt(string key) => unchecked((uint)PlayerPrefs.GetInt(P + key, 0));
        public static void SetUInt(string key, uint value) => PlayerPrefs.SetInt(P + key, unchecked((int)value));
        public static bool GetBool(string key) => PlayerPrefs.GetInt(P + key, 0) != 0;
        public static void SetBool(string key, bool value) => PlayerPrefs.SetInt(P + key, value ? 1 : 0);
        public static string GetString(string key, string defaultValue = "") => PlayerPrefs.GetString(P + key, defaultValue);
        public static void SetString(string key, string value) => PlayerPrefs.SetString(P + key, value);
        // A byte array is kept as base64 text; a missing key gives an empty array.
        public static byte[] GetByteArray(string key) => Convert.FromBase64String(PlayerPrefs.GetString(P + key, ""));
        public static void SetByteArray(string key, byte[] value) => PlayerPrefs.SetString(P + key, Convert.ToBase64String(value));
    }
}
