/*
 * Checks how GameRecord turns level_config.json into chapters, levels and challenges. It also
 * checks how finished levels, stars, coins and chapter unlocks are saved and read back after
 * Fresh.Relaunch. Levels are addressed by their 1-based play order, which the record maps to
 * config ids, and Finish is how tests move progress forward. The UI tests build dialogs and the
 * level list page by hand, filling their serialized fields by reflection with Wire, then call the
 * entry points the game uses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ProgressTests
{
    // Level config

    [Fact]
    public void TheRecordTakesChapterOrderStarLimitsAndChallengesFromTheConfigFile()
    {
        Fresh.Install();
        // The config is read from the Resources folder beside the assembly under test, so the
        // asserts compare against the file the record loaded.
        var path = Path.Combine(Path.GetDirectoryName(typeof(GameRecord).Assembly.Location), "Resources/Config/level_config.json");
        var root = JsonDocument.Parse(File.ReadAllText(path)).RootElement;
        var limits = root.GetProperty("levels").EnumerateArray().ToDictionary(l => l.GetProperty("id").GetInt32(), l => l.GetProperty("star_config"));
        // order counts levels from 1 across all chapters, i walks ChapterInfos in the file's
        // chapter order, and tutorial sums the level counts of tutorial chapters.
        int order = 1, tutorial = 0, i = 0;
        foreach (var chapter in root.GetProperty("chapters").EnumerateArray())
        {
            var info = GameRecord.ChapterInfos[i++];
            Assert.Equal(chapter.GetProperty("id").GetInt32(), info.id);
            Assert.Equal(order, info.startLevel);
            Assert.Equal(chapter.GetProperty("unlock_next_condition").GetInt32(), info.UnlockNextChapterStarNum);
            Assert.Equal(chapter.GetProperty("name").GetString() == "Tutorial", info.IsTutorial);
            tutorial += info.IsTutorial ? info.LevelCount : 0;
            foreach (var id in chapter.GetProperty("levels").EnumerateArray().Select(l => l.GetInt32()))
            {
                // Play order and config id are separate numberings, and the record maps each into
                // the other; chapter and star-limit lookups take the order.
                Assert.Equal(id, GameRecord.GetRealLevelId(order));
                Assert.Equal(order, GameRecord.GetOrderById(id));
                Assert.Same(info, GameRecord.GetChapterByLevel(order));
                // Index 1 of a level's star_config is its two-star ink limit and index 2 its
                // three-star limit.
                Assert.Equal(limits[id][1].GetInt32(), GameRecord.GetLevelInfo(order).TwoStarInk);
                Assert.Equal(limits[id][2].GetInt32(), GameRecord.GetLevelInfo(order).ThreeStarInk);
                order++;
            }
        }
        Assert.Equal(tutorial, GameRecord.TutorialLevelCount);
        Assert.True(GameRecord.IsTutorialLevel(tutorial) && !GameRecord.IsTutorialLevel(tutorial + 1));
        // Display numbers restart after the tutorial: order tutorial + 2 is shown as level 2.
        Assert.Equal(2, GameRecord.GetDisplayLevel(tutorial + 2));

        var challenges = root.GetProperty("challenge_config").EnumerateArray().ToList();
        Assert.Equal(challenges.Count, ChallengeInfos.Instance.challenges.Count);
        foreach (var c in challenges)
        {
            var config = ChallengeInfos.Instance.GetChallengeConfig(c.GetProperty("id").GetInt32());
            Assert.Equal(c.GetProperty("name").GetString(), config.name);
            Assert.Equal(c.GetProperty("name_prefix").GetString(), config.namePrefix);
            Assert.Equal(c.GetProperty("level_count_per_chapter").GetInt32(), config.levelCountPerChapter);
            Assert.Equal(c.GetProperty("max_revive_count_per_chapter").GetInt32(), config.maxReviveCountPerChapter);
            Assert.Equal(c.GetProperty("levels").EnumerateArray().Select(l => l.GetInt32()), config.levels);
        }
    }

    [Fact]
    public void ALevelWithoutThreeStarEntriesGetsTheFixedLimits()
    {
        Fresh.Install();
        foreach (var text in new[] { "{\"id\": 7}", "{\"id\": 7, \"star_config\": [3000, 1500]}" })
        {
            var info = LevelInfo.ParseLevelInfo(JSON.Parse(text));
            // The second text has indexes 0 and 1 only, yet the two-star limit is 2000, not 1500,
            // because both fixed limits apply whenever the three-star entry is missing.
            Assert.Equal((7, 2000, 1000), (info.Id, info.TwoStarInk, info.ThreeStarInk));
        }
    }

    // Finish a level

    [Fact]
    public void AFinishedLevelRaisesTheRecordAndALaunchReadsItBack()
    {
        Fresh.Install();
        int starEvents = 0;
        Reg.OnStarCountChanged.AddListener(() => starEvents++);
        // Each of the first three finishes raises a level's best, so each announces a star change.
        Finish(6, 2);
        Finish(13, 3);
        Finish(14, 1);
        Assert.Equal(3, starEvents);
        // A worse result for level 6 raises no event and keeps its best of 2 stars.
        Finish(6, 1);
        Assert.Equal(3, starEvents);
        Assert.Equal(2, GameRecord.StarInfo.GetLevelStar(6));
        Assert.Equal(14, GameRecord.MaxPassedLevel);

        Fresh.Relaunch();
        Assert.Equal(14, GameRecord.MaxPassedLevel);
        // The level after the highest passed one, 15, is available, and CurrentLevel comes back as
        // 6 because the last Finish set it.
        Assert.Equal(15, GameRecord.MaxAvailableLevel);
        Assert.Equal(6, GameRecord.CurrentLevel);
        Assert.Equal(new[] { 2, 0, 3, 1 }, new[] { 6, 7, 13, 14 }.Select(GameRecord.StarInfo.GetLevelStar));
        // The first chapter's count is three times TutorialLevelCount even though none of its
        // levels was finished here. The second chapter sums 2 + 3 from levels 6 and 13, and the
        // third holds the 1 star of level 14.
        Assert.Equal(new[] { 3 * GameRecord.TutorialLevelCount, 5, 1 }, GameRecord.ChapterInfos.Select(c => c.Star));
    }

    [Fact]
    public void AnUnreadableProgressFileIsRebuiltWithThreeStarsUpToTheMaxPassedLevel()
    {
        var dir = Fresh.Install();
        Finish(6, 1);
        // The saved progress file is overwritten so the relaunch cannot parse it.
        File.WriteAllText(dir + GameRecord.progressFileName, "not a record");
        Fresh.Relaunch();
        // Every level up to the max passed one, here 6, is rebuilt with three stars despite the 1
        // star it earned, while level 7 stays at zero.
        Assert.Equal(3, GameRecord.StarInfo.GetLevelStar(6));
        Assert.Equal(0, GameRecord.StarInfo.GetLevelStar(7));
        Assert.Equal(3, GameRecord.ChapterInfos[1].Star);
    }

    // Chapters

    [Fact]
    public void TheNextChapterUnlocksOnlyWhenTheLastLevelIsPassedWithEnoughStars()
    {
        Fresh.Install();
        var first = GameRecord.ChapterInfos[1];
        var next = GameRecord.ChapterInfos[2];
        Assert.False(first.IsLocked);
        Assert.True(next.IsLocked);
        // Three stars on all but the last level already meet the next chapter's star threshold.
        for (int order = first.startLevel; order < first.GetLastLevel(); order++)
        {
            Finish(order, 3);
        }
        Assert.Equal(3 * (first.LevelCount - 1), first.Star);
        Assert.True(first.Star >= first.UnlockNextChapterStarNum);
        // Enough stars alone do not unlock the next chapter while its last level is unpassed, and
        // the level after it reports locked.
        Assert.True(next.IsLocked);
        GameRecord.CurrentLevel = first.GetLastLevel();
        Assert.False(GameRecord.IsNextLevelUnlocked());

        // Passing the last level, even with one star, unlocks the next chapter because the
        // threshold is already met.
        Finish(first.GetLastLevel(), 1);
        Assert.Equal(0, next.Star);
        Assert.True(first.IsPassed);
        Assert.False(next.IsLocked);
        Assert.True(GameRecord.IsNextLevelUnlocked());
    }

    [Fact]
    public void UnlockChapterDialogSellsTheMissingStarsForCoins()
    {
        Fresh.Install();
        var first = GameRecord.ChapterInfos[1];
        var next = GameRecord.ChapterInfos[2];
        Scene.Kept();
        Wire(Host.Prefab("Dialogs/UnlockChapterDialog").AddComponent<UnlockChapterDialog>(),
            "dialogContainer", "okButton", "coinButton", "missingStarText", "coinText", "messageText");
        var shop = Wire(Host.Prefab("Dialogs/ShopDialog").AddComponent<ShopDialog>(), "dialogContainer", "scrollContent", "closeButton",
            "supplyAmoutCommon", "supplyVideoButton", "supplyVideoText", "videoIconImage", "videoLoadingImage", "shopItemPrefab");
        // The shop builds its cells from this item prefab, so the prefab's own fields are wired
        // too.
        Wire(Field<ShopItem>(shop, "shopItemPrefab"), "inkText", "buyButton", "freeButton");

        // Every level passed with 1 star: 10 stars missing, the price stops at 1500.
        for (int order = first.startLevel; order <= first.GetLastLevel(); order++)
        {
            Finish(order, 1);
        }
        var dialog = Show(first);
        Assert.Equal("1500", Field<Text>(dialog, "coinText").text);
        // Without enough coins the click opens the shop instead: the balance stays at HINT_COST,
        // the unlock dialog stays open and the chapter stays locked.
        dialog.OnCoinButtonClick();
        Assert.Equal(GameRecord.HINT_COST, GameRecord.CoinsVolume);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<ShopDialog>());
        Assert.False(UnlockChapterDialog.isClosed);
        Assert.True(next.IsLocked);

        // With 2 stars each, 2 are missing: 800 coins.
        for (int order = first.startLevel; order <= first.GetLastLevel(); order++)
        {
            Finish(order, 2);
        }
        dialog = Show(first);
        Assert.Equal("800", Field<Text>(dialog, "coinText").text);
        // The balance is topped up to exactly the 800 price, so paying leaves 0.
        GameRecord.AddCoins(800 - GameRecord.CoinsVolume);
        dialog.OnCoinButtonClick();
        Assert.Equal(0, GameRecord.CoinsVolume);
        Assert.True(UnlockChapterDialog.isClosed);
        Assert.False(next.IsLocked);
        // Paying also moves the current level to the unlocked chapter's first level, and the
        // coins, the unlock and that level all survive a relaunch.
        Assert.Equal(next.startLevel, GameRecord.CurrentLevel);

        Fresh.Relaunch();
        Assert.Equal(0, GameRecord.CoinsVolume);
        Assert.False(GameRecord.ChapterInfos[2].IsLocked);
        Assert.Equal(next.startLevel, GameRecord.CurrentLevel);
    }

    [Fact]
    public void TheLevelListMarksPassedLevelsAndRecyclesItsCellsOnAFastScrollUp()
    {
        Fresh.Install();
        Scene.Kept();
        Finish(6, 2);
        Finish(7, 3);
        LevelListController page = null;
        // The page is built in the scene-load callback, so it exists once the unfaded route below
        // has loaded LevelList.
        Host.SceneLoaded = name => page = LevelList();
        SceneNavigator.GotoLevelList(true, 6, false);
        Host.Run(0.1f);
        var cells = UnityEngine.Object.FindObjectsOfType<LevelElementContainer>();
        Assert.True(cells[0].Element.passedImage.activeSelf);

        // A fling from the last row to the top: the rows shown before and after do not meet.
        page.scrollRect.content.anchoredPosition = new Vector2(0, 2448);
        // OnValueChanged is called by hand because nothing scrolls here; at this offset the same
        // cell shows a level that is not passed.
        page.OnValueChanged(Vector2.zero);
        Assert.False(cells[6].Element.passedImage.activeSelf);
        page.scrollRect.content.anchoredPosition = Vector2.zero;
        page.OnValueChanged(Vector2.zero);
        // Back at the top, the element of the row scrolled past is released. The 600-high viewport
        // lies inside one 762-high row, so only that row's two elements remain.
        Assert.Null(cells[6].Element);
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<LevelElement>().Length);
        Assert.True(cells[1].Element.passedImage.activeSelf);
    }

    // Coins

    [Fact]
    public void CoinsAddedAndSpentAreSavedAndAnnounced()
    {
        Fresh.Install();
        var start = GameRecord.CoinsVolume;
        var seen = new List<int>();
        Reg.OnCoinCountChanged.AddListener(() => seen.Add(GameRecord.CoinsVolume));
        GameRecord.AddCoins(300);
        // Each add and each spend is announced once, and the listener sees the balance after the
        // change.
        GameRecord.CostCoins(120);
        Assert.Equal(new[] { start + 300, start + 180 }, seen);
        Fresh.Relaunch();
        Assert.Equal(start + 180, GameRecord.CoinsVolume);

        // A win pays the percent of its chapter's base that its stars gain over the best before.
        GameRecord.CurrentLevel = 7;
        Assert.Equal(60, GameRecord.GetRewardCoins(3));
        // Finish moves CurrentLevel to 6, so the second reward is priced for level 6 against its
        // best of 1 star.
        Finish(6, 1);
        Assert.Equal(45, GameRecord.GetRewardCoins(3));
    }

    /// <summary>A won level as GameController.GameOver records it.</summary>
    static void Finish(int order, int stars)
    {
        GameRecord.CurrentLevel = order;
        GameRecord.StarInfo.UpdateStarInfo(order, stars);
        GameRecord.Win(order);
    }

    /// <summary>As LevelListController opens it for a chapter whose levels are all passed.</summary>
    static UnlockChapterDialog Show(ChapterInfo chapter)
    {
        // The missing-star count is the chapter's unlock threshold minus its current stars.
        var context = new UnlockChapterDialogContext(chapter, chapter.UnlockNextChapterStarNum - chapter.Star, true);
        return (UnlockChapterDialog)DialogUtil.ShowDialogWithContext("UnlockChapterDialog", context);
    }

    /// <summary>
    /// The LevelList scene's page as the editor lays it out: a scroll view 600 high whose content
    /// holds a two-column grid of cells 400 wide, 40 apart (Start makes rows 762 high on the
    /// 1080x1920 screen), and the container and element prefabs.
    /// </summary>
    static LevelListController LevelList()
    {
        var canvas = new GameObject("Canvas");
        var page = Wire(Scene.Child<LevelListController>(canvas, "LevelList"), "titleText", "normalChapterText",
            "nextChapterButton", "nextChapterText", "chapterTitle", "starProgress", "levelProgress");
        page.progressGroup = Scene.Child<RectTransform>(canvas, "ProgressGroup").gameObject;
        page.chapterTitleBg = Scene.Child<RectTransform>(canvas, "ChapterTitleBg").gameObject;
        page.comingSoonPrefab = Host.Prefab("Prefabs/ComingSoon");
        page.scrollRect = Scene.Child<ScrollRect>(canvas, "Scroll View");
        page.scrollRect.viewport = Scene.Child<RectTransform>(page.scrollRect.gameObject, "Viewport");
        page.scrollRect.viewport.sizeDelta = new Vector2(1000, 600);
        page.gridLayoutGroup = Scene.Child<GridLayoutGroup>(page.scrollRect.viewport.gameObject, "Content");
        // The cell height is left at 0, and the page's Start sets the row height.
        page.gridLayoutGroup.cellSize = new Vector2(400, 0);
        page.gridLayoutGroup.spacing = new Vector2(0, 40);
        page.scrollRect.content = (RectTransform)page.gridLayoutGroup.transform;
        page.scrollContent = page.gridLayoutGroup.transform;
        page.containerPrefab = Host.Prefab("Prefabs/LevelElementContainer").AddComponent<LevelElementContainer>();
        var element = page.levelElementPrefab = Host.Prefab("Prefabs/LevelElement").AddComponent<LevelElement>();
        element.gameObject.AddComponent<RectTransform>();
        Wire(element, "levelText", "screenshotImage", "gameCenter", "star1", "star2", "star3");
        element.passedImage = Scene.Child<Image>(element.gameObject, "PassedImage").gameObject;
        element.lockedImage = Scene.Child<Image>(element.gameObject, "LockedImage").gameObject;
        element.starFill = Resources.Load<Sprite>("Images/ic_star");
        element.starEmpty = Resources.Load<Sprite>("Images/ic_star_empty");
        return page;
    }

    /// <summary>Gives the named serialized fields child objects of their type, as a prefab would.</summary>
    static T Wire<T>(T owner, params string[] names) where T : Component
    {
        foreach (var name in names)
        {
            // The lookup uses T, not the owner's runtime type, and includes non-public fields, but
            // it does not find private fields declared on a base class of T.
            var field = typeof(T).GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var child = new GameObject(name);
            child.transform.SetParent(owner.transform);
            var value = child.AddComponent(field.FieldType);
            // Selectable fields such as Button also get an Image on the same child.
            if (value is Selectable)
            {
                child.AddComponent<Image>();
            }
            field.SetValue(owner, value);
        }
        return owner;
    }

    static T Field<T>(object owner, string name)
    {
        // Unlike Wire, this looks the field up on the owner's runtime type, and the value must
        // cast to T.
        return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(owner);
    }
}
