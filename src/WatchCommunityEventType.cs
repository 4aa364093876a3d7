/// <summary>
/// Two event kinds with default numbering: PlayVideo 0, GoToCommunity 1.
/// </summary>
public enum WatchCommunityEventType
{
    PlayVideo,
    GoToCommunity,
}
