/*
 * Wraps naichilab.EncryptedPlayerPrefs in static settings and progress values, each read or
 * written under one key with a default used when the key is absent. DateTimes are stored as text
 * through ToString and read back with DateTime.Parse. The setters for LastUpdated and
 * LastBoostTime write only when the new time is later than the stored one, so those times only
 * move forward. The keyed members build per-item keys from a prefix and the given string.
 */
using System;
using UnityEngine;

public static class SaveData
{
    /// <summary> 振動オン/オフ </summary>
    public static bool EnableVibration
    {
        get => naichilab.EncryptedPlayerPrefs.LoadBool("EnableVibration", true);
        set => naichilab.EncryptedPlayerPrefs.SaveBool("EnableVibration", value);
    }

    /// <summary> SEオン/オフ </summary>
    public static bool EnableSE
    {
        get => naichilab.EncryptedPlayerPrefs.LoadBool("EnableSE", true);
        set => naichilab.EncryptedPlayerPrefs.SaveBool("EnableSE", value);
    }

    public static DateTime LastUpdated
    {
        get
        {
            // With no saved key, the default is the current time, so the value reads as "now".
            var val = naichilab.EncryptedPlayerPrefs.LoadString("LastUpdated", DateTime.Now.ToString());
            Debug.Log("val=" + val);
            return DateTime.Parse(val);
        }

        set
        {
            Debug.Log($"更新時刻を保存 {value}");
            // The comparison reads and parses the stored value first. Example: stored 10:00 and
            // set to 09:00 leaves 10:00 in place, and an equal time is also discarded.
            if (value > LastUpdated)
            {
                naichilab.EncryptedPlayerPrefs.SaveString("LastUpdated", value.ToString());
            }
        }
    }

    public static void ClearLastUpdated()
    {
        naichilab.EncryptedPlayerPrefs.SaveString("LastUpdated", string.Empty);
    }

    /// <summary> お金 </summary>
    public static double Coin
    {
        // A new save starts with 10 coins and at level 1.
        get => naichilab.EncryptedPlayerPrefs.LoadDouble("Coin", 10);
        set => naichilab.EncryptedPlayerPrefs.SaveDouble("Coin", value);
    }

    /// <summary> 塵投入用 </summary>
    public static double Stock
    {
        get => naichilab.EncryptedPlayerPrefs.LoadDouble("Stock", 0);
        set => naichilab.EncryptedPlayerPrefs.SaveDouble("Stock", value);
    }

    /// <summary> たまに増えるレアアイテム </summary>
    public static int Gem
    {
        get => naichilab.EncryptedPlayerPrefs.LoadInt("Gem", 0);
        set => naichilab.EncryptedPlayerPrefs.SaveInt("Gem", value);
    }

    /// <summary> レベル </summary>
    public static int Level
    {
        get => naichilab.EncryptedPlayerPrefs.LoadInt("Level", 1);
        set => naichilab.EncryptedPlayerPrefs.SaveInt("Level", value);
    }

    /// <summary>
    /// LastBoostTime
    /// </summary>
    public static DateTime LastBoostTime(string key) =>
        DateTime.Parse(naichilab.EncryptedPlayerPrefs.LoadString($"LastBoostTime_{key}", DateTime.MinValue.ToString()));

    /// <summary>
    /// LastBoostTime
    /// </summary>
    public static void LastBoostTime(string key, DateTime value)
    {
        // The default is DateTime.MinValue, so the first save for any key always passes. Example:
        // key "Money" is stored under "LastBoostTime_Money".
        if (value > LastBoostTime(key))
        {
            naichilab.EncryptedPlayerPrefs.SaveString($"LastBoostTime_{key}", value.ToString());
        }
    }

    /// <summary>
    /// ボールの所持数
    /// </summary>
    public static int BallQty(string key) => naichilab.EncryptedPlayerPrefs.LoadInt($"BallQty_{key}", 0);

    /// <summary>
    /// ボールの所持数
    /// </summary>
    public static void BallQty(string key, int value) => naichilab.EncryptedPlayerPrefs.SaveInt($"BallQty_{key}", value);

    /// <summary>
    /// ボールの転値レベル
    /// </summary>
    public static int PaddleLevel(string key) => naichilab.EncryptedPlayerPrefs.LoadInt($"PaddleLevel_{key}", 0);

    /// <summary>
    /// ボールの転値レベル
    /// </summary>
    public static void PaddleLevel(string key, int value) => naichilab.EncryptedPlayerPrefs.SaveInt($"PaddleLevel_{key}", value);

}
