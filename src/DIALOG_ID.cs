/// <summary>
/// Dialog prefab names.
/// </summary>
public static class DIALOG_ID
{
    public const string ChallengeChapterCompleteDialog = "ChallengeChapterCompleteDialog";
}
