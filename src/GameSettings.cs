/*
 * Holds the game's tuning data as a ScriptableObject. The first access to Instance loads it lazily
 * from Resources under the type's name. The lists hold grid layouts, colours with their reward
 * currency and amount, level definitions, shop items, boosters and achievements, and the nested
 * serializable classes define the shape of each record.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class GameSettings : ScriptableObject
{
    public static GameSettings Instance
    {
        get
        {
            // If no asset is found, Load returns null, and the load is tried again on the next
            // access.
            if (instance == null)
            {
                instance = Resources.Load<GameSettings>(typeof(GameSettings).Name);
            }
            return instance;
        }
        // The setter discards its value, so only the getter's load fills the cache.
        private set { }
    }
    private static GameSettings instance = null;


    public int StartGameplayTime;
    public int StartPackTime;
    public int StartComboLevel;
    public Color SpecialLevel1OverrideColor;

    public List<GridSettings> gridSettings = new List<GridSettings>();
    public List<AvailableColors> colors = new List<AvailableColors>();
    /// <summary>
    /// GamePlay indexes both level lists by level number, so the list used in tutorial mode must
    /// have an entry for every level number played there.
    /// </summary>
    public List<Level> levels = new List<Level>();
    public List<Level> levelsForTutorials = new List<Level>();
    public List<ShopItem> shopItems = new List<ShopItem>();
    public List<Booster> boosters = new List<Booster>();
    public List<Achievement> achievements = new List<Achievement>();
    public List<int> firTreePrices = new List<int>();

    [Serializable]
    public class Level
    {
        public int w;
        public int h;
        public int t;
        /// <summary>
        /// GamePlay cycles colours up to cm and then wraps to mm. On every fifth level, mm is the
        /// one colour toggled against colour 0.
        /// </summary>
        public int mm;
        public int cm;
        public int cc;
    }

    [Serializable]
    public enum CurrencyType
    {
        Coin,
        Diamond,
    }

    [Serializable]
    public class AvailableColors
    {
        public Color c;
        public CurrencyType ct;
        /// <summary>
        /// Indexed by colour id. When a board completes in this colour, r is paid in currency ct,
        /// multiplied by the matching cell count in the combo case.
        /// </summary>
        public int r;
        public int e;
    }

    [Serializable]
    public class GridSettings
    {
        public int w;
        public int h;
        public int s;
        public int sp;
        public int topO;
    }

    [Serializable]
    public enum PurchaseType
    {
        SkipLevelPack,
        Hint,
        RevertClick,
        Time,
        PackTime,
    }

    /// <summary>
    /// ShopItem and Booster share these fields and differ only in the enum type of their t field.
    /// </summary>
    [Serializable]
    public abstract class Purchasable
    {
        public int       i;
        public string    n;
        public string    d;
        public CurrencyType ct;
        public int       p;
        public int       v;
        public Sprite    s;
        public Color     c;
    }

    [Serializable]
    public class ShopItem : Purchasable
    {
        public PurchaseType t;
    }

    [Serializable]
    public enum BoosterType
    {
        SkipNext,
        RewardX2,
        Joker,
        SkipColor,
        Time,
        ChangeAllColors,
    }

    [Serializable]
    public class Booster : Purchasable
    {
        public BoosterType t;
    }

    [Serializable]
    public enum AchType
    {
        CollectCoins,
        CollectDiamonds,
        FinishLevel,
        DaysInGame,
        BuyBoosters,
        StartLevel,
    }

    [Serializable]
    public class Achievement
    {
        public int      i;
        public AchType  at;
        public string   n;
        public string   d;
        public int      v;
        public CurrencyType    ct;
        public int      r;
        public Sprite   s;
    }
}
