// Replacement for the PlayerPrefsX plug-in's bool helpers: a bool kept in PlayerPrefs as 1 or 0.
public static class PlayerPrefsX {
    public static bool GetBool(string name, bool defaultValue) =>
        UnityEngine.PlayerPrefs.HasKey(name) ? UnityEngine.PlayerPrefs.GetInt(name) == 1 : defaultValue;

    public static void SetBool(string name, bool value) => UnityEngine.PlayerPrefs.SetInt(name, value ? 1 : 0);
}
