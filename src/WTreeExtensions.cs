/*
 * Takes the last four digits of a record id as its stage number, so 20015 gives 15.
 */
using UnityEngine;

public static class WTreeExtensions
{
    public static int StageId(this JDwtree data)
    {
        return data.id % 10000;
    }
}
