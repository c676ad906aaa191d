/// <summary>
/// The world tree's friend guideline request: the attributes of the first to clear a stage.
/// </summary>
public enum EPP : uint
{
    FriendGuidelinewtree = (uint)NetworkFrame.NetworkCmd.NC_MSG_WORLD_TREE_FIRSTKILL,
}
