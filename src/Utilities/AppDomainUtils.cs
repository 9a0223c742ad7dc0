/*
 * Collects every type from the application's own assemblies, after loading any non-framework
 * assembly that an already loaded one references. The result is built once behind a lock and kept
 * in a static field. Each read of AllTypes hands out a new list, so callers cannot change the
 * cached one. Framework assemblies are recognized only by their name prefix.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Calrara.Fx.Utilities
{
    public class AppDomainUtils
    {
        static List<Type> _types = null;
        static object _lock = new();
        public static List<Type> AllTypes
        {
            get
            {
                // Double-checked lock: the outer test skips locking once the cache is set, and the
                // inner test stops two threads that both saw null from building it twice. If
                // building throws, _types stays null and the next read tries again.
                if (_types == null)
                {
                    lock (_lock)
                    {
                        if (_types == null)
                        {
                            _types = GetTypesWithEnsuringReferencedAssemblies();
                        }
                    }
                }
                return _types.ToList();
            }
        }

        static List<Type> GetTypesWithEnsuringReferencedAssemblies()
        {
            return LoadAllAssemblies().SelectMany(t => t.GetTypes()).Distinct().ToList();
        }

        static List<Assembly> LoadAllAssemblies(bool includeFramework = false)
        {
            // Keyed by FullName, so an assembly reached through several references is stored once.
            var loaded = new ConcurrentDictionary<string, Assembly>();

            //Load alrady loaded assemblies into to the dictionary
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => (includeFramework || IsNotFrameworkAssembly(a.FullName)) && !loaded.ContainsKey(a.FullName)))
            {
                loaded.TryAdd(assembly.FullName, assembly);
            }

            //Check for referenced assemblies that is not loaded
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => IsNotFrameworkAssembly(a.FullName)))
            {
                EnsureReferencedAssemblyLoaded(assembly);
            }

            //Recursive method to ensure referenced assemblies is loaded
            void EnsureReferencedAssemblyLoaded(Assembly assembly)
            {
                foreach (var reference in assembly.GetReferencedAssemblies()
                    .Where(a => (includeFramework || IsNotFrameworkAssembly(a.FullName)) && !loaded.ContainsKey(a.FullName)))
                {
                    // Assembly.Load throws if a referenced assembly cannot be found, and that
                    // exception reaches whoever read AllTypes.
                    var referencedAssembly = Assembly.Load(reference);
                    EnsureReferencedAssemblyLoaded(referencedAssembly);
                    // Stored only after its own references have been walked, so deeper assemblies
                    // enter the dictionary first.
                    loaded.TryAdd(reference.FullName, referencedAssembly);
                }
            }


            return loaded.Select(l => l.Value).Distinct().ToList();

        }

        internal static bool IsNotFrameworkAssembly(string assemblyName)
        {
            return !assemblyName.StartsWith("Microsoft.") && !assemblyName.StartsWith("System.") && !assemblyName.StartsWith("Newtonsoft.") && assemblyName != "netstandard";
        }
    }
}
