/*
 * Defines a drive message that sets a new status on map areas by id. On the wire it is
 * "type|id|status", with the status enum sent as its integer value.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class DmChangeAreaStatus : IDriveMsg {

	ObscuredInt m_id;
	MmArea.Status m_status;
	public DmChangeAreaStatus(string _msg)
	{
		m_type = DriveMsgType.AREA_STATUS_CHANGE;

		string[] str = _msg.Split('|');

		m_id = int.Parse(str[1]);
		m_status = (MmArea.Status)int.Parse(str[2]);
	}
	public DmChangeAreaStatus(int _id, MmArea.Status _status)
	{
		m_type = DriveMsgType.AREA_STATUS_CHANGE;

		m_id = _id;
		m_status = _status;
	}
	public override string GetMsg()
	{
		return ((int)m_type).ToString() + "|" + m_id.ToString() + "|" + ((int)m_status).ToString();
	}

	public override List<IAction> DoLogic()
	{
		List<IAction> list = new List<IAction>();

		// Scans the whole area list instead of stopping at the first hit, so every area with this
		// id changes. Each ChangeState call appends its actions to the shared list, which comes
		// back empty if no id matches.
		for (int i = 0; i < m_core_engine.Map.area_list.Count; i++)
		{
			R3Area r3area = m_core_engine.Map.area_list[i];
            if (r3area.id == m_id)
            {
                r3area.ChangeState(m_status, list, true);
            }
		}
		return list;
	}
}
