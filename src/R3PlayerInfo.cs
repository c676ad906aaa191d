using System.Collections.Generic;

/// <summary>
/// The two sides of a fight as the engine is given them.
/// </summary>
public class R3PlayerInfo
{
    public List<R3HeroInfo> left_hero_list = new List<R3HeroInfo>();
    public List<R3HeroInfo> right_hero_list = new List<R3HeroInfo>();
}
