// Stand-in for the anti-cheat plugin's ObscuredPrefs: the same calls, stored plainly in PlayerPrefs under the same keys.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        public static bool HasKey(string key) => PlayerPrefs.HasKey(key);
        public static void DeleteKey(string key) => PlayerPrefs.DeleteKey(key);
        public static int GetInt(string key, int defaultValue = 0) => PlayerPrefs.GetInt(key, defaultValue);
        public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);
        // A uint is kept in the int's bits.
        public static uint GetUInt(string key) => unchecked((uint)PlayerPrefs.GetInt(key, 0));
        public static void SetUInt(string key, uint value) => PlayerPrefs.SetInt(key, unchecked((int)value));
        public static bool GetBool(string key) => PlayerPrefs.GetInt(key, 0) != 0;
        public static void SetBool(string key, bool value) => PlayerPrefs.SetInt(key, value ? 1 : 0);
        public static string GetString(string key, string defaultValue = "") => PlayerPrefs.GetString(key, defaultValue);
        public static void SetString(string key, string value) => PlayerPrefs.SetString(key, value);
        // A byte array is kept as base64 text; a missing key gives an empty array.
        public static byte[] GetByteArray(string key) => Convert.FromBase64String(PlayerPrefs.GetString(key, ""));
        public static void SetByteArray(string key, byte[] value) => PlayerPrefs.SetString(key, Convert.ToBase64String(value));
    }
}
