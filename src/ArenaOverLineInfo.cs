/*
 * Holds one participant's result data, which the result rows and hero panels read to fill their
 * labels and sprites.
 */
using UnityEngine;

public class ArenaOverLineInfo
{
    public string name;
    public string info;
    public int level;
    public int kill;
    public int score;
    public int change;
    public int zhiye;
    public int head_frame;
    public bool win;
}
