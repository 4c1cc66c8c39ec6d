/// <summary>
/// Names shared by monster data and code. Skeleton names equal the MonsterData.skeleton strings.
/// </summary>
public static class MonsterInfo
{
	public enum Skeletons { Zilla, Kong, Mutant }
}
