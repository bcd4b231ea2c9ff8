/*
 * Runs one battle: Start picks the level's map by mode and level index, puts the selected heroes
 * on their bases, preloads monster prefabs and starts one timed spawn coroutine per wave. Matched
 * gems from the board arrive through AddExplode, which adds a shield, plays the fence heal effect,
 * or charges the dragon buttons and sends a projectile to a hero base that then attacks. Live
 * monsters are held in the reactive enemies collection, and a removal subscription starts the next
 * wave early when the field empties or declares the win after the last wave. FenceHitDamage uses
 * up shields or passes damage on and calls Lose when health is gone. Awake creates the shared
 * reactive state and the static instance before Start, and most helpers instantiate effects under
 * canvas roots after turning world positions into canvas positions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;
using UniRx;

/// <summary>
/// Other scripts reach this controller through the static instance, which is assigned in Awake, so
/// it points at the most recently awoken GameManager.
/// </summary>
public class GameManager : MonoBehaviour
{
    #region Serializable
    /// <summary>
    /// Match board that produces gem explosions; it is started once in Start and also sets up the
    /// tutorial steps.
    /// </summary>
    [SerializeField] private Board board;
    /// <summary>
    /// Used by WorldToCanvas to turn world positions into anchored positions for effects, bullets,
    /// hit texts and random monsters.
    /// </summary>
    [SerializeField] private Canvas canvas;
    [SerializeField] private Transform root;
    [SerializeField] private Transform gameRoot;
    [SerializeField] private Transform bgRoot;
    [SerializeField] private Transform uiRoot;
    [SerializeField] private Transform dragonRoot;
    [SerializeField] private Transform trapRoot;

    /// <summary>
    /// Lane parents for monsters and dynamic traps; SetMonsterParent maps them in reverse, so row 0
    /// goes to rootLand4 and row 3 to rootLand1.
    /// </summary>
    [SerializeField] private Transform rootLand1;
    [SerializeField] private Transform rootLand2;
    [SerializeField] private Transform rootLand3;
    [SerializeField] private Transform rootLand4;

    /// <summary>
    /// Hit texts are created under root, then moved under this parent.
    /// </summary>
    [SerializeField] private Transform efxHitHp;
    [SerializeField] private Transform efxAttackRoot;
    /// <summary>
    /// Its world x is MaxX, the right bound for random trap placement.
    /// </summary>
    [SerializeField] public Transform anchorMiddleLeft;
    /// <summary>
    /// Its world x is MinX, the left bound for random trap placement.
    /// </summary>
    [SerializeField] public Transform anchorMinX;
    [SerializeField] public Transform efxSkillPosition;

    [Header("=======================")]
    [SerializeField] private RectTransform[] rtBases;
    /// <summary>
    /// Fence rects whose parents carry EfxFence; FenceShake finds the struck fence by comparing
    /// each parent object with the hit object.
    /// </summary>
    [SerializeField] private RectTransform[] rtFences;
    /// <summary>
    /// Charge buttons for five dragons, paired in AddExplode with GamePlayerPrefs.DragonPrefs[0]
    /// through [4].
    /// </summary>
    [SerializeField] private UIDragonButton dragonButton1;
    [SerializeField] private UIDragonButton dragonButton2;
    [SerializeField] private UIDragonButton dragonButton3;
    [SerializeField] private UIDragonButton dragonButton4;
    [SerializeField] private UIDragonButton dragonButton5;

    [Header("=======================")]
    [SerializeField] private DataMaps[] dataMaps;
    [SerializeField] private DataMaps[] dataHardMaps;
    /// <summary>
    /// Projectile prefab per gem type; AddExplode falls back to index 0 when the type lies past the
    /// end.
    /// </summary>
    [SerializeField] private GameObject[] explodePrefabs;
    [SerializeField] private GameObject dragonPrefab1;
    [SerializeField] private GameObject dragonPrefab2;
    [SerializeField] private GameObject dragonPrefab3;
    [SerializeField] private GameObject dragonPrefab4;
    [SerializeField] private GameObject dragonPrefab5;
    [SerializeField] private GameObject efxFenceAttackedPrefab;
    [SerializeField] private GameObject efxHitTextPrefab;
    [SerializeField] private GameObject efxIncreaseHpPrefab;
    [SerializeField] private GameObject efxShieldPrefab;
    [SerializeField] private GameObject efxMoonlight;
    /// <summary>
    /// Element effect arrays read by index in AddEfxFire, AddEfxSnow, AddEfxThunder and AddEfxWind.
    /// </summary>
    [SerializeField] private GameObject[] efxFires;
    [SerializeField] private GameObject[] efxSnows;
    [SerializeField] private GameObject[] efxThunders;
    [SerializeField] private GameObject[] efxWinds;
    /// <summary>
    /// Static traps placed on the field by SpawnTrap*; the *Dynamic prefabs are pickups that fly to
    /// the trap buttons in SpawnDynamicTrap.
    /// </summary>
    [SerializeField] private GameObject mushroomTrapPrefab;
    [SerializeField] private GameObject clampTrapPrefab;
    [SerializeField] private GameObject thornTrapPrefab;
    [SerializeField] private GameObject mushroomTrapDynamicPrefab;
    [SerializeField] private GameObject clampTrapDynamicPrefab;
    [SerializeField] private GameObject thornTrapDynamicPrefab;

    [Header("=======================")]
    [SerializeField] private HeroBase[] heroes;
    /// <summary>
    /// Canvas x where wave monsters appear; spawnY holds the anchored y of each row, so it needs an
    /// entry for every row used in the map data.
    /// </summary>
    [SerializeField] private float spawnX;
    [SerializeField] private float[] spawnY;
    #endregion

    #region public
    public static GameManager instance { get; private set; }
    /// <summary>
    /// Live monsters in spawn order; each removal runs the wave and win checks set up in Listener,
    /// and the targeting helpers treat this order as priority.
    /// </summary>
    [HideInInspector] public ReactiveCollection<MonsterBase> enemies;

    /// <summary>
    /// Maximum health from the map; curHp starts at the same value and is compared with zero after
    /// each unshielded fence hit.
    /// </summary>
    [HideInInspector] public int hp;
    [HideInInspector] public int curHp;
    /// <summary>
    /// Each Gem05 adds one, and while it is above zero a fence hit uses one up instead of dealing
    /// damage.
    /// </summary>
    [HideInInspector] public IntReactiveProperty shieldNumber;
    [HideInInspector] public IntReactiveProperty comboNumber;
    /// <summary>
    /// Count of waves already spawned; NextWave raises it after spawning, and it is compared with
    /// TotalWave for early rounds and the win.
    /// </summary>
    [HideInInspector] public IntReactiveProperty curWave;

    /// <summary>
    /// Trap stock per kind; SpawnDynamicTrap raises them using slot 0 for clamp, 1 for mushroom and
    /// 2 for thorn.
    /// </summary>
    [HideInInspector] public IntReactiveProperty trapClamp;
    [HideInInspector] public IntReactiveProperty trapMushroom;
    [HideInInspector] public IntReactiveProperty trapThorn;
    #endregion

    #region private
    /// <summary>
    /// Prefab cache keyed by monster id, filled once by LoadResources from
    /// "monster_ingame/&lt;id&gt;"; every spawn path indexes it directly.
    /// </summary>
    private Dictionary<string, GameObject> monsterDict;
    private DataMaps dataMap;
    private bool isFenceShake;
    /// <summary>
    /// Stops a new ScreenShake from starting while the uiRoot tween is still running.
    /// </summary>
    private bool isScreenShake;
    /// <summary>
    /// Cached dataMap.waves.Length, also exposed as TotalWave.
    /// </summary>
    private int waveLength;

    /// <summary>
    /// Handles of SpawnAutomatic timers so StartNewRound can cancel them; stopped entries are set
    /// to null, not removed.
    /// </summary>
    private List<Coroutine> spawnRoutines;
    #endregion
    public DataMaps DataMap { get { return dataMap; } }

    #region extend
    public HeroPrefs GetHeroPrefsById(string id)
    {
        return GameData.instance.GetHeroPrefsById(id);
    }
    #endregion

    #region logic
    /// <summary>
    /// The reactive containers are created here, before any Start method reads them or subscribes
    /// to them.
    /// </summary>
    private void Awake()
    {
        instance = this;
        isFenceShake = false;

        shieldNumber = new IntReactiveProperty(0);
        enemies = new ReactiveCollection<MonsterBase>();
        trapClamp = new IntReactiveProperty(0);
        trapMushroom = new IntReactiveProperty(0);
        trapThorn = new IntReactiveProperty(0);

        monsterDict = new Dictionary<string, GameObject>();

        spawnRoutines = new List<Coroutine>();
    }

    private void Start()
    {
        // Restores normal time so spawn waits and tweens run at full speed.
        Time.timeScale = 1f;
        GameData.instance.GameState.Value = GameState.GAME;

        GameData.instance.IsFlagNextButton = false;
        GameData.instance.IsFlagUpButton = false;

        // Mode picks the map set; a map whose id is a positive multiple of 25 gets the final
        // battle track, e.g. id 50 plays "bg_battle_final" and id 26 plays the normal or elite
        // track.
        if (GameData.instance.currentMode.Value == GameMode.Easy)
        {
            dataMap = dataMaps[GameData.instance.currentLevel];
            if (dataMap.id > 0 && dataMap.id % 25 == 0)
                SoundManager.PlayMusic("bg_battle_final");
            else
                SoundManager.PlayMusic("bg_battle_normal");
        }
        else if (GameData.instance.currentMode.Value == GameMode.Hard)
        {
            dataMap = dataHardMaps[GameData.instance.currentLevel];
            if (dataMap.id > 0 && dataMap.id % 25 == 0)
                SoundManager.PlayMusic("bg_battle_final");
            else
                SoundManager.PlayMusic("bg_battle_elite");
        }
        waveLength = dataMap.waves.Length;

        #region Set Attack Point
        // Each hero's attack point is the world position of the base with the same index, so
        // rtBases must be at least as long as heroes.
        for (int i = 0; i < heroes.Length; i++)
        {
            heroes[i].atkPoint = rtBases[i].position;
        }
        #endregion

        // Only heroes that are both unlocked and selected are placed; SpawnHero routes each one to
        // a base by its prop.
        for (int i = 0; i < GamePlayerPrefs.HeroPrefs.Length; i++)
        {
            HeroPrefs heroPrefs = GamePlayerPrefs.HeroPrefs[i];
            if (heroPrefs.unlock == 1 && heroPrefs.selected == 1)
            {
                SpawnHero(heroPrefs.id);
            }
        }

        // Prefabs must be loaded before SpawnMonster, because the spawn coroutines index
        // monsterDict without checking.
        LoadResources();

        // Both values reset to the map's health before the blood bar is built from it.
        hp = curHp = dataMap.hp;
        UIManager.instance.SetBloodBar(hp);

        // update trap ui
        UIManager.instance.UIInitTrap();

        // Order: board, then the spawn timers, then the removal listener, then the delayed
        // tutorial check.
        board.StartBoard();
        
        SpawnMonster();

        Listener();

        InvokeTutorial3();
    }
    #endregion

    #region gui rate us

    /// <summary>
    /// The rating handler is attached only while enabled, and OnDisable removes the same handler.
    /// </summary>
    private void OnEnable()
    {
        UniRate.Instance.OnUserAttemptToRate += UserRate;
    }

    private void OnDisable()
    {
        UniRate.Instance.OnUserAttemptToRate -= UserRate;
    }

    private void UserRate()
    {
        // Records that the player tried to rate.
        GamePlayerPrefs.isRate = 1;
    }
    #endregion

    /// <summary>
    /// Tutorial 3 is shown after 2 seconds through Invoke by method name, so ShowTutorial3 must
    /// keep that name.
    /// </summary>
    public void InvokeTutorial3()
    {
        if (!GameData.instance.tutorials.GetTutorial(3).IsComplete)
        {
            Invoke("ShowTutorial3", 2f);
        }
    }

    public void InvokeTutorial4()
    {
        if (!GameData.instance.tutorials.GetTutorial(4).IsComplete)
        {
            board.SetupTutorial4();
        }
    }

    public void InvokeTutorial5()
    {
        // Each later step is set up only when the step before it is complete and its own is not,
        // which gives the chain 4, 5, 6, final.
        if (GameData.instance.tutorials.GetTutorial(4).IsComplete && !GameData.instance.tutorials.GetTutorial(5).IsComplete)
        {
            board.SetupTutorial5();
        }
    }

    public void InvokeTutorial6()
    {
        if (GameData.instance.tutorials.GetTutorial(5).IsComplete && !GameData.instance.tutorials.GetTutorial(6).IsComplete)
        {
            board.SetupTutorial6();
        }
    }

    public void InvokeTutorial7()
    {
        if (GameData.instance.tutorials.GetTutorial(6).IsComplete && GameData.instance.IsTutorial)
        {
            // Clearing IsTutorial makes the final setup run at most once.
            GameData.instance.IsTutorial = false;
            board.SetupTutorialFinal();
        }
    }

    private void ShowTutorial3()
    {
        // Freezes the monsters while tutorial 3 runs; StartEnemies releases them.
        StopEnemies();
        board.StartTutorial3();
    }

    public void StopEnemies()
    {
        // Entries can be null once their monster objects are destroyed, so each one is checked
        // before it is flagged.
        for (int i = 0, amount = enemies.Count; i < amount; i++)
        {
            if (enemies[i] != null)
                enemies[i].IsStop = true;
        }
    }

    public void StartEnemies()
    {
        for (int i = 0, amount = enemies.Count; i < amount; i++)
        {
            if (enemies[i] != null)
                enemies[i].IsStop = false;
        }
    }

    void OnDestroy()
    {
        SoundManager.StopMusic();
    }

    /// <summary>
    /// Walks every monster entry of every wave and loads each distinct id once; duplicates are
    /// skipped by ContainsKey, and a missing resource would be stored as null.
    /// </summary>
    private void LoadResources()
    {
        for (int j = 0; j < waveLength; j++)
        {
            foreach (MonsterData monster in dataMap.waves[j].monsters)
            {
                if (!monsterDict.ContainsKey(monster.id))
                    monsterDict.Add(monster.id, Resources.Load<GameObject>("monster_ingame/" + monster.id));
            }
        }
    }

    private void Listener()
    {
        // Only removals are observed, so these checks run each time a monster leaves the list.
        enemies.ObserveRemove().Subscribe(_ =>
        {
            // Early round: with waves left and no enemies, the next wave starts at once instead of
            // waiting for its timer, e.g. TotalWave 5, curWave 2 and the last enemy removed calls
            // StartNewRound.
            if (curWave.Value < TotalWave && enemies.Count == 0)
            {
                StartNewRound();
            }
            else if (curWave.Value == TotalWave && enemies.Count == 0 && curHp > 0)
            {
                SoundManager.StopMusic();
                GameData.instance.GameState.Value = GameState.FINISH;

                UIManager.instance.ShowPopWin();

                #region submit score
                // Sends the kill count to the platform leaderboard; the success flag is ignored.
                Social.ReportScore(GamePlayerPrefs.countEnemy, "LEADERBOARD_ID", (bool success) => { return; });
                #endregion

            }
        });
    }
    #region get-set
    /// <summary>
    /// Shakes the three roots for 0.75 s at strength 12 and vibrato 50; only the uiRoot tween
    /// clears the flag, and all three use the same duration.
    /// </summary>
    public void ScreenShake()
    {
        if (!isScreenShake)
        {
            isScreenShake = true;
            gameRoot.DOShakePosition(0.75f, 12f, 50);
            bgRoot.DOShakePosition(0.75f, 12f, 50);
            uiRoot.DOShakePosition(0.75f, 12f, 50).OnComplete(() =>
            {
                isScreenShake = false;
            });
        }
    }

    public float MaxX { get { return anchorMiddleLeft.position.x; } }
    public float MinX { get { return anchorMinX.position.x; } }

    public int TotalWave { get { return waveLength; } }
    #endregion

    #region Check Map Has Trap
    /// <summary>
    /// True when any wave contains monster id "250".
    /// </summary>
    public bool HasTrap()
    {
        for (int i = 0; i < waveLength; i++)
        {
            MonsterData[] monsters = dataMap.waves[i].monsters;
            for (int j = 0; j < monsters.Length; j++)
            {
                if (monsters[j].id.Equals("250"))
                    return true;
            }
        }
        return false;
    }
    #endregion

    public void Lose()
    {
        // The state is set to FINISH first, which makes FenceHitDamage ignore any later hits.
        GameData.instance.GameState.Value = GameState.FINISH;
        SoundManager.StopMusic();
        UIManager.instance.ShowPopLose();

        #region submit score
        Social.ReportScore(GamePlayerPrefs.countEnemy, "LEADERBOARD_ID", (bool success) => { return; });
        #endregion
    }


    #region enemies

    /// <summary>
    /// Returns the earliest spawned monster still in the list, or null when it is empty.
    /// </summary>
    public MonsterBase GetFirstMonster()
    {
        if (enemies != null && enemies.Count > 0)
        {
            return enemies.First();
        }
        return null;
    }

    /// <summary>
    /// Takes the first min(multiplier, Count) entries and drops nulls, so the result can be
    /// shorter, e.g. 5 enemies and multiplier 3 give indices 0 to 2, while 2 enemies give both.
    /// </summary>
    public List<MonsterBase> GetMultiplierMonster(int multiplier)
    {
        List<MonsterBase> list = new List<MonsterBase>();
        if (enemies.Count > 0)
        {
            for (int i = enemies.Count > multiplier ? multiplier : enemies.Count, j = 0; j < i; j++)
            {
                if (enemies[j] != null)
                    list.Add(enemies[j]);
            }
        }
        return list;
    }

    /// <summary>
    /// Filters by each monster's onScreen flag; entries are not null-checked here.
    /// </summary>
    public List<MonsterBase> GetAllMonsterOnSreen()
    {
        List<MonsterBase> list = new List<MonsterBase>();
        for (int i = 0; i < enemies.Count; i++)
        {
            if (enemies[i].onScreen)
            {
                list.Add(enemies[i]);
            }
        }
        return list;
    }
    #endregion

    /// <summary>
    /// SetParent with false keeps local values, and zeroing the anchored position centres the hero
    /// on its base.
    /// </summary>
    private HeroObject AddHeroToBase(GameObject prefab, Transform parent)
    {
        if (prefab != null)
        {
            GameObject temp = Instantiate(prefab);
            temp.transform.SetParent(parent, false);
            temp.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

            return temp.GetComponent<HeroObject>();
        }
        return null;
    }

    /// <summary>
    /// Like AddEfx but parented to efxAttackRoot.
    /// </summary>
    public GameObject AddEfxAtk(GameObject prefab, Vector2 position)
    {
        if (prefab != null)
        {
            GameObject temp = Instantiate(prefab);
            temp.transform.SetParent(efxAttackRoot, false);
            temp.GetComponent<RectTransform>().anchoredPosition = canvas.WorldToCanvas(position);

            return temp;
        }
        return null;
    }

    /// <summary>
    /// The world position is converted to canvas space after parenting under root.
    /// </summary>
    public GameObject AddEfx(GameObject prefab, Vector2 position)
    {
        if (prefab != null)
        {
            GameObject temp = Instantiate(prefab);
            temp.transform.SetParent(root, false);
            temp.GetComponent<RectTransform>().anchoredPosition = canvas.WorldToCanvas(position);

            return temp;
        }
        return null;
    }

    /// <summary>
    /// The position is taken as already anchored in the parent's space, so no conversion is done.
    /// </summary>
    public GameObject AddEfx(GameObject prefab, Transform parent, Vector2 position)
    {
        if (prefab != null)
        {
            GameObject temp = Instantiate(prefab);
            temp.transform.SetParent(parent, false);
            temp.GetComponent<RectTransform>().anchoredPosition = position;

            return temp;
        }
        return null;
    }

    /// <summary>
    /// Takes a canvas-space position directly; idx must be valid for efxFires, and the snow,
    /// thunder and wind versions follow the same pattern.
    /// </summary>
    public GameObject AddEfxFire(int idx, Vector2 position)
    {
        if (efxFires[idx] != null)
        {
            GameObject temp = Instantiate(efxFires[idx]);
            temp.transform.SetParent(root, false);
            temp.GetComponent<RectTransform>().anchoredPosition = position;

            return temp;
        }
        return null;
    }

    public GameObject AddEfxSnow(int idx, Vector2 position)
    {
        if (efxSnows[idx] != null)
        {
            GameObject temp = Instantiate(efxSnows[idx]);
            temp.transform.SetParent(root, false);
            temp.GetComponent<RectTransform>().anchoredPosition = position;

            return temp;
        }
        return null;
    }

    public GameObject AddEfxThunder(int idx, Vector2 position)
    {
        if (efxThunders[idx] != null)
        {
            GameObject temp = Instantiate(efxThunders[idx]);
            temp.transform.SetParent(root, false);
            temp.GetComponent<RectTransform>().anchoredPosition = position;

            return temp;
        }
        return null;
    }

    public GameObject AddEfxWind(int idx, Vector2 position)
    {
        if (efxWinds[idx] != null)
        {
            GameObject temp = Instantiate(efxWinds[idx]);
            temp.transform.SetParent(root, false);
            temp.GetComponent<RectTransform>().anchoredPosition = position;

            return temp;
        }
        return null;
    }

    #region gems
    public void AddExplode(ExplodeObject e)
    {
        // Gem05 adds a shield, Gem06 plays the fence heal effect, and any other gem charges the
        // dragons and sends a projectile.
        if (e.type == MatchValue.Gem05)
        {
            shieldNumber.Value++;
        }
        else if (e.type == MatchValue.Gem06)
        {
            FenceIncreaseHp();
        }
        else
        {
            // Charge per gem drops for later dragons, e.g. 10 gems add 0.1 to the first button and
            // 0.02 to the fifth; locked dragons get nothing.
            if (GamePlayerPrefs.DragonPrefs[0].unlock == 1)
                dragonButton1.SetValue(0.01f * e.number);
            if (GamePlayerPrefs.DragonPrefs[1].unlock == 1)
                dragonButton2.SetValue(0.005f * e.number);
            if (GamePlayerPrefs.DragonPrefs[2].unlock == 1)
                dragonButton3.SetValue(0.0033f * e.number);
            if (GamePlayerPrefs.DragonPrefs[3].unlock == 1)
                dragonButton4.SetValue(0.0025f * e.number);
            if (GamePlayerPrefs.DragonPrefs[4].unlock == 1)
                dragonButton5.SetValue(0.002f * e.number);

            // The gem type as an int picks the projectile, the target base and the attacking hero;
            // types past the end of explodePrefabs fall back to 0, e.g. 3 prefabs and type 4 give
            // index 0.
            int idxExplode = ((int)e.type >= explodePrefabs.Length) ? 0 : (int)e.type;

            GameObject efx = null;
            // An index still out of range falls back to the first prefab.
            try
            {
                efx = explodePrefabs[idxExplode];
            }
            catch (IndexOutOfRangeException)
            {
                efx = explodePrefabs[0];
            }

            if (efx != null)
            {
                GameObject temp = Instantiate(efx);
                temp.transform.SetParent(root, false);

                temp.GetComponent<RectTransform>().anchoredPosition = canvas.WorldToCanvas(e.position);
                // The target is the base's anchored position, given to the projectile's
                // anchored-space move.
                Vector2 atkPosition = rtBases[idxExplode].anchoredPosition;

                // The hero attacks only when the projectile arrives, so the damage comes after the
                // flight.
                temp.GetComponent<BulletBase>().MoveLinearAnchorPos(atkPosition, () =>
                {
                    heroes[idxExplode].Attack(e);
                }, 1000f);
            }

        }
    }
    #endregion

    /// <summary>
    /// The text is positioned under root, where the canvas conversion applies, then moved under
    /// efxHitHp with SetParent's default of keeping world position.
    /// </summary>
    public void AddHitText(Vector2 position, int hitDmg)
    {
        if (efxHitTextPrefab != null)
        {
            GameObject temp = Instantiate(efxHitTextPrefab);
            temp.transform.SetParent(root, false);
            temp.GetComponent<RectTransform>().anchoredPosition = canvas.WorldToCanvas(position);
            temp.GetComponent<HitTextScript>().SetHitToText(hitDmg);
            temp.transform.SetParent(efxHitHp);
        }
    }

    #region fence

    /// <summary>
    /// Bullets are created under root at the converted position; the caller drives their movement.
    /// </summary>
    public GameObject AddBullet(GameObject prefab, Vector2 position)
    {
        if (prefab != null)
        {
            GameObject temp = Instantiate(prefab);
            temp.transform.SetParent(root, false);

            temp.GetComponent<RectTransform>().anchoredPosition = canvas.WorldToCanvas(position);

            return temp;
        }
        return null;
    }

    /// <summary>
    /// Shakes every fence rect whose parent is the hit object, through that parent's EfxFence.
    /// </summary>
    private void FenceShake(GameObject fence)
    {
        for (int i = 0; i < rtFences.Length; i++)
        {
            RectTransform rtFence = rtFences[i];
            if (rtFence.parent.gameObject == fence)
            {
                rtFence.parent.gameObject.GetComponent<EfxFence>().DoShake(rtFence);
            }
        }
    }

    /// <summary>
    /// Spawns the heal effect on every fence; no health value is changed here.
    /// </summary>
    public void FenceIncreaseHp()
    {
        for (int i = 0; i < rtFences.Length; i++)
        {
            RectTransform rtFence = rtFences[i];
            AddEfx(efxIncreaseHpPrefab, rtFence.transform, Constant.FenceEfxOffset);
        }
    }

    public void FenceHitDamage(int dmg, GameObject hit)
    {
        if (GameData.instance.GameState.Value == GameState.FINISH)
            return;

        // A shield absorbs the whole hit no matter how large dmg is.
        if (shieldNumber.Value > 0)
        {
            SoundManager.PlaySound("effect_monster_atk_shield");
            shieldNumber.Value--;
            AddEfx(efxShieldPrefab, hit.transform, Constant.FenceEfxOffset);
            return;
        }
        // Lose runs when curHp is zero or less after the blood bar update.
        UIManager.instance.UpdateBloodBar(dmg);
        FenceShake(hit);
        if (curHp <= 0)
        {
            Lose();
        }
    }
    #endregion

    #region monsters

    /// <summary>
    /// Starts one SpawnAutomatic for each wave from curWave to the last; they run side by side,
    /// with delays measured from now.
    /// </summary>
    public void SpawnMonster()
    {
        for (int i = curWave.Value; i < waveLength; i++)
        {
            spawnRoutines.Add(StartCoroutine(SpawnAutomatic(i)));
        }
    }

    /// <summary>
    /// Only the timers stop; NextWave coroutines that have already started are separate and keep
    /// running.
    /// </summary>
    private void StopSpawnAutomatic()
    {
        if (spawnRoutines.Count > 0)
        {
            for (int i = 0; i < spawnRoutines.Count; i++)
            {
                if (spawnRoutines[i] != null)
                {
                    StopCoroutine(spawnRoutines[i]);
                    spawnRoutines[i] = null;
                }
            }
        }
    }

    private IEnumerator SpawnAutomatic(int waveIndex)
    {
        if (curWave.Value > 0)
        {
            // The delay is relative to the last spawned wave, e.g. wave times 10, 25, 40 with
            // curWave 1 make wave 2 wait 40 - 10 = 30 s; at curWave 0 the wave's own time is used.
            yield return new WaitForSeconds(dataMap.waves[waveIndex].time - dataMap.waves[curWave.Value - 1].time);
        }
        else
        {
            yield return new WaitForSeconds(dataMap.waves[waveIndex].time);
        }

        // Started as its own coroutine, so stopping the timer does not cancel a spawn that has
        // already begun.
        StartCoroutine(NextWave(waveIndex));
    }

    private IEnumerator NextWave(int waveIndex)
    {
        // sound
        if (curWave.Value < TotalWave - 1)
        {
            // The sound is chosen from curWave before it is raised, so the last-wave sound plays
            // when curWave is TotalWave - 1.
            SoundManager.PlaySound("effect_waveNext");
        }
        else
        {
            SoundManager.PlaySound("effect_waveLast");
            // With a boss set, the warning is shown and monsters appear 0.5 s later.
            if (!dataMap.boss_id.Equals(string.Empty))
            {
                UIManager.instance.ShowWarning();
                yield return new WaitForSeconds(.5f);
            }
        }

        // spawn monster
        foreach (MonsterData monster in dataMap.waves[waveIndex].monsters)
        {
            // Each monster gets its lane parent by row, the spawn point (spawnX, spawnY[row]) and
            // its row, then joins enemies for the removal checks.
            var monsterPrefab = Instantiate(monsterDict[monster.id]);
            SetMonsterParent(monsterPrefab.transform, monster.row);
            monsterPrefab.GetComponent<RectTransform>().anchoredPosition = new Vector2(spawnX, spawnY[monster.row]);
            var monsterBase = monsterPrefab.GetComponent<MonsterBase>();
            monsterBase.SetRow(monster.row);
            enemies.Add(monsterBase);
        }
        // Raised once per wave, after all of its monsters are added.
        curWave.Value++;
    }

    private IEnumerator SpawnRound(int waveIndex)
    {
        // Spawns one wave after its own time without changing curWave.
        yield return new WaitForSeconds(dataMap.waves[waveIndex].time);

        foreach (MonsterData monster in dataMap.waves[waveIndex].monsters)
        {
            var monsterPrefab = Instantiate(monsterDict[monster.id]);
            SetMonsterParent(monsterPrefab.transform, monster.row);
            monsterPrefab.GetComponent<RectTransform>().anchoredPosition = new Vector2(spawnX, spawnY[monster.row]);
            var monsterBase = monsterPrefab.GetComponent<MonsterBase>();
            monsterBase.SetRow(monster.row);
            enemies.Add(monsterBase);
        }
    }

    public void StartNewRound()
    {
        // Not used for the last wave, which keeps its timer, e.g. with 5 waves and curWave 3,
        // NextWave(3) runs; NextWave has no wait before spawning here, so curWave is already 4
        // when SpawnMonster restarts the timers for the rest.
        if (curWave.Value < TotalWave - 1)
        {
            StopSpawnAutomatic();
            StartCoroutine(NextWave(curWave.Value));
            SpawnMonster();
        }
    }
    #endregion

    #region hero

    private void SpawnHero(string heroID)
    {
        // prop 1 to 4 picks base and hero index 0 to 3; other props or unknown ids place nothing.
        DataHeroes dataHeroes = GameData.instance.GetDataHeroById(heroID);
        if (dataHeroes != null)
        {
            GameObject prefab = Resources.Load<GameObject>("hero_ingame/" + dataHeroes.id);
            HeroObject heroObj = null;
            if (dataHeroes.prop == 1)
            {
                heroObj = AddHeroToBase(prefab, rtBases[0].transform);
                heroes[0].SetSlot(heroObj);
                heroes[0].Init(dataHeroes);
            }
            else if (dataHeroes.prop == 2)
            {
                heroObj = AddHeroToBase(prefab, rtBases[1].transform);
                heroes[1].SetSlot(heroObj);
                heroes[1].Init(dataHeroes);
            }
            else if (dataHeroes.prop == 3)
            {
                heroObj = AddHeroToBase(prefab, rtBases[2].transform);
                heroes[2].SetSlot(heroObj);
                heroes[2].Init(dataHeroes);
            }
            else if (dataHeroes.prop == 4)
            {
                heroObj = AddHeroToBase(prefab, rtBases[3].transform);
                heroes[3].SetSlot(heroObj);
                heroes[3].Init(dataHeroes);
            }
        }
    }
    #endregion

    public void MonsterRandom(Vector2 position)
    {
        // Gathers every map monster entry except the listed ids, duplicates included, so monsters
        // that appear more often are more likely to be picked; one is spawned at the given world
        // position.
        List<MonsterData> listMonsters = new List<MonsterData>();
        for (int i = 0; i < dataMap.waves.Length; i++)
        {
            MonsterData[] mDatas = dataMap.waves[i].monsters;
            for (int k = 0; k < mDatas.Length; k++)
            {
                if (!mDatas[k].id.Equals("250") && !mDatas[k].id.Equals("40") && !mDatas[k].id.Equals("41") &&
                    !mDatas[k].id.Equals("42") && !mDatas[k].id.Equals("43") && !mDatas[k].id.Equals("44"))
                {
                    listMonsters.Add(mDatas[k]);
                }
            }
        }
        MonsterData mData = listMonsters[UnityEngine.Random.Range(0, listMonsters.Count)];
        var monsterPrefab = Instantiate(monsterDict[mData.id]);
        SetMonsterParent(monsterPrefab.transform, mData.row);
        monsterPrefab.GetComponent<RectTransform>().anchoredPosition = canvas.WorldToCanvas(position);
        var monsterBase = monsterPrefab.GetComponent<MonsterBase>();
        monsterBase.SetRow(mData.row);
        enemies.Add(monsterBase);
    }

    private void SetMonsterParent(Transform monster, int row)
    {
        // A row outside 0 to 3 leaves the parent unchanged.
        if (row == 0)
        {
            monster.SetParent(rootLand4, false);
        }
        else if (row == 1)
        {
            monster.SetParent(rootLand3, false);
        }
        else if (row == 2)
        {
            monster.SetParent(rootLand2, false);
        }
        else if (row == 3)
        {
            monster.SetParent(rootLand1, false);
        }
    }

    /// <summary>
    /// The same coordinates wave spawns use.
    /// </summary>
    public Vector2 GetPositionByRow(int row)
    {
        return new Vector2(spawnX, spawnY[row]);
    }

    public void SpawnDynamicTrap(Vector2 position, int row)
    {
        GameObject dynamicTrap = null;
        int indexSlot = 0;
        // Random.value is drawn twice: above 0.67 gives clamp (about 33%), otherwise a second draw
        // above 0.33 gives mushroom (0.67 × 0.67 ≈ 45%), else thorn (0.67 × 0.33 ≈ 22%).
        if (UnityEngine.Random.value > 0.67f)
        {
            dynamicTrap = Instantiate(clampTrapDynamicPrefab);
            indexSlot = 0;
        }
        else if (UnityEngine.Random.value > 0.33f)
        {
            dynamicTrap = Instantiate(mushroomTrapDynamicPrefab);
            indexSlot = 1;
        }
        else
        {
            dynamicTrap = Instantiate(thornTrapDynamicPrefab);
            indexSlot = 2;
        }
        // The position is set before SetParent(…, false), so it becomes the anchored position
        // inside the lane.
        dynamicTrap.GetComponent<RectTransform>().anchoredPosition = position;
        SetMonsterParent(dynamicTrap.transform, row);

        // Flies in world space to the matching trap button; on arrival the stock rises by one and
        // the pickup is destroyed.
        dynamicTrap.transform.DOMove(UIManager.instance.GetTrapButtonPosition(indexSlot), 1f).OnComplete(() =>
        {
            if (indexSlot == 0)
                trapClamp.Value++;
            else if (indexSlot == 1)
                trapMushroom.Value++;
            else if (indexSlot == 2)
                trapThorn.Value++;

            Destroy(dynamicTrap);
        });
    }

    public void SpawnTrapClamp()
    {
        if (clampTrapPrefab != null)
        {
            // Random world x between MinX - 1 and MaxX + 1 converted to canvas x, with a random
            // row y from spawnY.
            float x = canvas.WorldToCanvas(new Vector2(UnityEngine.Random.Range(MinX - 1f, MaxX + 1f), 0f)).x;
            float y = spawnY[UnityEngine.Random.Range(0, spawnY.Length)];
            GameObject temp = Instantiate(clampTrapPrefab);
            temp.transform.SetParent(trapRoot, false);
            temp.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
        }
    }

    public void SpawnTrapMushroom()
    {
        if (mushroomTrapPrefab != null)
        {
            float x = canvas.WorldToCanvas(new Vector2(UnityEngine.Random.Range(MinX - 1f, MaxX + 1f), 0f)).x;
            float y = spawnY[UnityEngine.Random.Range(0, spawnY.Length)];

            GameObject temp = Instantiate(mushroomTrapPrefab);
            temp.transform.SetParent(trapRoot, false);
            temp.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
        }
    }

    public void SpawnTrapThorn()
    {
        if (thornTrapPrefab != null)
        {
            float x = canvas.WorldToCanvas(new Vector2(UnityEngine.Random.Range(MinX - 1f, MaxX + 1f), 0f)).x;
            float y = spawnY[UnityEngine.Random.Range(0, spawnY.Length)];

            GameObject temp = Instantiate(thornTrapPrefab);
            temp.transform.SetParent(trapRoot, false);
            temp.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
        }
    }

    public void SpawnDragon(int dragonId)
    {
        GameObject dragon = null;
        // dragonId 0 to 4 picks the prefab, which is placed at the centre of dragonRoot.
        if (dragonId == 0)
            dragon = Instantiate(dragonPrefab1);
        else if (dragonId == 1)
            dragon = Instantiate(dragonPrefab2);
        else if (dragonId == 2)
            dragon = Instantiate(dragonPrefab3);
        else if (dragonId == 3)
            dragon = Instantiate(dragonPrefab4);
        else if (dragonId == 4)
            dragon = Instantiate(dragonPrefab5);
        dragon.transform.SetParent(dragonRoot, false);
        dragon.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
    }
}
