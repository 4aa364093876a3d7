/// <summary>
/// Three modes with default numbering: Boss 0, Chapter 1, Challenge 2.
/// </summary>
public enum ArcadeModeType
{
    Boss,
    Chapter,
    Challenge,
}
