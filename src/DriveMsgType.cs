/// <summary>
/// 驱动信息列别
/// </summary>
public enum DriveMsgType
{
    CLOSE_TO = 1,        //靠近
    SELECT_TARGET,       //选中目标
    ATTACK_TARGET,       //攻击目标
    USE_SKILL,           //使用技能
    USE_SKILL_SIM,       //使用技能（简）
    USE_TALENT_SKILL,    //使用天赋技能
    EDIT_SET_POS,        //设置位置
    PLAYER_STATE_CHANGE,  //人物状态变化
    BEGIN_MOVE,           //开始移动
    KEEP_MOVE,            //保持移动
    FINISH_MOVE,          //完成移动
    EDIT_USE_SKILL,        //使用技能（编辑器）
    CHANGE_ROT,            //旋转
    EDIT_BORN_SPRITE,
    USE_GOD,               //使用神
    CANCEL_ACTION,         //取消行动
    HP_CHANGE,              //血量变化
    DO_SPEC,                 //特写镜头
    UPDATE_SCORE,             //更新战场排行
    TAKE_RES,                 //拾取资源
    AREA_STATUS_CHANGE,       //区域状态变化
    DO_PUSH_BUFFER,           //推动Buffer
    SYNC,                     //同步数据
    SYNC_POS,                 //同步位置
    GAME_OVER,                //游戏结束
    RESET_FIGHT,              //重置游戏
    CALL_RESET,               //请求重置游戏
    REBORN,                   //重生
    AI_ROTATE,                //AI控制的角色旋转
    AI_SUICIDE,               //自杀
    AI_TALK,                  //说话
    AI_REMOVE_EFFECT,         //移除Buffer
    AI_ADD_EFFECT,            //添加Buff
    AI_MOVE,                  //移动
    AI_USE_SKILL,             //使用技能
    AI_BOSS_ALERT,            //血池警告
    AI_CHANGE_STATE,          //AI状态转移
    AI_OPEN_TASK,             //开启任务
    AI_CLOSE_TASK,            //关闭任务
    AI_AWAKE,                 //任务唤醒
    TEST_MSG,

    SPEAK,
    NEW_TEST_MSG,
    KILL_TIP,
    FIND_DOG,
    AI_RESET_STATUS,          //AI状态重置
}
