/*
 * Gathers small UI enums for tabs, panel motion, power display, award units, rune pages, menus and
 * states, camera spots, scoreboards, sell pages, system buttons, talent nodes and titles. Each
 * starts at zero, so an unset field holds its first member.
 */
using System;

public enum NormalTabType
{
    Item = 0,
    Equip,
    Rune,
}

public enum PanelMoveType
{
    Linear = 0,
    Spring,
}

public enum PowerUIMode
{
    FLOW = 0,
    POINT,
}

public enum RiskFastAwardUnitMode
{
    AWARD = 0,
    TAIL,
    EXTERN,
}

/// <summary>
/// Internal, so only this assembly can name it; Default is 2.
/// </summary>
internal enum RuneInfoPagePos
{
    Left = 0,
    Right,
    Default,
}

public enum RuneMenuItemType
{
    Plug = 0,
    LevelUp,
}

public enum RuneState
{
    Locked = 0,
    Actived,
    Deactived,
}

public enum SceneCameraPosType
{
    Lobby = 0,
    Inventory,
    Equip,
    Star,
}

public enum ScoreboardType
{
    Level = 0,
    FightValue,
    Achievement,
    Union,
}

public enum SellPageModeType
{
    Sell = 0,
    Use,
}

public enum SystemButton
{
    SwitchAccount = 0,
    AccountSettings,
    FAQ,
    Conversation,
}

public enum TalentNodeStyle
{
    Border = 0,
    Simple,
    Player,
    NoTalent,
}

/// <summary>
/// Both is 3, the bitwise OR of Attribute at 1 and Presenation at 2, though the enum carries no
/// Flags attribute.
/// </summary>
public enum TitleType
{
    None = 0,
    Attribute,
    Presenation,
    Both,
}

public enum TrainMenuItemType
{
    TopLevel = 0,
    Ambit,
    Element,
    Skill,
    Talent,
}

public enum WingsMenuItemType
{
    Illusion = 0,
    Train,
}
