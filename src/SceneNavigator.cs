/*
 * Central static navigation between scenes. Every entry point returns early while a transition
 * overlay exists, so a tap during an animation is ignored rather than queued. Before loading, the
 * methods store the navigation direction, target level, hint request and challenge state in static
 * fields that outlive the scene change. Animated paths go through TransitionHelper, and
 * non-animated paths call SceneManager.LoadScene directly.
 */
using System;
using Dispatch;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneNavigator
{
    /// <summary>
    /// Written only by the three-argument GotoLevelList, from its targetLevel argument.
    /// </summary>
    public static int mTargetLevel = 1;
    public static bool mIsRefresh;
    public static bool mIsForward;
    public static bool mShowHint;
    public static bool mIsChallenge;
    /// <summary>
    /// A value of -1 means no reborn index. GotoChallenge resets it to -1, and RefreshChallenge
    /// sets it to the index it is given.
    /// </summary>
    public static int mChallengeRebornIndex = -1;

    public static void GoHome()
    {
        if (TransitionHelper.Instance.IsTransitionAnimating())
        {
            return;
        }
        mIsForward = false;
        TransitionHelper.Instance.DoTransition("Home", false);
    }

    public static void GotoLevelList(bool forward, int targetLevel)
    {
        if (TransitionHelper.Instance.IsTransitionAnimating())
        {
            return;
        }
        // Stores the level as the current level, then calls the overload, which also stores it as
        // mTargetLevel and always animates.
        GameRecord.CurrentLevel = targetLevel;
        GotoLevelList(forward, targetLevel, true);
    }

    /// <summary>
    /// With isAnim false the scene loads directly and no overlay object is created, so
    /// IsTransitionAnimating stays false during that load.
    /// </summary>
    public static void GotoLevelList(bool forward, int targetLevel, bool isAnim)
    {
        if (TransitionHelper.Instance.IsTransitionAnimating())
        {
            return;
        }
        mIsForward = forward;
        mTargetLevel = targetLevel;
        if (isAnim)
        {
            TransitionHelper.Instance.DoTransition("LevelList", forward);
        }
        else
        {
            SceneManager.LoadScene("LevelList");
        }
    }

    public static void GotoChapterList(bool forward)
    {
        if (TransitionHelper.Instance.IsTransitionAnimating())
        {
            return;
        }
        GotoChapterList(forward, true);
    }

    public static void GotoChapterList(bool forward, bool isAinm)
    {
        if (TransitionHelper.Instance.IsTransitionAnimating())
        {
            return;
        }
        // Sets the direction before loading, whether or not the load is animated.
        mIsForward = forward;
        if (isAinm)
        {
            TransitionHelper.Instance.DoTransition("ChapterList", forward);
        }
        else
        {
            SceneManager.LoadScene("ChapterList");
        }
    }

    public static void GotoSettings(bool forward)
    {
        if (TransitionHelper.Instance.IsTransitionAnimating())
        {
            return;
        }
        // Unlike the other entry points, this leaves mIsForward unchanged.
        TransitionHelper.Instance.DoTransition("Settings", forward);
    }

    public static void GotoLevel(int level, bool animated = true)
    {
        if (TransitionHelper.Instance.IsTransitionAnimating())
        {
            return;
        }
        mIsForward = true;
        // Out-of-range levels fall back to the first level. For example, 0 or MaxLevelCount + 1
        // both become 1.
        if (level > GameRecord.MaxLevelCount || level < 1)
        {
            level = 1;
        }
        GameRecord.CurrentLevel = level;
        // Saves the current level before the load starts, so the record already holds the new
        // level when the scene changes.
        GameRecord.Save();

        if (animated)
        {
            // The scene name comes from GetRealLevelId, not from the raw level number.
            TransitionHelper.Instance.DoTransition("Level" + GameRecord.GetRealLevelId(level));
        }
        else
        {
            SceneManager.LoadScene("Level" + GameRecord.GetRealLevelId(level));
        }
    }

    /// <summary>
    /// Unlike GotoLevel, this neither range-checks nor saves the level. It only sets the hint flag
    /// and reloads the level scene with animation.
    /// </summary>
    public static void RefreshLevel(int level, bool refreshWithShowHint = false)
    {
        if (TransitionHelper.Instance.IsTransitionAnimating())
        {
            return;
        }
        mIsForward = true;
        mShowHint = refreshWithShowHint;
        TransitionHelper.Instance.DoTransition("Level" + GameRecord.GetRealLevelId(level));
    }

    public static void GoBack()
    {
        if (TransitionHelper.Instance.IsTransitionAnimating())
        {
            return;
        }
        mIsForward = false;
        // Chooses the destination from the active scene. LevelList goes home in challenge mode and
        // to the chapter list otherwise. ChapterList and Settings go home. Every other scene
        // clears the video recording flag and then goes home in challenge mode or back to the
        // level list otherwise.
        var curScene = SceneManager.GetActiveScene();
        if (curScene.name.Equals("LevelList"))
        {
            if (mIsChallenge)
            {
                GoHome();
            }
            else
            {
                GotoChapterList(false);
            }
        }
        else if (curScene.name.Equals("ChapterList") || curScene.name.Equals("Settings"))
        {
            GoHome();
        }
        else
        {
            Reg.videoRecordStatus = false;
            if (mIsChallenge)
            {
                GoHome();
            }
            else
            {
                // mIsForward was set to false above, so this passes forward as false along with
                // the stored current level.
                GotoLevelList(mIsForward, GameRecord.CurrentLevel);
            }
        }
    }

    //================Challenge==============

    public static void GotoChanllengeList(bool forward = true, bool animated = true)
    {
        if (TransitionHelper.Instance.IsTransitionAnimating())
        {
            return;
        }
        // Enters challenge mode. GoBack then routes to Home instead of the level and chapter
        // lists.
        mIsChallenge = true;
        mIsForward = forward;
        if (animated)
        {
            TransitionHelper.Instance.DoTransition("ChallengeList", forward);
        }
        else
        {
            SceneManager.LoadScene("ChallengeList");
        }
    }

    public static void StartChallenge(int challengeId, bool animated = true)
    {
        if (TransitionHelper.Instance.IsTransitionAnimating())
        {
            return;
        }
        // Prepares the challenge state first, because GotoChallenge reads currentLevelId from it
        // to pick the scene.
        ChallengeInfos.Instance.StartChallenge(challengeId);
        GotoChallenge(animated);
    }

    public static void ReStartChallenge(bool animated = true)
    {
        if (TransitionHelper.Instance.IsTransitionAnimating())
        {
            return;
        }
        ChallengeInfos.Instance.Restart();
        GotoChallenge(animated);
    }

    public static void GotoChallenge(bool animated = true)
    {
        if (TransitionHelper.Instance.IsTransitionAnimating())
        {
            return;
        }
        mIsChallenge = true;
        mIsForward = true;
        // A fresh start clears any reborn index left by RefreshChallenge.
        mChallengeRebornIndex = -1;
        var curLevelId = ChallengeInfos.Instance.currentLevelId;
        if (animated)
        {
            TransitionHelper.Instance.DoTransition("Level" + curLevelId);
        }
        else
        {
            SceneManager.LoadScene("Level" + curLevelId);
        }
    }

    public static void RefreshChallenge(int levelId, int rebornIndex, bool animated = true)
    {
        if (TransitionHelper.Instance.IsTransitionAnimating())
        {
            return;
        }
        mIsChallenge = true;
        // Reloads a given challenge level and stores which reborn index to use.
        mChallengeRebornIndex = rebornIndex;
        mIsForward = true;
        if (animated)
        {
            TransitionHelper.Instance.DoTransition("Level" + levelId);
        }
        else
        {
            SceneManager.LoadScene("Level" + levelId);
        }
    }
}
