/*
 * Sends the owner back to its area position at double its static speed, mapping the position's x
 * and z to X and Y.
 */
using UnityEngine;

// 使用MoveToMapPosBySpeed代替
public class ReturnOrigPositionAction : MoveToMapPosBySpeedAction
{	
	public override void OnStart()
	{
		MoveSpeed = AiMember.Value.Owner.GetStaticSpeedValue() * 2;
		
		X = AiMember.Value.Owner.GetAreaPos().x;
		Y = AiMember.Value.Owner.GetAreaPos().z;
		
	}

}
