/*
 * A node whose only content is a state sprite.
 */
using UnityEngine;
using GameCore;
using ResourceLoad;
using NetworkFrame;

public class PathNode : Node
{ 
    public UISprite state;
}
