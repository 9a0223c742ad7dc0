using Calrara.Fx.Models.VersionedLayouts;
using Xunit;

namespace Calrara.Fx.Tests.VersionedLayouts
{
    public class VersionedLayoutIdTests
    {
        [Fact]
        public void EqualValuesFindTheSameDictionaryEntry()
        {
            var mappings = new Dictionary<VersionedLayoutId, string> { [new VersionedLayoutId { Value = 7 }] = "seven" };

            Assert.Equal("seven", mappings[new VersionedLayoutId { Value = 7 }]);
            Assert.False(mappings.ContainsKey(new VersionedLayoutId { Value = 8 }));
        }
    }
}
