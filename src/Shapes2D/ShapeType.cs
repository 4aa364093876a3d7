/*
 * Five shape kinds with default numbering, from Ellipse 0 to Path 4.
 */
namespace Shapes2D
{
	public enum ShapeType
	{
		Ellipse,
		Polygon,
		Rectangle,
		Triangle,
        Path
    }
}
