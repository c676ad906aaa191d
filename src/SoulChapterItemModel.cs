/*
 * Plain data for one soul-book chapter entry, read by its list view.
 */
using UnityEngine;

public class SoulChapterItemModel {
    public int ChpaterId;
    public string TitleName;
    public string ChapterName;
    public string IconSpriteName;
    public string Progress;
    public bool CanFillSoul;
    public bool IsFinished;
}
