/*
 * How many release rounds a loaded resource outlives its last use; set from the device's memory
 * tier together with UIHandler.LIFE_TIMES.
 */
public static class ResLifeManager
{
    public static int LIFE_TIMES = 3;
}
