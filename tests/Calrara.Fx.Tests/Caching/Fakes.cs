/*
 * Test doubles for the caching tests: an extension list holding only the given current extension,
 * a clock whose time the tests set, and Make, which builds memory caches on an optional clock and
 * synchronized nodes that share the given message bus and extension id.
 */
using Calrara.Fx.Caching;
using Calrara.Fx.Models.Deployments;
using Calrara.Fx.Tenant;
using CalraraStubs.Host;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Internal;
using Microsoft.Extensions.Logging.Abstractions;

namespace Calrara.Fx.Tests.Caching
{
    internal class Extensions(CalraraExtension current) : ICalraraExtensions
    {
        public CalraraExtension Current => current;
        public IList<CalraraExtension> All => [current];
    }

    internal class TestClock : ISystemClock
    {
        public DateTimeOffset UtcNow { get; set; } = DateTimeOffset.UtcNow;
    }

    internal static class Make
    {
        public static MemoryCache MemoryCache(ISystemClock clock = null) => new(new MemoryCacheOptions { Clock = clock });

        public static CalraraSynchronizedMemoryCache Node(InMemoryMessageBusFactory bus, Guid extensionId) =>
            new(MemoryCache(), bus, extensionId, NullLogger<CalraraSynchronizedMemoryCache>.Instance, null);
    }
}
