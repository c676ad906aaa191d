/// <summary>
/// System open ids of the systems the fold menu marks as new when they open (SystemOpen table).
/// </summary>
public enum NewSystemId
{
    传承 = 101,
    机甲 = 102,
    徽章 = 103,
    绝学 = 104,
    贵族 = 105,
    大富翁 = 106,
    乐团 = 107,
    功法 = 108,
    武魂 = 109,
    血脉 = 110,
    炼金术 = 111,
    神魔 = 112,
    图腾 = 113,
    宗教 = 114,
    羁绊 = 115,
    石碑 = 116,
    谕旨 = 117,
}
