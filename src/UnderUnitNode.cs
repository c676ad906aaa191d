/*
 * One dungeon of the dungeon list. A dungeon can be entered once the dungeon system is open for
 * the player.
 */
using GameCore;

public class UnderUnitNode
{
    public static bool CanEnter(JDraid raid)
    {
        return raid != null && Single<UIHandler>.Instance.IsPageCheckIn("UnderPage");
    }
}
