/*
 * Starts the app: sets up the ad and report helpers, then picks the first scene from how the app
 * was opened. A launch from a notification goes to the matching level or challenge list, and
 * anything else goes to Home.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashController : MonoBehaviour
{
    void Awake()
    {
        var gameRecord = new GameRecord();
        // The ad slots are joined to their dispatcher events, and the report fields are read,
        // once per launch.
        VideoController.Instance.Setup();
        ReportHelper.Initiazlize();
    }

    void Start()
    {
        Input.multiTouchEnabled = false;
        // Branches are tried in order and only the first match runs; each one is skipped if its
        // Reg flag is already set.
        if(!Reg.isFromHintNotify && PlatformUtils.IsFromHintVideoNotify())
        {
            // MaxPassedLevel + 1 is the level after the last one passed.
            SceneNavigator.GotoLevelList(true, GameRecord.MaxPassedLevel + 1, false);
        }
        else if(!Reg.isFromGamePlayNotify && PlatformUtils.IsFromGamePlayNotify())
        {
            // The recommended level is offset past the tutorial levels: recommended 5 with 3
            // tutorial levels gives 8.
            var level = PlatformUtils.GetRecommendLevel() + GameRecord.TutorialLevelCount;
            SceneNavigator.GotoLevelList(true, level, false);
        }
        else if (!Reg.isFromChallengeNotify && PlatformUtils.IsFromChallengeNotify())
        {
            SceneNavigator.mIsChallenge = true;
            SceneNavigator.GotoChanllengeList(false, true);
        }
        else if (!Reg.isFromVideoCommentNotify && PlatformUtils.IsFromVideoLikeNotify())
        {
            var id = PlatformUtils.GetVideoLikeNotifyDisplayLevel();
            // An id of 0 falls back to Home; any other id is converted to a list position by
            // GetOrderById.
            if(id == 0)
            {
                SceneManager.LoadScene("Home");
            }
            else
            {
                var order = GameRecord.GetOrderById(id);
                SceneNavigator.GotoLevelList(true, order, false);
            }
             
        }
        else
        {
            SceneManager.LoadScene("Home");
        }
    }
}
