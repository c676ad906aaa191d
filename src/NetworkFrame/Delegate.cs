/*
 * Declares NetworkCallback, handed a uint message id and the message object.
 */
using CodeStage.AntiCheat.ObscuredTypes;

namespace NetworkFrame
{
	public delegate void NetworkCallback(uint msgId, object msg);
}
