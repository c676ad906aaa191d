namespace NetworkFrame
{
    /// <summary>
    /// What the client sends (as JSON in "logs") when a battle ends: how long it took in seconds,
    /// the stars won and the battle's report.
    /// </summary>
    public class RiskCommitInfo
    {
        public int time;
        public int star;
        public FightReport report;
    }
}
