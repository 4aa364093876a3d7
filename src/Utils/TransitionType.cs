/*
 * Internal enum with default numbering: SlideIn 0, SlideOut 1, FadeOutIn 2.
 */
namespace Utils
{
    internal enum TransitionType
    {
        SlideIn,
        SlideOut,
        FadeOutIn
    }
}
