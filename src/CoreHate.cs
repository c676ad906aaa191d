/// <summary>
/// A unit's hate towards one opponent (pooled): the opponent and the hate gathered against it,
/// which fades with time.
/// </summary>
public class CoreHate
{
    /// <summary>
    /// Hate gathered against one opponent; each second takes FadeRate of it away.
    /// </summary>
    public class HateValue
    {
        public const float FadeRate = 0.05f;
        private float mHate;

        public void AddHate(float hate)
        {
            mHate += hate;
        }

        public void Update(float time)
        {
            mHate -= mHate * FadeRate * time;
        }

        public int GetHate()
        {
            return (int)mHate;
        }

        public void Reset()
        {
            mHate = 0f;
        }
    }

    public CoreSprite target;
    public HateValue hates = new HateValue();

    public void Reset()
    {
        target = null;
        hates.Reset();
    }
}
