/*
 * Data shared between a skill's effects; SkillEffectMove reads BombPos as the SPEC_POINT
 * destination.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class SkillShareData
{

    public ObscuredInt skill_id;
    public ObscuredInt lv;
    public JDNSkillSub skill_data;
    public Vector3 FirstHitPos;
    public Vector3 BombPos;
    public Vector3 OrnPos;
    public Vector3 OrnDir;
    public ObscuredBool HasHit = false;//是否触发谓词

}
