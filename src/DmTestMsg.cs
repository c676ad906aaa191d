/*
 * Test message made of a type and the public m_info string. The parsing constructor ignores its
 * input, so m_info keeps whatever a caller assigns. GetMsg appends m_info, and a null value adds
 * nothing. DoLogic and Reback both return null.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class DmTestMsg : IDriveMsg 
{
    public string m_info;

    public DmTestMsg(string _msg) {
        m_type = DriveMsgType.TEST_MSG;
    }

    public DmTestMsg() {
        m_type = DriveMsgType.TEST_MSG;
    }

    public override string GetMsg() {
        return ((int)m_type).ToString() + "|" + m_info;
    }

    public override List<IAction> DoLogic() {
        return null;
    }

    public override List<IAction> Reback(float _time){
        Debug.LogWarning("DmtestMsg Reback!");
        return null;
    }
}
