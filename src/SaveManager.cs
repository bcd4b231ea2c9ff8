/*
 * Load fills GamePlayerPrefs from PlayerPrefs at most once per instance, and Save writes all of it
 * back and flushes to storage, while SaveTutorial writes and flushes just the tutorial array.
 * Records pass through LoadInts and SaveInts as one comma-joined string per key. The loaded flag
 * on the single shared instance is the only state kept between calls.
 */
using UnityEngine;

/// <summary>
/// Keeps GamePlayerPrefs in PlayerPrefs: one key per counter, arrays as comma-joined ints, and
/// one key per hero, dragon and stage, by array position. Absent keys keep the defaults.
/// </summary>
public class SaveManager
{
    private static SaveManager m_Instance;
    /// <summary>
    /// Created on first access; every caller shares this instance and so its loaded flag.
    /// </summary>
    public static SaveManager Instance
    {
        get
        {
            if (m_Instance == null)
                m_Instance = new SaveManager();
            return m_Instance;
        }
    }

    private bool m_IsLoaded;

    /// <summary>
    /// Reads the saved progress once; later calls do nothing.
    /// </summary>
    public void Load()
    {
        if (m_IsLoaded)
            return;
        // Set before any reading, so a Load that throws part way still counts as done and is not
        // run again.
        m_IsLoaded = true;

        GamePlayerPrefs.coin.Value = PlayerPrefs.GetInt("coin", GamePlayerPrefs.coin.Value);
        GamePlayerPrefs.diamond.Value = PlayerPrefs.GetInt("diamond", GamePlayerPrefs.diamond.Value);
        GamePlayerPrefs.searchItem.Value = PlayerPrefs.GetInt("searchItem", GamePlayerPrefs.searchItem.Value);
        GamePlayerPrefs.bombItem.Value = PlayerPrefs.GetInt("bombItem", GamePlayerPrefs.bombItem.Value);
        GamePlayerPrefs.refreshItem.Value = PlayerPrefs.GetInt("refreshItem", GamePlayerPrefs.refreshItem.Value);
        GamePlayerPrefs.energyItem.Value = PlayerPrefs.GetInt("energyItem", GamePlayerPrefs.energyItem.Value);
        GamePlayerPrefs.countAds = PlayerPrefs.GetInt("countAds", GamePlayerPrefs.countAds);
        GamePlayerPrefs.isRate = PlayerPrefs.GetInt("isRate", GamePlayerPrefs.isRate);
        GamePlayerPrefs.countEnemy = PlayerPrefs.GetInt("countEnemy", GamePlayerPrefs.countEnemy);
        GamePlayerPrefs.daySave = PlayerPrefs.GetInt("daySave", GamePlayerPrefs.daySave);

        LoadInts("Tutorials", GamePlayerPrefs.Tutorials);
        LoadInts("packPurchase", GamePlayerPrefs.packPurchase);
        LoadInts("Lands", GamePlayerPrefs.Lands);

        // One buffer serves every hero. Each pass refills it from the current hero first, so a
        // saved record with fewer parts, such as "1,4", keeps that hero's own selected value
        // rather than the previous hero's.
        int[] v = new int[3];
        for (int i = 0; i < GamePlayerPrefs.HeroPrefs.Length; i++)
        {
            HeroPrefs hero = GamePlayerPrefs.HeroPrefs[i];
            v[0] = hero.unlock; v[1] = hero.level; v[2] = hero.selected;
            LoadInts("hero" + i, v);
            hero.unlock = v[0]; hero.level = v[1]; hero.selected = v[2];
        }
        // Dragons reuse the same buffer but only its first two slots; whatever is left in v[2] is
        // never read back.
        for (int i = 0; i < GamePlayerPrefs.DragonPrefs.Length; i++)
        {
            DragonPrefs dragon = GamePlayerPrefs.DragonPrefs[i];
            v[0] = dragon.unlock; v[1] = dragon.level;
            LoadInts("dragon" + i, v);
            dragon.unlock = v[0]; dragon.level = v[1];
        }
        LoadMaps("map", GamePlayerPrefs.MapPrefs);
        LoadMaps("hardmap", GamePlayerPrefs.HardMapPrefs);
    }

