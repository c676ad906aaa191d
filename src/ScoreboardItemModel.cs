using System;


/// <summary>
/// 列表条目的数据模型.
/// </summary>
public class ScoreboardItemModel : NetworkFrame.ChallengerInfo
{
    /// <summary>
    /// 条目类型
    /// 0.等级.
    /// </summary>
    public int Type;
}
