using System.Collections.Concurrent;

namespace Calrara.Fx.Caching
{
    /// <summary>
    /// The keys refreshed in one session (scope); calls from parallel tasks of the scope are safe.
    /// </summary>
    internal class SessionCacheStateManager : ISessionCacheStateManager
    {
        private readonly ConcurrentDictionary<string, bool> _keys = new();

        public bool ContainsKey(string cacheKey)
        {
            return _keys.ContainsKey(cacheKey);
        }

        public void EnsureKey(string cacheKey)
        {
            _keys.TryAdd(cacheKey, true);
        }
    }
}
