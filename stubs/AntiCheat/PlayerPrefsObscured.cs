// Stand-in for the anti-cheat toolkit's PlayerPrefsObscured: the same calls as PlayerPrefs,
// handed on to UnityEngine.PlayerPrefs with values and keys as they are (no encryption). The
// crypto key and the device lock change nothing.
using UnityEngine;

namespace CodeStage.AntiCheat
{
    public static class PlayerPrefsObscured
    {
        public static bool lockToDevice = false;

        // Nothing is encrypted, so a new key changes nothing.
        public static void SetNewCryptoKey(string newKey)
        {
        }

        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public static void SetFloat(string key, float value)
        {
            PlayerPrefs.SetFloat(key, value);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return PlayerPrefs.GetFloat(key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }

        public static string GetString(string key, string defaultValue)
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

        public static void DeleteAll()
        {
            PlayerPrefs.DeleteAll();
        }

        public static void Save()
        {
            PlayerPrefs.Save();
        }
    }
}
