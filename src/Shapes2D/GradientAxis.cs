/*
 * Two axes with default numbering: Horizontal 0, Vertical 1.
 */
namespace Shapes2D
{
	public enum GradientAxis
	{
		Horizontal,
		Vertical
	}
}
