/*
 * Custom is 0; presets then run Triangle 1 through Arrow 12.
 */
namespace Shapes2D
{
	public enum PolygonPreset
	{
		Custom,
		Triangle,
		Diamond,
		Pentagon,
		Hexagon,
		Heptagon,
		Octagon,
		Nonagon,
		Decagon,
		Hendecagon,
		Dodecagon,
		Star,
		Arrow
	}
}
