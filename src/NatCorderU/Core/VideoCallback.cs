/*
 * Delegate receiving one string path, marked with the Doc attribute.
 */
using NatCorderU.Docs;

namespace NatCorderU.Core
{
	[Doc("VideoCallback")]
	public delegate void VideoCallback(string path);
}
