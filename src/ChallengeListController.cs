/*
 * Fills the challenge page with one cell per configured challenge, leaving out the second entry,
 * and then adds a "coming soon" entry. It then slides the page in over the transition image and
 * marks the new-challenge flag as read. Each cell shows its playing chapter and whether the
 * challenge was ever finished, and a click starts that challenge.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ChallengeListController : BasePageController
{
    [SerializeField]
    private Transform scrollContent;
    [SerializeField]
    private ChallengeCell cellPrefab;
    [SerializeField]
    private GameObject comingSoonPrefab;

    private void Start () {
        var challenges = ChallengeInfos.Instance.Challenges;
        if (challenges != null && challenges.Count > 0)
        {
            // With exactly four challenges the order is fourth, first, third. Otherwise list order
            // is kept. In both branches index 1 is never shown.
            if (challenges.Count == 4)
            {
                AddChallengeCell(challenges[3]);
                AddChallengeCell(challenges[0]);
                AddChallengeCell(challenges[2]);
            }
            else
            {
                for (int i = 0; i < challenges.Count; i++)
                {
                    if (i == 1)
                        continue;
                    var info = challenges[i];
                    AddChallengeCell(info);
                }
            }
        }
        // The "coming soon" entry is added even when no challenge exists, and it always sits after
        // the cells in scrollContent.
        Instantiate(comingSoonPrefab, scrollContent);
        SlideIn();
        // The flag is cleared once the page has been opened.
        if (CPlayerPrefs.IsChallengeNewChange())
        {
            CPlayerPrefs.SetChallengeNewChangeRead();
        }
    }

    private void AddChallengeCell(ChallengeConfig challenge)
    {
        var playingChapter = ChallengeInfos.Instance.GetPlayingChapter(challenge.id);
        var cell = Instantiate(cellPrefab, scrollContent);
        cell.SetProgress(playingChapter, ChallengeInfos.Instance.IsEverChallengeFinished(challenge.id));
        cell.SetName(challenge.name);
        // Each listener captures its own challenge's id.
        cell.GetComponent<Button>().onClick.AddListener(() => { OnChallengeClicked(challenge.id); });
    }
    private void SlideIn()
    {
        // When going forward, distance is negative, so the transition image moves left and the
        // page arrives from the right; going back mirrors this.
        int distance = SceneNavigator.mIsForward ? -Screen.width : Screen.width;
        // Without a transition canvas the page appears in place with no animation.
        if (!MoveAwayTransitionImage(distance))
            return;

        MoveIn("/Canvas/Bg", distance);
        MoveIn("/Canvas/HeadArea", distance);
        MoveIn("/Canvas/Scroll View", distance);
    }
    public void OnChallengeClicked(int challengeId)
    {
        // The challenge is started before the play time is recorded and the click event is
        // reported.
        SceneNavigator.StartChallenge(challengeId, true);
        PlatformUtils.RecordLastPlayChalllengeTime();
        PlatformUtils.ReportEvent("challenge_click", challengeId.ToString(), string.Empty);
    }
    public void OnBackClicked()
    {
        SceneNavigator.GoHome();
    }
}
