/*
 * The property identifiers a coder's SetCoderProperties takes (ICoder.cs). No caller here names one
 * of them yet, so the enum holds none.
 */
namespace SevenZip
{
	public enum CoderPropID
	{
	}
}
