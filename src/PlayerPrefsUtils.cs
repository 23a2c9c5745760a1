using UnityEngine;

/// <summary>
/// Stores int arrays in PlayerPrefs: the length under "key.Length" and value i under "key.i".
/// </summary>
public static class PlayerPrefsUtils
{
    public static void SetIntArray(string key, int[] values)
    {
        PlayerPrefs.SetInt(key + ".Length", values.Length);
        for (int i = 0; i < values.Length; i++)
        {
            PlayerPrefs.SetInt(key + "." + i, values[i]);
        }
    }

    /// <summary>
    /// A key never set gives an empty array.
    /// </summary>
    public static int[] GetIntArray(string key)
    {
        int[] values = new int[PlayerPrefs.GetInt(key + ".Length", 0)];
        for (int i = 0; i < values.Length; i++)
        {
            values[i] = PlayerPrefs.GetInt(key + "." + i, 0);
        }
        return values;
    }
}
