/*
 * Holds the constructor's three arguments unchanged in public fields; nothing is checked or
 * computed.
 */
using UnityEngine;

//
// 位置同步信息：精灵、目标位置、是否强制
//
public class SyncPosInfo
{
    public CoreSprite sprite;
    public Vector3 pos;
    public bool force;

    public SyncPosInfo(CoreSprite _sprite, Vector3 _pos, bool _force)
    {
        sprite = _sprite;
        pos = _pos;
        force = _force;
    }
}
