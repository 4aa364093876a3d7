/*
 * Two output modes with default numbering: Compact 0, Indent 1.
 */
namespace SimpleJSON
{
	public enum JSONTextMode
	{
		Compact,
		Indent
	}
}
