public enum GuideType
{
    ///<summary>
    ///技能
    ///<summary/>
    Skill = 1,

    ///<summary>
    ///天赋
    ///<summary/>
    Talent,

    ///<summary>
    ///元素
    ///<summary/>
    Element,

    ///<summary>
    ///源界
    ///<summary/>
    Ambit,

    ///<summary>
    ///高级培养
    ///<summary/>
    TopLv,

    ///<summary>
    ///装备升级
    ///<summary/>
    EquipLevelUp,


    ///<summary>
    ///装备升阶
    ///<summary/>
    EquipPowerUp,


    ///<summary>
    ///装备洗练
    ///<summary/>
    EquipRandAttr,


    ///<summary>
    ///装备继承
    ///<summary/>
    EquipInhert,

    ///<summary>
    ///装备转职
    ///<summary/>
    EquipEvolve,

    ///<summary>
    ///装备镶嵌
    ///<summary/>
    GemPlug,

    ///<summary>
    ///装备合成<summary/>
    GemCombine,

    ///<summary>
    ///离线PVP<summary/>
    OfflinePvp,

    ///<summary>
    ///在线PVP<summary/>
    OnlinePvp,

    ///<summary>
    ///战场<summary/>
    BattleField,

    ///<summary>
    ///BOSS战<summary/>
    BossBattle,

    ///<summary>
    ///地下城<summary/>
    Under,

    ///<summary>
    ///公会<summary/>
    Union,

    ///<summary>
    ///公会祈祷<summary/>
    UnionPray,

    ///<summary>
    ///公会副本<summary/>
    UnionCopy,

    ///<summary>
    ///世界树<summary/>
    WorldTree,

    ///<summary>
    ///世界Boss<summary/>
    WoldBoss,

    ///<summary>
    ///却斗<summary/>
    JueDouKin,

    ///<summary>
    ///女武神<summary/>
    Valkyrja,

    ///<summary>
    ///战场<summary/>
    BattleField1,

    ///<summary>
    ///战场<summary/>
    ZhanChang,

    ///<summary>
    ///附魔功能<summary/>
    Enchant,

    ///<summary>
    ///神文培养系统<summary/>
    Rune,

    ///<summary>
    ///古代宝库<summary/>
    TreasureCave,

    ///<summary>
    ///羽翼<summary/>
    Wings,

    ///<summary>
    ///荣誉<summary/>
    Honor,

    ///<summary>
    ///世界树奖励<summary/>
    WorldTreeReward,

    ///<summary>
    ///英雄大赛（积分）
    ///<summary/>
    CLUBPOINT,

    ///<summary>
    ///转盘
    ///<summary/>
    TURNTABLE
}
