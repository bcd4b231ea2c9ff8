using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// Game state kept across scenes and the data tables. Created on first use, when it reads the
/// tables from Resources/data and the saved progress.
/// </summary>
public class GameData
{
    #region Json
    [Serializable]
    private class HeroesFile
    {
        public DataHeroes[] heroes;
    }

    [Serializable]
    private class DragonsFile
    {
        public DataDragons[] dragons;
    }

    [Serializable]
    private class UpgradeFile
    {
        public int[] CoinsUpgradeHero;
    }
    #endregion

    #region public
    private static GameData m_Instance;
    public static GameData instance
    {
        get
        {
            if (m_Instance == null)
                m_Instance = new GameData();
            return m_Instance;
        }
    }

    public TutorialManager tutorials = new TutorialManager();
    public ReactiveProperty<GameMode> currentMode = new ReactiveProperty<GameMode>(GameMode.Easy);
    public ReactiveProperty<GameState> GameState = new ReactiveProperty<GameState>(global::GameState.GAME);

    // Set by the map scene, read by the game scene. currentLevel is the index into MapPrefs (0..124).
    public int currentLand;
    public int currentLevel;
    public bool IsFlagNextButton;
    public bool IsFlagUpButton;
    public bool IsTutorial;

    // The price of upgrading a hero from level L is CoinsUpgradeHero[L].
    public int[] CoinsUpgradeHero;
    #endregion

    #region private
    private DataHeroes[] m_Heroes;
    private DataDragons[] m_Dragons;
    #endregion

    private GameData()
    {
        m_Heroes = JsonUtility.FromJson<HeroesFile>(Resources.Load<TextAsset>("data/heroes").text).heroes;
        m_Dragons = JsonUtility.FromJson<DragonsFile>(Resources.Load<TextAsset>("data/dragons").text).dragons;
        CoinsUpgradeHero = JsonUtility.FromJson<UpgradeFile>(Resources.Load<TextAsset>("data/upgrade").text).CoinsUpgradeHero;
        SaveManager.Instance.Load();
    }

    public DataHeroes GetDataHeroById(string id)
    {
        for (int i = 0; i < m_Heroes.Length; i++)
        {
            if (m_Heroes[i].id.Equals(id))
                return m_Heroes[i];
        }
        return null;
    }

    /// <summary>
    /// A random hero with minStar <= star <= maxStar.
    /// </summary>
    public DataHeroes GetDataHeroByStar(int minStar, int maxStar)
    {
        List<DataHeroes> list = new List<DataHeroes>();
        for (int i = 0; i < m_Heroes.Length; i++)
        {
            if (m_Heroes[i].star >= minStar && m_Heroes[i].star <= maxStar)
                list.Add(m_Heroes[i]);
        }
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    public DataDragons GetDataDragonById(int id)
    {
        for (int i = 0; i < m_Dragons.Length; i++)
        {
            if (m_Dragons[i].id == id)
                return m_Dragons[i];
        }
        return null;
    }

    public DragonPrefs GetDragonPrefsById(int id)
    {
        for (int i = 0; i < GamePlayerPrefs.DragonPrefs.Length; i++)
        {
            if (GamePlayerPrefs.DragonPrefs[i].id == id)
                return GamePlayerPrefs.DragonPrefs[i];
        }
        return null;
    }

    public HeroPrefs GetHeroPrefsById(string id)
    {
        // Linear search by id. Returns null when no hero prefs match.
        for (int i = 0; i < GamePlayerPrefs.HeroPrefs.Length; i++)
        {
            if (GamePlayerPrefs.HeroPrefs[i].id.Equals(id))
                return GamePlayerPrefs.HeroPrefs[i];
        }
        return null;
    }

    /// <summary>
    /// Coins spent taking a hero from level 1 to level. The step from L to L + 1 is paid in
    /// diamonds when (L + 1) % 5 == 0, as in PopUpgradeConfirm, and in coins otherwise.
    /// </summary>
    public int GetTotalCoinUpgraded(int level)
    {
        int total = 0;
        for (int L = 1; L < level; L++)
        {
            if ((L + 1) % 5 != 0)
                total += CoinsUpgradeHero[L];
        }
        return total;
    }

    public int GetTotalDiamondUpgraded(int level)
    {
        int total = 0;
        for (int L = 1; L < level; L++)
        {
            if ((L + 1) % 5 == 0)
                total += CoinsUpgradeHero[L];
        }
        return total;
    }
}
