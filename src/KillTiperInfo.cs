/// <summary>
/// Pending kill banner; tick is its remaining hold in seconds, -1 until set.
/// </summary>
public class KillTiperInfo
{
	public string name;
	public int occ;
	public int kill;
	public float tick = -1f;
}
