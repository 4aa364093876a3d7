/// <summary>
/// Two-value enum with default numbering: LeftUp 0, Circle 1.
/// </summary>
public enum ParticleMoveType
{
    LeftUp,
    Circle
}
