// Stand-in for Anti-Cheat Toolkit's ObscuredPrefs: stores through PlayerPrefs under the same keys, not encrypted.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>PlayerPrefs under another name; a bool is stored as the int 1 or 0.</summary>
    public static class ObscuredPrefs
    {
        public static bool HasKey(string key) => PlayerPrefs.HasKey(key);

        public static void DeleteKey(string key) => PlayerPrefs.DeleteKey(key);

        public static void Save() => PlayerPrefs.Save();

        public static int GetInt(string key, int defaultValue = 0) =>
            PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key) : defaultValue;

        public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);

        public static float GetFloat(string key, float defaultValue = 0f) =>
            PlayerPrefs.HasKey(key) ? PlayerPrefs.GetFloat(key) : defaultValue;

        public static void SetFloat(string key, float value) => PlayerPrefs.SetFloat(key, value);

        public static bool GetBool(string key, bool defaultValue = false) =>
            PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key) == 1 : defaultValue;

        public static void SetBool(string key, bool value) => PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
}
