/*
 * Names of the game-wide events sent through EventManager (sent by their ToString()).
 */
namespace GameCore
{
    public enum EVENTTYPE
    {
        INPUT_BLOCK,
        SWITCH_DAY,
        SWITCH_PAGE,
        SWITCH_WAITER,
        TIME_SECOND_UPDATE,
    }
}
