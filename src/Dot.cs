/*
 * Fills the dot only for nodes whose index is below curIndex.
 */
using UnityEngine;

public class Dot : Node
{
	public UISprite dot;

	public UISprite slot;

	public void UpdateState(int curIndex)
	{
		this.dot.enabled = (base.NodeIndex < curIndex);
	}
}
