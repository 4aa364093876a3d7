/*
 * Three button image kinds with default numbering: DISABLE 0, BLUE 1, ORANGE 2.
 */
namespace Utils
{
    public enum ButtonImageType
    {
        DISABLE,
        BLUE,
        ORANGE
    }
}
