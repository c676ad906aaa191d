/*
 * Data for one soul book monster entry: name, progress text and flags.
 */
using UnityEngine;
using GameCore;
using ResourceLoad;

public class SoulBookMonsterItemModel : SelectableModel
{
    public string Name;
    public string Progress;
    public bool IsNotified;
    public bool IsFinished;
}
