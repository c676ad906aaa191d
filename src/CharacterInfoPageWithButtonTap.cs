/// <summary>
/// The tabs of the character info page; each id is also the index of the panel it shows (base info
/// stands beside the equipment panel).
/// </summary>
public enum CharacterInfoPageWithButtonTap
{
    BASE = 0,
    TALENT = 1,
    SKILL = 2,
    GEM = 3,
    TOP = 4,
    ATTRBUTE = 5,
    RUNE = 6,
}
