/*
 * Collects non-monster sprites, the user's fight value and tamper detections since the previous
 * report.
 */
using UnityEngine;
using System.Collections.Generic;


public class FightReport {

	public int ap;
	public List<FrPlayerInfo> player_list = new List<FrPlayerInfo>();
	public int cheat;

	public FightReport() {
	}


	public static FightReport MakeReport(CoreEngine _core) {
		FightReport rep = new FightReport();

		// A null engine yields an empty player list, but ap and cheat are still filled.
		if (_core != null) {
			for (int i=0; i<_core.GetSpriteList().Count; i++) {
				CoreSprite s = _core.GetSpriteList()[i];

				if (s.GetRawInfo().m_type != SpriteType.MONSTER) {
					rep.player_list.Add(s.GetFrPlayerInfo());
				}
			}
		}

		rep.ap = BasicHelper.CalculateFightValue (GameCore.GameInfo.UserInfo);
		rep.cheat = Single<GameCore.ObscuredMgr>.Instance.cheat_count;
		// Reset after reading, so each report counts only new detections.
		Single<GameCore.ObscuredMgr>.Instance.cheat_count = 0;
		return rep;
	}

}
