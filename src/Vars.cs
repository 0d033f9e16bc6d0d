/*
 * Keeps the player's counters, flags, strings and id lists in PlayerPrefs. Each IntPref, BoolPref
 * or StringPref holds one key and its default, and adds that key to the shared keys list when it
 * is constructed. ResetAll can then delete every wrapped key without naming them. The three id
 * lists have no wrapper: their keys are constants, and GetArray and SetArray turn each list into
 * one comma-joined string and back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The player's saved state. Every value lives in PlayerPrefs under its own key (the member
/// name), so it survives a restart. Values are read and written through on every access.
/// </summary>
public static class Vars
{
    // Declared first so the static initialisers below can register their keys in it.
    static readonly List<string> keys = new List<string>();

    public class IntPref
    {
        readonly string key;
        readonly int defaultValue;

        public IntPref(string key, int defaultValue = 0)
        {
            this.key = key;
            this.defaultValue = defaultValue;
            // The list keeps construction order and any repeated key, and ResetAll walks it as it
            // stands.
            keys.Add(key);
        }

        public int Value
        {
            // The default comes back only while the key is absent, so a stored 0 reads as 0 even
            // when the default is non-zero.
            get { return PlayerPrefs.GetInt(key, defaultValue); }
            set { PlayerPrefs.SetInt(key, value); }
        }
    }

    /// <summary>
    /// Stored as an int, 1 for true and 0 for false.
    /// </summary>
    public class BoolPref
    {
        readonly string key;
        readonly bool defaultValue;

        public BoolPref(string key, bool defaultValue = false)
        {
            this.key = key;
            this.defaultValue = defaultValue;
            keys.Add(key);
        }

        public bool Value
        {
            // Any stored non-zero int reads as true, so a stored 5 is true; when the key is
            // absent, the default is first mapped to 1 or 0.
            get { return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0; }
            set { PlayerPrefs.SetInt(key, value ? 1 : 0); }
        }
    }

    public class StringPref
    {
        readonly string key;
        readonly string defaultValue;

        public StringPref(string key, string defaultValue = "")
        {
            this.key = key;
            this.defaultValue = defaultValue;
            keys.Add(key);
        }

        public string Value
        {
            get { return PlayerPrefs.GetString(key, defaultValue); }
            // Null is stored as the empty string, and once the key holds "" a read returns ""
            // rather than the default.
            set { PlayerPrefs.SetString(key, value ?? string.Empty); }
        }
    }

    public static readonly IntPref CoinsTotal = new IntPref("CoinsTotal");
    public static readonly IntPref CollectedCoins = new IntPref("CollectedCoins");
    public static readonly IntPref DiamondsTotal = new IntPref("DiamondsTotal");
    public static readonly IntPref DiamondsTotalCollected = new IntPref("DiamondsTotalCollected");
    public static readonly IntPref CollectedDiamonds = new IntPref("CollectedDiamonds");
    public static readonly IntPref MaxLevelReached = new IntPref("MaxLevelReached");
    public static readonly IntPref ShopSkipPack = new IntPref("ShopSkipPack");
    public static readonly IntPref ShopStartTime = new IntPref("ShopStartTime");
    public static readonly IntPref ShopPackTime = new IntPref("ShopPackTime");
    public static readonly IntPref BuyBoosters = new IntPref("BuyBoosters");

    public static readonly BoolPref isFirstStartCompleted = new BoolPref("isFirstStartCompleted");
    public static readonly BoolPref NotificationsForMonthAdded = new BoolPref("NotificationsForMonthAdded");
    /// <summary>
    /// Music and sound read as on until false is first stored, because their defaults are true.
    /// </summary>
    public static readonly BoolPref isMusicOn = new BoolPref("isMusicOn", true);
    public static readonly BoolPref isSoundOn = new BoolPref("isSoundOn", true);

    public static readonly StringPref LanguageSelectedCode = new StringPref("LanguageSelectedCode");
    public static readonly StringPref AppVersion = new StringPref("AppVersion");
    public static readonly StringPref DayStart = new StringPref("DayStart");

    const string kShopPurchasedItems = "ShopPurchasedItems";
    const string kTreePurchasedItems = "TreePurchasedItems";
    const string kAchsReceived = "AchsReceived";

    /// <summary>
    /// Ids of bought shop items. Each read returns a new array; assign a new array to store it.
    /// </summary>
    public static int[] ShopPurchasedItems
    {
        get { return GetArray(kShopPurchasedItems); }
        set { SetArray(kShopPurchasedItems, value); }
    }

    public static int[] TreePurchasedItems
    {
        get { return GetArray(kTreePurchasedItems); }
        set { SetArray(kTreePurchasedItems, value); }
    }

    public static int[] AchsReceived
    {
        get { return GetArray(kAchsReceived); }
        set { SetArray(kAchsReceived, value); }
    }

    /// <summary>
    /// Deletes every key, so each value reads its default again.
    /// </summary>
    public static void ResetAll()
    {
        keys.ForEach(k => PlayerPrefs.DeleteKey(k));
        // The array keys are plain constants, not wrappers, so they are not in keys and must be
        // deleted by name here.
        PlayerPrefs.DeleteKey(kShopPurchasedItems);
        PlayerPrefs.DeleteKey(kTreePurchasedItems);
        PlayerPrefs.DeleteKey(kAchsReceived);
        PlayerPrefs.Save();
    }

    // Arrays are stored as comma-separated numbers, e.g. "1,4,7". Unreadable entries are skipped.
    static int[] GetArray(string key)
    {
        string stored = PlayerPrefs.GetString(key, string.Empty);
        var list = new List<int>();
        // RemoveEmptyEntries makes an unset key give an empty array, and "1,,4" gives [1, 4].
        // Parsing "1,x,7" drops the unreadable entry and gives [1, 7].
        foreach (var part in stored.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
        {
            int value;
            if (int.TryParse(part, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                list.Add(value);
        }
        return list.ToArray();
    }

    static void SetArray(string key, int[] values)
    {
        var parts = new List<string>();
        // A null array is written as "", which GetArray reads back as an empty array, not null.
        if (values != null)
        {
            for (int i = 0; i < values.Length; i++)
                parts.Add(values[i].ToString(CultureInfo.InvariantCulture));
        }
        // For example, [3, -2] is stored as "3,-2". The invariant culture keeps the digits and
        // sign the same whatever the device locale, matching the parse in GetArray.
        PlayerPrefs.SetString(key, string.Join(",", parts.ToArray()));
    }
}
