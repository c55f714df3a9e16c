/// <summary>
/// Hero skill slots; the values index skill levels and HeroData.heroSkills.
/// </summary>
public enum TOWER_SKILL_TYPE
{
    FIRST = 0,
    SECOND,
    THIRD,
    FOURTH,
    FIFTH
}
