/*
 * Holds event name strings, each equal to its field name, for milestones such as career selection,
 * role creation and leveling up.
 */
using System;

public static class GameEvent
{
    public static String CLAUSES_START = "CLAUSES_START";
    public static String CLAUSES_END = "CLAUSES_END";

    public static String SELECT_CAREER = "SELECT_CAREER";
    public static String NAMING = "NAMING";
    public static String CREATE_ROLE = "CREATE_ROLE";


    public static String JUMP_GUIDE = "JUMP_GUIDE";
    public static String LEVEL_UP = "LEVEL_UP";
}
