using CodeStage.AntiCheat.ObscuredTypes;
using GameCore;
using GameCore.Resource;
using NetworkFrame;
using System.Security.Cryptography;
using UnityEngine;
using DataStructure;
using GameCore.Guide;

public class PVEPlayModePage : PlayModePage
{
    [UIComponent("ContentSprite")]
    public SpriteAutoResize Resizer;

    public override void RefreshView()
    {
        base.RefreshView();
    }
}