    public void Save()
    {
        // A save before the first load would overwrite the saved progress with the defaults.
        Load();

        PlayerPrefs.SetInt("coin", GamePlayerPrefs.coin.Value);
        PlayerPrefs.SetInt("diamond", GamePlayerPrefs.diamond.Value);
        PlayerPrefs.SetInt("searchItem", GamePlayerPrefs.searchItem.Value);
        PlayerPrefs.SetInt("bombItem", GamePlayerPrefs.bombItem.Value);
        PlayerPrefs.SetInt("refreshItem", GamePlayerPrefs.refreshItem.Value);
        PlayerPrefs.SetInt("energyItem", GamePlayerPrefs.energyItem.Value);
        PlayerPrefs.SetInt("countAds", GamePlayerPrefs.countAds);
        PlayerPrefs.SetInt("isRate", GamePlayerPrefs.isRate);
        PlayerPrefs.SetInt("countEnemy", GamePlayerPrefs.countEnemy);
        PlayerPrefs.SetInt("daySave", GamePlayerPrefs.daySave);

        SaveInts("Tutorials", GamePlayerPrefs.Tutorials);
        SaveInts("packPurchase", GamePlayerPrefs.packPurchase);
        SaveInts("Lands", GamePlayerPrefs.Lands);

        // Keys follow array position (hero0, hero1, and so on), so reordering or inserting into
        // HeroPrefs makes the saved records load into different heroes.
        for (int i = 0; i < GamePlayerPrefs.HeroPrefs.Length; i++)
        {
            HeroPrefs hero = GamePlayerPrefs.HeroPrefs[i];
            // For example, unlock 1, level 3 and selected 0 are written as "1,3,0", the slot order
            // Load reads them back in.
            SaveInts("hero" + i, hero.unlock, hero.level, hero.selected);
        }
        for (int i = 0; i < GamePlayerPrefs.DragonPrefs.Length; i++)
        {
            DragonPrefs dragon = GamePlayerPrefs.DragonPrefs[i];
            SaveInts("dragon" + i, dragon.unlock, dragon.level);
        }
        for (int i = 0; i < GamePlayerPrefs.MapPrefs.Length; i++)
            SaveInts("map" + i, GamePlayerPrefs.MapPrefs[i].unlock, GamePlayerPrefs.MapPrefs[i].star);
        for (int i = 0; i < GamePlayerPrefs.HardMapPrefs.Length; i++)
            SaveInts("hardmap" + i, GamePlayerPrefs.HardMapPrefs[i].unlock, GamePlayerPrefs.HardMapPrefs[i].star);

        // Flushes the pending SetInt and SetString calls to storage.
        PlayerPrefs.Save();
    }

    public void SaveTutorial()
    {
        // Unlike Save, this runs no Load first, so if it is called before any Load it writes the
        // in-memory tutorial values over the saved ones.
        SaveInts("Tutorials", GamePlayerPrefs.Tutorials);
        PlayerPrefs.Save();
    }

    #region helpers
    /// <summary>
    /// Uses the same position-keyed scheme as heroes: map i is stored under key + i, such as
    /// "hardmap3", as "unlock,star", and is updated in place in the given array.
    /// </summary>
    private void LoadMaps(string key, MapPrefs[] maps)
    {
        int[] v = new int[2];
        for (int i = 0; i < maps.Length; i++)
        {
            v[0] = maps[i].unlock; v[1] = maps[i].star;
            LoadInts(key + i, v);
            maps[i].unlock = v[0]; maps[i].star = v[1];
        }
    }

    /// <summary>
    /// Copies the saved comma-joined ints over the start of values; leaves values as they are when
    /// the key is absent.
    /// </summary>
    private static void LoadInts(string key, int[] values)
    {
        if (!PlayerPrefs.HasKey(key))
            return;
        // Extra saved parts are dropped, and missing ones leave the tail untouched: "3,1" loaded
        // into [0,0,0,0] gives [3,1,0,0]. A part that int.Parse can't read throws, after the
        // earlier slots have already been written.
        string[] parts = PlayerPrefs.GetString(key).Split(',');
        for (int i = 0; i < parts.Length && i < values.Length; i++)
            values[i] = int.Parse(parts[i]);
    }

    private static void SaveInts(string key, params int[] values)
    {
        // params lets callers pass either an array or loose values; string.Join writes them with
        // no spaces, the form LoadInts splits on commas.
        PlayerPrefs.SetString(key, string.Join(",", values));
    }
    #endregion
}
