using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Reflection.Emit;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine stand-in and the game keep static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game anew for a test, as a launch would: an empty engine, and the game's static
/// records read again from the data folder (a new empty one for a fresh install).
/// </summary>
public static class Fresh
{
    private static readonly HashSet<Type> started = new HashSet<Type>();

    public static string Install()
    {
        var dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
        Relaunch();
        return dir;
    }

    /// <summary>Quits and launches again on the same data folder.</summary>
    public static void Relaunch()
    {
        Host.Reset();
        foreach (var type in new[] { typeof(SceneNavigator), typeof(UserStrategy), typeof(GameRecord), typeof(GameOptions),
            typeof(LanguageManager), typeof(InkColorManager), typeof(UserBehaviour) })
        {
            // A type's first start is the runtime's own. Later starts clear its static fields and
            // call its initializer again through IL, as reflection runs one only once on .NET 10.
            if (started.Add(type))
            {
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                continue;
            }
            foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!field.IsLiteral && !field.IsInitOnly)
                {
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                }
            }
            if (type.TypeInitializer != null)
            {
                var rerun = new DynamicMethod("Rerun", null, Type.EmptyTypes, typeof(Fresh).Module, true);
                var il = rerun.GetILGenerator();
                il.Emit(OpCodes.Call, type.TypeInitializer);
                il.Emit(OpCodes.Ret);
                rerun.Invoke(null, null);
            }
        }
    }
}

