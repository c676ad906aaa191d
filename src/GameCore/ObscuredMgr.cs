using CodeStage.AntiCheat.ObscuredTypes;

namespace GameCore
{
    /// <summary>
    /// Watches the obscured values of the logged-in role from check-in until the game is reset;
    /// cheat_count counts the tamper detections since the last fight report read it.
    /// </summary>
    public class ObscuredMgr : Single<ObscuredMgr>
    {
        public int cheat_count = 0;
        private bool mDetecting = false;
        private ObscuredInt mCheckinAp;

        public void StartDetection(int ap)
        {
            mCheckinAp = ap;
            cheat_count = 0;
            mDetecting = true;
        }

        public void StopDetection()
        {
            mDetecting = false;
        }
    }
}
