/// <summary>
/// One hero skill from Datas/herodata. Each array has one entry per skill level 1..3, read at
/// level - 1.
/// </summary>
[System.Serializable]
public class HeroSkill
{
	// Skill points needed to buy each level.
	public int[] points;
	public float[] value;
	// Cooldown of each level, in seconds.
	public float[] timeSpawn;
}
