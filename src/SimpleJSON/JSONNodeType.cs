/*
 * Numbering starts at 1, so Array is 1 and None is 7.
 */
namespace SimpleJSON
{
	public enum JSONNodeType
	{
		Array = 1,
		Object,
		String,
		Number,
		NullValue,
		Boolean,
		None
	}
}
