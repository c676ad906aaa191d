/*
 * Per-stage state record, which RiskPage creates for stages with positive values.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class StageState
{
	public int id;
}
