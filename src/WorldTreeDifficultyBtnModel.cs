/*
 * Tab model that adds a selectable flag and a colour.
 */
using UnityEngine;

public class WorldTreeDifficultyBtnModel
    : TabModel
{
    public bool Selectable;
    public Color Color;
}
