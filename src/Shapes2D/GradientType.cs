/*
 * Three gradient kinds with default numbering: Linear 0, Cylindrical 1, Radial 2.
 */
namespace Shapes2D
{
	public enum GradientType
	{
		Linear,
		Cylindrical,
		Radial
	}
}
