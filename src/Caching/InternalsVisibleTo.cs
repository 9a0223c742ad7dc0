using System.Runtime.CompilerServices;

// The tests reach the internal provider and the internal constructor of the targeted cache.
[assembly: InternalsVisibleTo("Calrara.Fx.Tests")]
