/*
 * Eight fill kinds with default numbering, from None 0 to Texture 7.
 */
using System.Runtime.CompilerServices;
namespace Shapes2D
{
	public enum FillType
	{
		None,
		MatchOutlineColor,
		SolidColor,
		Gradient,
		Grid,
		CheckerBoard,
		Stripes,
		Texture
	}
}
