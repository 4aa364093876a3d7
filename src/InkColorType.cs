/// <summary>
/// Six colours with default numbering, from Black 0 to Purple 5.
/// </summary>
public enum InkColorType
{
    Black,
    Red,
    Blue,
    Orange,
    Green,
    Purple
}
