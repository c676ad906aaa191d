/*
 * Plain data for one title list entry: name, type and display flags.
 */
using UnityEngine;
using GameCore;

public class TitleListNodeModel : SelectableModel
{
    public string TitleName;
    public TitleType Type;
    public bool IsApply;
    public bool IsAvalible;
    public bool IsNotification;
}
