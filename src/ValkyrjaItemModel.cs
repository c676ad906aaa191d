/// <summary>
/// Display data for one list entry; CanUnlock is true only when locked, a positive count is
/// required and the held count reaches it.
/// </summary>
public class ValkyrjaItemModel{

	public int ID;
	public string Title;
	public string Name;
	public bool IsLocked;
	public int UnlockItemId;
	public int UnlockItemCount;
	public int UnlockItemNum;
	public string LockCondHint;
	public int Level;
	public int Rank;
	public bool IsLineup;
	public bool CanLevelUpRankUp;
	public bool CanUnlock{
		get{ return IsLocked&&UnlockItemNum>0&&!(UnlockItemCount<UnlockItemNum);}
	}
}
