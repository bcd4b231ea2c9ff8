using System;
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The battle scene ("game") as the scene file would hold it, and the prefabs the battle loads through Resources.
/// Layout in canvas units (canvas 720 x 1280 at the world origin, scaled as a camera canvas to 100 canvas units a world
/// unit; anchored units of every root are canvas units):
/// lanes at y 470/360/250/140 (row 0..3), monsters spawn at x 400 and walk left to the fences at x -240, heroes stand
/// at x -310, the 6 x 7 board (82 a cell) spans x -246..246, y -600..-26, items left (x -305), traps right (x 305).
/// </summary>
public static class GameScene
{
    [Serializable]
    class MapsFile
    {
        public DataMaps[] maps = null;
    }

    const float SpawnX = 400, FenceX = -240, BaseX = -310, MinX = 330, CanvasScale = 0.01f;
    static readonly float[] LaneY = { 470, 360, 250, 140 };

    // Prefabs the scene file references (assets outside the scene), made once per Register.
    static GameObject tile, hint, hitText;
    static GameObject[] gems, breaks, rowColumnBombs, adjacentBombs, explodes, heroBullets, dragons;
    static GameObject colorBomb;
    static Dictionary<string, GameObject> assets;

    public static void Register()
    {
        assets = new Dictionary<string, GameObject>();
        SceneManager.RegisterScene("game", BuildScene);
        var easy = Maps("maps_easy");
        var hard = Maps("maps_hard");
        var bosses = new HashSet<string>(easy.Concat(hard).Select(m => m.boss_id).Where(id => id != ""));
        var ids = easy.Concat(hard).SelectMany(m => m.waves).SelectMany(w => w.monsters).Select(m => m.id).Concat(bosses);
        foreach (var id in ids.Distinct())
            Resources.Register("monster_ingame/" + id, Monster(id, bosses.Contains(id)));
        foreach (var prefs in GamePlayerPrefs.HeroPrefs)
            Resources.Register("hero_ingame/" + prefs.id, Hero(prefs.id));

        var warning = Prefab("Pop-Warning", typeof(Image), typeof(PopWarning));
        warning.GetComponent<Image>().sprite = Art("warning");
        Set(warning.GetComponent<PopWarning>(), "warning", warning.GetComponent<Image>());
        Resources.Register("ui/Pop-Warning", warning);

        MakeBoardPrefabs();
        hitText = Prefab("HitText", typeof(HitTextScript));
        Set(hitText.GetComponent<HitTextScript>(), "uTransforms", hitText.GetComponent<RectTransform>());
        Set(hitText.GetComponent<HitTextScript>(), "txtHit", Text("HitValue", hitText.transform));
        explodes = new GameObject[4];
        heroBullets = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            explodes[i] = Bullet("Explode" + (i + 1));
            heroBullets[i] = Bullet("HeroBullet" + (i + 1));
        }
        dragons = new GameObject[5];
        for (int i = 0; i < 5; i++)
            dragons[i] = Dragon(i + 1);
    }

    static DataMaps[] Maps(string file)
    {
        return JsonUtility.FromJson<MapsFile>(Resources.Load<TextAsset>("data/" + file).text).maps;
    }

    #region prefabs
    /// <summary>Effect art: an image that its particle system would remove after playing (see EfxLife).</summary>
    static GameObject Efx(string name)
    {
        return Asset(name, typeof(Image), typeof(EfxLife));
    }

    /// <summary>A prefab with placeholder art, made once per Register and shared by every scene that names it.</summary>
    static GameObject Asset(string name, params Type[] components)
    {
        if (!assets.TryGetValue(name, out var go))
        {
            go = assets[name] = Prefab(name, components);
            go.GetComponent<Image>().sprite = Art(name);
        }
        return go;
    }

    static GameObject[] Efxs(string name, int count)
    {
        var list = new GameObject[count];
        for (int i = 0; i < count; i++)
            list[i] = Efx(name + i);
        return list;
    }

    static GameObject Bullet(string name)
    {
        return Asset(name, typeof(Image), typeof(BulletBase));
    }

    /// <summary>A monster: tagged "Monster", a trigger box for the traps, a Spine skeleton and its MonsterBase.</summary>
    static GameObject Monster(string id, bool boss)
    {
        var type = id == "250" ? typeof(TrapBox) : boss ? typeof(Boss00) : typeof(MonsterBase);
        var go = Prefab(id, typeof(BoxCollider2D), typeof(SkeletonGraphic), type);
        go.tag = "Monster";
        go.GetComponent<BoxCollider2D>().size = new Vector2(80, 100);
        if (boss)
        {
            var b = go.GetComponent<Boss00>();
            Set(b, "bulletPoint1", At(Go("BulletPoint1", go.transform).transform, -40, 20));
            Set(b, "bulletPoint2", At(Go("BulletPoint2", go.transform).transform, -40, 60));
            Set(b, "bulletPrefab1", Bullet("BossBullet1"));
            Set(b, "bulletPrefab2", Bullet("BossBullet2"));
            Set(b, "efxSkillPrefab", Efx("BossSkill1"));
            Set(b, "efxSkillPrefab2", Efx("BossSkill2"));
            Set(b, "efxSkillPrefab3", Efx("BossSkill3"));
            Set(b, "efxSummon", Efx("BossSummon"));
        }
        return go;
    }

    /// <summary>A hero: the HeroObject subclass named one below the id's number (n5 -> HeroS4), its skeleton and attack point.</summary>
    static GameObject Hero(string id)
    {
        var type = typeof(HeroObject).Assembly.GetType("HeroS" + (int.Parse(id.Substring(1)) - 1)) ?? typeof(HeroObject);
        var go = Prefab(id, typeof(SkeletonGraphic), type);
        var hero = (HeroObject)go.GetComponent(type);
        hero.animator = go.GetComponent<SkeletonGraphic>();
        hero.atkPoint = At(Go("AtkPoint", go.transform).transform, 40, 30);
        hero.efxSkillPrefab = Efx("EfxHeroSkill");
        return go;
    }

    static GameObject Dragon(int n)
    {
        var type = typeof(DragonBase).Assembly.GetType("Dragon" + n);
        var go = Prefab("Dragon" + n, typeof(SkeletonGraphic), type);
        var dragon = go.GetComponent(type);
        Set(dragon, "animator", go.GetComponent<SkeletonGraphic>());
        Set(dragon, "bulletPoint1", At(Go("BulletPoint1", go.transform).transform, 0, -40));
        Set(dragon, "bulletPoint2", At(Go("BulletPoint2", go.transform).transform, 0, -80));
        for (int i = 1; i <= 3; i++)
            Set(dragon, "efxSkillPrefab" + i, Efx("Dragon" + n + "Skill" + i));
        return go;
    }

    static GameObject PiecePrefab(string name, MatchValue value, Type type)
    {
        var go = Prefab(name, typeof(Image), type);
        go.GetComponent<Image>().sprite = Art(name);
        var piece = (Piece)go.GetComponent(type);
        piece.matchValue = value;
        return go;
    }

    static GameObject BombPrefab(string name, MatchValue value, BombType bombType)
    {
        var go = PiecePrefab(name, value, typeof(Bomb));
        go.GetComponent<Bomb>().bombType = bombType;
        return go;
    }

    /// <summary>
    /// Gems follow MatchValue: gem i and the bombs at index i have (int)matchValue i. Gems Gem01..Gem06 (gem_num is at
    /// most 6), breakables Gem09..Gem12; bombs for every colour, since an opened breakable matches like a gem.
    /// </summary>
    static void MakeBoardPrefabs()
    {
        tile = Asset("Tile", typeof(Image), typeof(Tile));
        hint = Asset("Hint", typeof(Image));
        gems = new GameObject[6];
        breaks = new GameObject[4];
        rowColumnBombs = new GameObject[(int)MatchValue.None];
        adjacentBombs = new GameObject[(int)MatchValue.None];
        for (int i = 0; i < (int)MatchValue.None; i++)
        {
            var value = (MatchValue)i;
            if (i < 6)
                gems[i] = PiecePrefab(value.ToString(), value, typeof(Piece));
            if (i >= (int)MatchValue.Gem09)
            {
                breaks[i - 8] = PiecePrefab(value + "Block", value, typeof(Piece));
                breaks[i - 8].GetComponent<Piece>().pieceType = Piece.PieceType.Breakable;
            }
            rowColumnBombs[i] = BombPrefab("RowColumnBomb" + value, value, BombType.RowAndColumn);
            adjacentBombs[i] = BombPrefab("AdjacentBomb" + value, value, BombType.Adjacent);
        }
        colorBomb = BombPrefab("ColorBomb", MatchValue.None, BombType.Color);
    }

    static GameObject Trap(string name, Type type)
    {
        if (assets.ContainsKey(name))
            return assets[name];
        var go = Asset(name, typeof(Image), typeof(SimpleAnimator), typeof(BoxCollider2D), type);
        go.GetComponent<BoxCollider2D>().size = new Vector2(60, 60);
        Set(go.GetComponent(type), "animator", go.GetComponent<SimpleAnimator>());
        return go;
    }

    /// <summary>The picked-up trap flying to its button: art only.</summary>
    static GameObject Icon(string name)
    {
        return Asset(name, typeof(Image));
    }
    #endregion

    #region scene
    static void BuildScene()
    {
        var gmGo = new GameObject("GameManager");
        var gm = gmGo.AddComponent<GameManager>();
        var uiGo = new GameObject("UIManager");
        var ui = uiGo.AddComponent<UIManager>();

        var canvas = Add<Canvas>("Canvas", null);
        var c = canvas.transform;
        c.localScale = new Vector3(CanvasScale, CanvasScale, CanvasScale);
        var bgRoot = Img("Background", c).transform;
        var gameRoot = Go("GameRoot", c).transform;
        var lands = new Transform[4];
        for (int i = 0; i < 4; i++)
            lands[i] = Go("Land" + (i + 1), gameRoot).transform;
        var trapRoot = Go("TrapRoot", gameRoot).transform;
        var anchorLeft = At(Go("AnchorMiddleLeft", gameRoot).transform, FenceX, 300);
        var anchorMinX = At(Go("AnchorMinX", gameRoot).transform, MinX, 300);
        var efxSkillPosition = At(Go("EfxSkillPosition", gameRoot).transform, 0, 300);

        // Per lane (row r at LaneY[r]): hero base r and the fence r, its parent carrying EfxFence.
        var bases = new RectTransform[4];
        var heroes = new HeroBase[4];
        var fences = new RectTransform[4];
        for (int i = 0; i < 4; i++)
        {
            var slot = typeof(HeroBase).Assembly.GetType("HeroSlot" + (i + 1));
            var baseGo = Go("Base" + (i + 1), gameRoot, slot);
            At(baseGo.transform, BaseX, LaneY[i]);
            bases[i] = baseGo.GetComponent<RectTransform>();
            heroes[i] = (HeroBase)baseGo.GetComponent(slot);
            Set(heroes[i], "bulletPrefab", heroBullets[i]);
            var fence = Go("Fence" + (i + 1), gameRoot, typeof(EfxFence));
            At(fence.transform, FenceX, LaneY[i]);
            fences[i] = Img("FenceBar" + (i + 1), fence.transform).GetComponent<RectTransform>();
        }

        var board = Go("Board", gameRoot, typeof(Board)).GetComponent<Board>();
        At(board, -246, -600);
        var tiles = Go("Tiles", board.transform).transform;
        var pieces = Go("Pieces", board.transform).transform;
        var selected = Img("Selected", board.transform).GetComponent<RectTransform>();
        selected.gameObject.SetActive(false);
        Set(board, "GM", gm);
        Set(board, "tilesParent", tiles);
        Set(board, "piecesParent", pieces);
        Set(board, "rtSelected", selected);
        Set(board, "hintPrefab", hint);
        Set(board, "tileNormalPrefab", tile);
        Set(board, "tileBreakPrefab", tile);
        Set(board, "m_GemPiecePrefabs", gems);
        Set(board, "m_BreakPiecePrefabs", breaks);
        Set(board, "m_RowAndColumnBombPrefabs", rowColumnBombs);
        Set(board, "m_AdjacentBombPrefabs", adjacentBombs);
        Set(board, "colorBombPrefab", colorBomb);
        Set(board, "efxFirePrefab", Efx("EfxFire"));
        Set(board, "efxDarkPrefab", Efx("EfxDark"));
        Set(board, "efxCirleLight", Efx("EfxCircleLight"));
        Set(board, "efxVerticalLightPrefab", Efx("EfxVerticalLight"));
        Set(board, "efxHorizontalLightPrefab", Efx("EfxHorizontalLight"));
        board.efxBreakSoilPrefab = Efx("EfxBreakSoil");
        board.efxBreakStonePrefab = Efx("EfxBreakStone");
        // A breakable that cracks open shows the plain sprite named like its MatchValue.
        board.pieceSprites = new PieceSprite[4];
        for (int i = 0; i < 4; i++)
            board.pieceSprites[i] = new PieceSprite { name = "Gem" + (9 + i), sprite = Art("Gem" + (9 + i)) };
        board.startingPieces = new Board.StartingObject[0];

        var root = Go("Root", c).transform;
        var efxAttackRoot = Go("EfxAttackRoot", c).transform;
        var efxHitHp = Go("EfxHitHp", c).transform;
        var dragonRoot = At(Go("DragonRoot", c).transform, 0, 300);
        var uiRoot = Go("UIRoot", c).transform;

        // HUD
        var dragonButtons = new UIDragonButton[5];
        for (int i = 0; i < 5; i++)
        {
            var button = Btn("dragonButton" + (i + 1), uiRoot);
            At(button, -240 + 120 * i, 40);
            var dragonButton = button.gameObject.AddComponent<UIDragonButton>();
            Set(dragonButton, "id", i);
            Set(dragonButton, "button", button);
            Set(dragonButton, "filled", Img("filled", button.transform));
            Set(dragonButton, "imgDragon", button.GetComponent<Image>());
            Set(dragonButton, "spriteDragon0", Art("dragon" + i + "_off"));
            Set(dragonButton, "spriteDragon1", Art("dragon" + i + "_on"));
            button.gameObject.SetActive(false);
            dragonButtons[i] = dragonButton;
        }
        At(Btn("btnPause", uiRoot, ui, "OnClickPause"), -320, 600);
        var slider = At(Add<Slider>("sliderWave", uiRoot), 0, 600);
        var txtWave = Text("txtWave", slider.transform);
        var txtCoin = At(Text("txtCoin", uiRoot), 200, 600);
        var txtDiamond = At(Text("txtDiamond", uiRoot), 300, 600);
        var bloodBar = At(Img("bloodBar", uiRoot), 0, 540).gameObject.AddComponent<BloodBarScript>();
        Set(bloodBar, "filled", Img("filled", bloodBar.transform));
        Set(bloodBar, "lerpSpeed", 5f);
        var shield = At(Img("shield", uiRoot), -200, 540);
        var txtShield = Text("txtShield", shield.transform);
        var egg = At(Img("imgEgg", uiRoot), -300, 540);
        var txtCombo = At(Text("txtCombo", uiRoot), 0, 80);
        var nextWave = At(Btn("nextWave", uiRoot, ui, "HideNextWave"), 0, 300).GetComponent<Image>();
        var timer = Go("uiTimerNextWave", nextWave.transform).GetComponent<RectTransform>();
        var timerFill = Img("imgFillTimerNextWave", timer);
        nextWave.gameObject.SetActive(false);

        var energy = Item("Energy", uiRoot, ui, "OnClickEnergy", -100);
        var refresh = Item("Refresh", uiRoot, ui, "OnClickRefreshBoard", -220);
        var bomb = Item("Bomb", uiRoot, ui, "OnClickBomb", -340);
        var search = Item("Search", uiRoot, ui, "OnClickSearch", -460);
        var trapClamp = TrapButton("trapButton1", uiRoot, ui, -100);
        var trapMushroom = TrapButton("trapButton2", uiRoot, ui, -220);
        var trapThorn = TrapButton("trapButton3", uiRoot, ui, -340);

        // Popups: scene objects hidden by their CanvasGroup.
        var pause = SharedPopups.Pop<PopPause>("PopPause", c, out var pauseRoot);
        Set(pause, "btnMusic", At(Btn("btnMusic", pauseRoot), 0, 100));
        Set(pause, "btnSound", At(Btn("btnSound", pauseRoot), 0, 0));
        Set(pause, "btnClose", At(Btn("btnClose", pauseRoot), 250, 300));
        Set(pause, "btnBack", At(Btn("btnBack", pauseRoot), -150, -200));
        Set(pause, "btnRestart", At(Btn("btnRestart", pauseRoot), 0, -200));
        Set(pause, "btnResume", At(Btn("btnResume", pauseRoot), 150, -200));
        Set(pause, "musicThumbUPos", Img("musicThumbUPos", pauseRoot.Find("btnMusic")).GetComponent<RectTransform>());
        Set(pause, "soundThumbUPos", Img("soundThumbUPos", pauseRoot.Find("btnSound")).GetComponent<RectTransform>());
        Set(pause, "imgFillMusic", Img("imgFillMusic", pauseRoot.Find("btnMusic")));
        Set(pause, "imgFillSound", Img("imgFillSound", pauseRoot.Find("btnSound")));
        Set(pause, "spriteOn", Art("switch_on"));
        Set(pause, "spriteOff", Art("switch_off"));

        var lose = SharedPopups.Pop<PopLose>("PopLose", c, out var loseRoot);
        Set(lose, "btnBack", At(Btn("btnBack", loseRoot), -150, -200));
        Set(lose, "btnReplay", At(Btn("btnReplay", loseRoot), 0, -200));
        Set(lose, "btnUp", At(Btn("btnUp", loseRoot), 150, -200));

        var victory = SharedPopups.Pop<PopVictory>("PopVictory", c, out var victoryRoot);
        Set(victory, "skeletonRoot", At(Go("skeletonRoot", victoryRoot).transform, 0, 100));
        Set(victory, "btnCapture", At(Btn("btnCapture", victoryRoot), -120, -200));
        Set(victory, "btnRelease", At(Btn("btnRelease", victoryRoot), 120, -200));
        Set(victory, "txtName", At(Text("txtName", victoryRoot), 0, 250));

        var win = SharedPopups.Pop<PopWin>("PopWin", c, out var winRoot);
        Set(win, "btnNext", At(Btn("btnNext", winRoot), 150, -200));
        Set(win, "btnReplay", At(Btn("btnReplay", winRoot), 0, -200));
        Set(win, "btnBack", At(Btn("btnBack", winRoot), -150, -200));
        for (int i = 1; i <= 3; i++)
            Set(win, "star" + i, At(Img("star" + i, winRoot), -200 + 100 * i, 150).gameObject);

        // GameManager (all serialized fields, as the inspector holds them)
        Set(gm, "board", board);
        Set(gm, "canvas", canvas);
        Set(gm, "root", root);
        Set(gm, "gameRoot", gameRoot);
        Set(gm, "bgRoot", bgRoot);
        Set(gm, "uiRoot", uiRoot);
        Set(gm, "dragonRoot", dragonRoot);
        Set(gm, "trapRoot", trapRoot);
        for (int i = 0; i < 4; i++)
            Set(gm, "rootLand" + (i + 1), lands[i]);
        Set(gm, "efxHitHp", efxHitHp);
        Set(gm, "efxAttackRoot", efxAttackRoot);
        gm.anchorMiddleLeft = anchorLeft;
        gm.anchorMinX = anchorMinX;
        gm.efxSkillPosition = efxSkillPosition;
        Set(gm, "rtBases", bases);
        Set(gm, "rtFences", fences);
        for (int i = 0; i < 5; i++)
        {
            Set(gm, "dragonButton" + (i + 1), dragonButtons[i]);
            Set(gm, "dragonPrefab" + (i + 1), dragons[i]);
        }
        Set(gm, "dataMaps", Maps("maps_easy"));
        Set(gm, "dataHardMaps", Maps("maps_hard"));
        Set(gm, "explodePrefabs", explodes);
        Set(gm, "efxFenceAttackedPrefab", Efx("EfxFenceAttacked"));
        Set(gm, "efxHitTextPrefab", hitText);
        Set(gm, "efxIncreaseHpPrefab", Efx("EfxIncreaseHp"));
        Set(gm, "efxShieldPrefab", Efx("EfxShield"));
        Set(gm, "efxMoonlight", Efx("EfxMoonlight"));
        Set(gm, "efxFires", Efxs("EfxFire", 4));
        Set(gm, "efxSnows", Efxs("EfxSnow", 4));
        Set(gm, "efxThunders", Efxs("EfxThunder", 4));
        Set(gm, "efxWinds", Efxs("EfxWind", 4));
        Set(gm, "clampTrapPrefab", Trap("TrapClamp", typeof(TrapClamp)));
        Set(gm, "mushroomTrapPrefab", Trap("TrapMushroom", typeof(TrapMushroom)));
        Set(gm, "thornTrapPrefab", Trap("TrapThorn", typeof(TrapThorn)));
        Set(gm, "clampTrapDynamicPrefab", Icon("TrapClampItem"));
        Set(gm, "mushroomTrapDynamicPrefab", Icon("TrapMushroomItem"));
        Set(gm, "thornTrapDynamicPrefab", Icon("TrapThornItem"));
        Set(gm, "heroes", heroes);
        Set(gm, "spawnX", SpawnX);
        Set(gm, "spawnY", LaneY.ToArray());

        // UIManager
        Set(ui, "gm", gm);
        Set(ui, "board", board);
        Set(ui, "bloodScript", bloodBar);
        Set(ui, "rootCanvas", c);
        Set(ui, "popPause", pause.gameObject);
        Set(ui, "popLose", lose.gameObject);
        Set(ui, "popWin", win.gameObject);
        Set(ui, "popVictory", victory.gameObject);
        ui.bloodBarBoss1 = Art("blood_boss1");
        ui.bloodBarBoss2 = Art("blood_boss2");
        Set(ui, "imgEgg", egg);
        Set(ui, "imgBomb", bomb.GetComponent<Image>());
        Set(ui, "imgMaskEnergy", energy.transform.GetChild(1).GetComponent<Image>());
        Set(ui, "imgMaskRefresh", refresh.transform.GetChild(1).GetComponent<Image>());
        Set(ui, "imgMaskBomb", bomb.transform.GetChild(1).GetComponent<Image>());
        Set(ui, "imgMaskSearch", search.transform.GetChild(1).GetComponent<Image>());
        Set(ui, "sliderWave", slider);
        Set(ui, "txtCoin", txtCoin);
        Set(ui, "txtDiamond", txtDiamond);
        Set(ui, "txtShield", txtShield);
        Set(ui, "txtCombo", txtCombo);
        Set(ui, "txtWave", txtWave);
        Set(ui, "txtSearchNumber", search.transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>());
        Set(ui, "txtBombNumber", bomb.transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>());
        Set(ui, "txtRefreshNumber", refresh.transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>());
        Set(ui, "txtEnergyNumber", energy.transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>());
        Set(ui, "nextWave", nextWave);
        Set(ui, "uiTimerNextWave", timer);
        Set(ui, "imgFillTimerNextWave", timerFill);
        for (int i = 0; i < 5; i++)
            Set(ui, "dragonButton" + (i + 1), dragonButtons[i].gameObject);
        Set(ui, "trapButton1", trapClamp);
        Set(ui, "trapButton2", trapMushroom);
        Set(ui, "trapButton3", trapThorn);
        Set(ui, "spriteEggs", Arts("egg", 5));
    }

    /// <summary>An item button btn{item}: child 0 its count txt{item}Number, child 1 its cooldown mask imgMask{item} (hidden, full).</summary>
    static Button Item(string item, Transform parent, UIManager ui, string method, float y)
    {
        var button = At(Btn("btn" + item, parent, ui, method), -305, y);
        Text("txt" + item + "Number", button.transform);
        var mask = Img("imgMask" + item, button.transform);
        mask.fillAmount = 1;
        mask.gameObject.SetActive(false);
        return button;
    }

    /// <summary>A trap button: child 0 the "xN" badge, whose child 0 is the text.</summary>
    static GameObject TrapButton(string name, Transform parent, UIManager ui, float y)
    {
        var button = At(Btn(name, parent, ui, "OnClickTrapButton"), 305, y);
        var badge = Img("badge", button.transform);
        Text("txtCount", badge.transform);
        badge.gameObject.SetActive(false);
        return button.gameObject;
    }
    #endregion
}

/// <summary>
/// The effect art's own lifetime: in the real prefabs a particle system or animation removes the effect once it
/// has played. Nothing in the game's code destroys these effects.
/// </summary>
public class EfxLife : MonoBehaviour
{
    float time;

    void Update()
    {
        time += Time.deltaTime;
        if (time >= 1f)
            Destroy(gameObject);
    }
}