/// <summary>Builds the objects the game's scenes and prefabs hold, as the editor lays them out.</summary>
public static class Scene
{
    /// <summary>A new object with component T, a child of parent (a root object when parent is null).</summary>
    public static T Child<T>(GameObject parent, string name) where T : Component
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform);
        }
        return go.AddComponent<T>();
    }

    /// <summary>Fills a private [SerializeField] as the scene would.</summary>
    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    /// <summary>
    /// What the scenes keep across loads: the TransitionHelper, whose overlay prefab has a "RawImage"
    /// child, and the AudioManager; returns the AudioManager's effects source.
    /// </summary>
    public static AudioSource Kept()
    {
        var overlay = Host.Prefab("TransitionCanvas");
        Child<RawImage>(overlay, "RawImage");
        var helper = Child<TransitionHelper>(null, "TransitionHelper");
        helper.transitionPrefab = overlay;
        UnityEngine.Object.DontDestroyOnLoad(helper);
        var audio = Child<AudioManager>(null, "AudioManager");
        var source = audio.gameObject.AddComponent<AudioSource>();
        Set(audio, "soundEffect", source);
        UnityEngine.Object.DontDestroyOnLoad(audio);
        return source;
    }

    /// <summary>The Home scene's page with the parts its Start touches; the coin Text holds its CoinSetter.</summary>
    public static HomeController Home()
    {
        CPlayerPrefs.SetFirstTimePlay(false);
        var canvas = new GameObject("Canvas");
        var home = Child<HomeController>(canvas, "HomeController");
        foreach (var part in new[] { "tapToStartText", "challengeInfoText" })
        {
            Set(home, part, Child<Text>(canvas, part));
        }
        foreach (var part in new[] { "challengeButton", "shopButton", "removeAdButton" })
        {
            Set(home, part, Child<Button>(canvas, part));
        }
        foreach (var part in new[] { "badge", "challengeIcon" })
        {
            Set(home, part, Child<Image>(canvas, part));
        }
        var coins = Child<Text>(canvas, "CoinText");
        coins.gameObject.AddComponent<CoinSetter>();
        Set(home, "cointText", coins);
        return home;
    }

    static GameObject Node(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    /// <summary>The level's hint button as the editor lays it out: its animation with the flash, the bulb (holding the cost image) and the light, hidden until shown.</summary>
    public static HintButtonAnim HintButton(GameObject parent)
    {
        var hint = Child<Button>(parent, "HintButton").gameObject;
        var anim = hint.AddComponent<HintButtonAnim>();
        Set(anim, "hintButton", hint.GetComponent<RectTransform>());
        Set(anim, "flashShadow", Child<Image>(hint, "FlashShadow").gameObject);
        var bulb = Child<Image>(hint, "HintImage");
        Child<Image>(bulb.gameObject, "Image");
        Set(anim, "hintImage", bulb);
        var light = Child<Image>(hint, "LightBg");
        light.gameObject.SetActive(false);
        Set(anim, "hintButtonLightBg", light);
        return anim;
    }

    /// <summary>The level's float hint as the editor lays it out: its images, texts, click area and particle, flying to target.</summary>
    public static FloatHintAnim FloatHint(GameObject parent, RectTransform target)
    {
        var hint = Child<FloatHintAnim>(parent, "FloatHintContainer");
        hint.gameObject.AddComponent<RectTransform>();
        foreach (var part in new[] { "countDownImage", "innerImage", "lightBgImage", "hintImage", "coinImage" })
        {
            Set(hint, part, Child<Image>(hint.gameObject, part));
        }
        Set(hint, "text", Child<Text>(hint.gameObject, "Text"));
        Set(hint, "cointText", Child<Text>(hint.gameObject, "CoinText"));
        Set(hint, "container", Child<RectTransform>(hint.gameObject, "Container").gameObject);
        Set(hint, "target", target);
        Set(hint, "clickArea", Child<Button>(hint.gameObject, "ClickArea"));
        Set(hint, "particle", Child<Transform>(hint.gameObject, "Particle").gameObject);
        return hint;
    }

    /// <summary>A Level&lt;realId&gt; scene as the editor lays it out, only the parts GameController's Start and win/loss touch.</summary>
    public static void Level()
    {
        var cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        var ui = new GameObject("LevelUI");
        ui.AddComponent<Canvas>();
        ui.AddComponent<CanvasScaler>();
        var nav = Child<RectTransform>(ui, "NavBar").gameObject;
        foreach (var name in new[] { "RestartButton", "BackButton", "PauseButton", "InkButton", "RecordOffButton", "RecordButton", "EraserButton" })
        {
            Child<Button>(nav, name);
        }
        Child<Text>(GameObject.Find("LevelUI/NavBar/InkButton"), "InkText");
        Child<Button>(Node(nav, "FreeButtonContainer"), "FreeButton");
        foreach (var name in new[] { "FreeCoinGuideMaskImage", "EraserGuideMaskImage", "HintGuideMaskImage", "ShopGuideMaskImage", "NoCoinsRemind" })
        {
            Child<Image>(Child<Image>(nav, name).gameObject, "WhiteBg");
        }
        // The guide masks stay hidden until a guide shows one.
        foreach (var name in new[] { "FreeCoinGuideMaskImage", "EraserGuideMaskImage", "HintGuideMaskImage", "ShopGuideMaskImage" })
        {
            nav.transform.Find(name).gameObject.SetActive(false);
        }
        var stars = Child<StarProgress>(nav, "StarProgress");
        Set(stars, "bar", Child<Image>(stars.gameObject, "Bar"));
        Set(stars, "twoStarMark", Child<Image>(stars.gameObject, "TwoStar"));
        Set(stars, "threeStarMark", Child<Image>(stars.gameObject, "ThreeStar"));
        FloatHint(nav, (RectTransform)HintButton(nav).transform);
        Child<Text>(nav, "CoinText").gameObject.AddComponent<Button>();
        Child<Button>(ui, "SkipButton");
        var progress = Child<LevelProgressSetter>(ui, "LevelProgress");
        Set(progress, "progressImage", Child<Image>(progress.gameObject, "Bar"));
        Set(progress, "progressText", Child<Text>(progress.gameObject, "Text"));
        Child<Text>(Child<Text>(ui, "LevelInfo").gameObject, "LevelText");

        new GameObject("Painter").AddComponent<PhysicsLinePainter>();
        var level = new GameObject("Level");
        var ball = Child<Ball>(level, "Ball");
        ball.tag = "Player";
        Child<BoxCollider2D>(level, "Target").tag = "Finish";
        var controller = new GameObject("GameController").AddComponent<GameController>();
        // The ball hangs without gravity until the first line wakes it.
        controller.ballRigidbody = ball.gameObject.AddComponent<Rigidbody2D>();
        controller.ballRigidbody.gravityScale = 0;
        controller.ballCollider = ball.gameObject.AddComponent<CircleCollider2D>();
        // A challenge level's nav bar shows its title and progress; the level holds the portal the
        // ball comes in through, and a reborn point above the ball.
        Child<Text>(nav, "ChallengeTitle");
        var challengeProgress = Node(nav, "ChallengeProgress");
        for (int i = 1; i <= 5; i++)
        {
            Child<Image>(challengeProgress, "Level" + i);
        }
        if (SceneNavigator.mIsChallenge)
        {
            Child<Portal>(level, "Portal");
            var reborn = Node(level, "RebornPoint");
            reborn.transform.position = new Vector3(0, 5, 0);
            controller.ChallengeRebornPointGroup = new[] { reborn };
        }
    }

    /// <summary>
    /// A dialog prefab at Resources/Dialogs/&lt;name&gt; as the editor lays it out: the dialog class,
    /// and a child of the right type, named after the field, for each of its serialized parts.
    /// </summary>
    public static T Dialog<T>(string name) where T : global::Dialog
    {
        var prefab = Host.Prefab("Dialogs/" + name);
        var dialog = prefab.AddComponent<T>();
        foreach (var field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        {
            bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField));
            if (serialized && (field.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(field.FieldType)))
            {
                var part = new GameObject(field.Name);
                part.transform.SetParent(prefab.transform);
                field.SetValue(dialog, field.FieldType == typeof(GameObject) ? part : part.AddComponent(field.FieldType));
            }
        }
        return dialog;
    }

    /// <summary>The win page prefab: its level text and its StarArea with three full stars, an empty sprite and a particle each.</summary>
    public static void WinPage()
    {
        var prefab = Host.Prefab("Dialogs/WinPageDialog");
        var page = prefab.AddComponent<WinPageDialog>();
        Set(page, "levelText", Child<Text>(prefab, "LevelText"));
        var area = Child<StarArea>(prefab, "StarArea");
        Set(page, "starArea", area);
        Set(area, "emptySprite", Resources.Load<Sprite>("Images/ic_star_empty"));
        for (int i = 1; i <= 3; i++)
        {
            var star = Child<Image>(area.gameObject, "Star" + i);
            star.sprite = Resources.Load<Sprite>("Images/ic_star");
            Set(area, "star" + i, star);
            Set(area, "starParticle" + i, Child<ParticleSystem>(star.gameObject, "Particle"));
        }
    }

    /// <summary>A fresh install with the kept objects, in the LevelList scene; every Level scene is built on load. Returns the scenes loaded.</summary>
    public static List<string> Levels()
    {
        Fresh.Install();
        Scene.Kept();
        SceneManager.LoadScene("LevelList");
        var loaded = new List<string>();
        Host.SceneLoaded = name =>
        {
            loaded.Add(name);
            if (name.StartsWith("Level") && name != "LevelList")
            {
                Scene.Level();
            }
        };
        return loaded;
    }

    /// <summary>Loads the Splash scene, which holds the SplashController, and runs its first frame.</summary>
    public static void Splash()
    {
        Host.SceneLoaded = name =>
        {
            if (name == "Splash")
            {
                Child<SplashController>(null, "SplashController");
            }
        };
        SceneManager.LoadScene("Splash");
        Host.Frame();
    }
}
