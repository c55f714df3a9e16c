// Stand-in for the PathologicalGames PoolManager package: the global table of spawn pools by name.
namespace PathologicalGames
{
    /// <summary>
    /// Holds every live SpawnPool, keyed by pool name.
    /// </summary>
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }
}
