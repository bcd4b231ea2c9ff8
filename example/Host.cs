using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part: boots the game as a fresh process would, steps the frame loop and runs typed commands.
/// </summary>
public static class Host
{
    public const float Frame = 1f / 30f;

    /// <summary>Set by the quit command, which closes the app as a device does.</summary>
    public static bool Quit;

    public static void Boot(string persistentDataPath, int seed)
    {
        Engine.Reset();
        Application.persistentDataPath = persistentDataPath;
        ResetStatics(typeof(GameManager).Assembly.GetTypes());
        // The plug-ins' own state (an ad fetched, the store's pay switch, the active social platform) is per process too.
        var plugins = new[] { "Heyzap", "Facebook.Unity", "GooglePlayGames", "UnityEngine.Purchasing" };
        ResetStatics(typeof(Engine).Assembly.GetTypes().Where(t => t == typeof(Social) || plugins.Any(n => (t.Namespace ?? "").StartsWith(n))));
        UnityEngine.Random.InitState(seed);
        Quit = false;
        Prefabs.Register();
        MenuScene.Register();
        LevelScene.Register();
        MapScene.Register();
        GameScene.Register();
        SceneManager.LoadScene("menu");
        Engine.Step(Frame);
    }

    /// <summary>Static fields back to their defaults, then each type initializer again: the state of a fresh process.</summary>
    static void ResetStatics(IEnumerable<Type> all)
    {
        var types = all.Where(t => !t.ContainsGenericParameters).ToList();
        foreach (var type in types)
            foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!field.IsLiteral && !field.IsInitOnly)
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
        // ConstructorInfo.Invoke does not run a type initializer twice, so it is called from a small dynamic method.
        foreach (var type in types.Where(t => t.TypeInitializer != null))
        {
            var method = new DynamicMethod("cctor", null, Type.EmptyTypes, type, true);
            var il = method.GetILGenerator();
            il.Emit(OpCodes.Call, type.TypeInitializer);
            il.Emit(OpCodes.Ret);
            method.Invoke(null, null);
        }
    }

    public static void Wait(float seconds)
    {
        for (int i = 0, n = Mathf.RoundToInt(seconds / Frame); i < n; i++)
            Engine.Step(Frame);
    }

    /// <summary>Runs one typed command and returns what it printed (the game's own console output included).</summary>
    public static string Run(string command)
    {
        var parts = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
            return "";
        var output = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            var result = Execute(parts[0], parts.Skip(1).ToArray());
            if (result != "")
                printed.WriteLine(result);
        }
        catch (Exception e)
        {
            printed.WriteLine("error: " + e);
        }
        finally
        {
            Console.SetOut(output);
        }
        return printed.ToString();
    }

    static string Execute(string verb, string[] a)
    {
        int I(int i) => int.Parse(a[i]);
        switch (verb)
        {
            case "show": return Show(a.Length > 0 ? string.Join(" ", a) : null);
            case "board": return ShowBoard();
            case "click": return Click(string.Join(" ", a));
            case "tap": return Covered() ? "the screen is covered" : Press(() => EventSystem.PointerClick(TileAt(I(0), I(1))));
            case "swap":
                return Covered() ? "the screen is covered" : Press(() =>
                {
                    var from = TileAt(I(0), I(1));
                    EventSystem.PointerDown(from);
                    EventSystem.PointerEnter(TileAt(I(2), I(3)));
                    EventSystem.PointerUp(from);
                });
            case "touch":
                return Press(() =>
                {
                    Input.mousePosition = new Vector3(I(0), I(1), 0);
                    Input.SetMouseButton(0, true);
                    EventSystem.current.pointerOverUI = Covered();
                });
            case "release": return Press(() => Input.SetMouseButton(0, false));
            case "wait": Wait(float.Parse(a[0], System.Globalization.CultureInfo.InvariantCulture)); return "";
            case "seed": UnityEngine.Random.InitState(I(0)); return "";
            case "scene": return SceneManager.GetActiveScene().name;
            case "quit": Quit = true; Engine.Quit(); return "";
            default: return "unknown command: " + verb;
        }
    }

    /// <summary>An open popup that blocks raycasts covers the screen: a pointer is then over UI and reaches no tile.</summary>
    static bool Covered()
    {
        return OnScreen().Any(v => v.go.GetComponent<CanvasGroup>() is CanvasGroup g && g.blocksRaycasts);
    }

    /// <summary>An input happens, then one frame passes so the game sees it.</summary>
    static string Press(Action action)
    {
        action();
        Engine.Step(Frame);
        return "";
    }

    #region Objects on screen
    /// <summary>Active objects in creation order, depth first, skipping popups hidden by their CanvasGroup.</summary>
    static IEnumerable<(GameObject go, int depth)> Visible(Transform t, int depth)
    {
        var group = t.GetComponent<CanvasGroup>();
        if (!t.gameObject.activeInHierarchy || group != null && group.alpha <= 0)
            yield break;
        yield return (t.gameObject, depth);
        for (int i = 0; i < t.childCount; i++)
            foreach (var c in Visible(t.GetChild(i), depth + 1))
                yield return c;
    }

    static IEnumerable<(GameObject go, int depth)> OnScreen()
    {
        return Engine.Roots.ToList().SelectMany(r => Visible(r.transform, 0));
    }

    static bool Named(GameObject go, string name)
    {
        return go.name == name || go.name == name + "(Clone)";
    }

    static string Show(string name)
    {
        var text = new StringBuilder();
        int under = -1;
        foreach (var (go, depth) in OnScreen())
        {
            if (under >= 0 && depth <= under)
                break;
            if (name != null && under < 0)
            {
                if (!Named(go, name))
                    continue;
                under = depth;
            }
            text.Append(' ', 2 * (depth - Math.Max(under, 0))).Append(go.name).AppendLine(Describe(go));
        }
        return text.Length == 0 ? "nothing named " + name : text.ToString().TrimEnd();
    }

    static string Describe(GameObject go)
    {
        var s = new StringBuilder();
        var label = go.GetComponent<TMP_Text>();
        if (label != null)
            s.Append(" \"").Append(label.text).Append('"');
        var image = go.GetComponent<Image>();
        if (image != null && image.sprite != null && image.sprite.name != go.name)
            s.Append(" [").Append(image.sprite.name).Append(']');
        if (image != null && image.fillAmount < 1)
            s.Append(" fill=").Append(image.fillAmount.ToString("0.##"));
        var sprite = go.GetComponent<SpriteRenderer>();
        if (sprite != null && sprite.sprite != null && sprite.sprite.name != go.name)
            s.Append(" [").Append(sprite.sprite.name).Append(']');
        var slider = go.GetComponent<Slider>();
        if (slider != null)
            s.Append(" slider=").Append(slider.value.ToString("0.##")).Append('/').Append(slider.maxValue.ToString("0.##"));
        var button = go.GetComponent<Button>();
        if (button != null)
            s.Append(button.interactable ? " (button)" : " (button, off)");
        var box = go.GetComponent<BoxCollider>();
        var camera = Camera.main;
        if (box != null && box.enabled && camera != null)
        {
            var p = go.transform.position - camera.transform.position;
            var w = 2 * camera.orthographicSize * camera.aspect;
            s.Append(" touch ").Append(Mathf.RoundToInt((p.x / w + 0.5f) * Screen.width)).Append(' ')
                .Append(Mathf.RoundToInt((p.y / (2 * camera.orthographicSize) + 0.5f) * Screen.height));
        }
        return s.ToString();
    }

    static string Click(string name)
    {
        var button = OnScreen().Select(v => v.go).Where(go => Named(go, name))
            .Select(go => go.GetComponent<Button>()).LastOrDefault(b => b != null && b.interactable);
        if (button == null)
            return "no active button named " + name;
        button.onClick.Invoke();
        Engine.Step(Frame);
        return "";
    }
    #endregion

    #region Board
    static Board Board()
    {
        var board = UnityEngine.Object.FindObjectOfType<Board>();
        if (board == null)
            throw new InvalidOperationException("no board in scene " + SceneManager.GetActiveScene().name);
        return board;
    }

    static GameObject TileAt(int x, int y)
    {
        return Board().GetTiles()[x, y].gameObject;
    }

    static string ShowBoard()
    {
        var pieces = (Piece[,])typeof(Board).GetField("m_Pieces", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Board());
        var text = new StringBuilder();
        for (int y = pieces.GetLength(1) - 1; y >= 0; y--)
        {
            text.Append(y).Append(':');
            for (int x = 0; x < pieces.GetLength(0); x++)
            {
                var piece = pieces[x, y];
                var bomb = piece == null ? null : piece.GetComponent<Bomb>();
                text.Append(' ').Append(piece == null ? "." : bomb != null ? "*" + bomb.bombType : piece.matchValue.ToString());
            }
            text.AppendLine();
        }
        return text.ToString().TrimEnd();
    }
    #endregion
}
