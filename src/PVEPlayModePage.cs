/*
 * PlayModePage variant carrying a background resizer that PlayModePage.RefreshView calls after
 * laying out the grid.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using GameCore;
using NetworkFrame;
using System.Security.Cryptography;
using UnityEngine;

public class PVEPlayModePage : PlayModePage
{
    [UIComponent("ContentSprite")]
    public SpriteAutoResize Resizer;

    public override void RefreshView()
    {
        base.RefreshView();
    }
}
