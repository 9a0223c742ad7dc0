/*
 * Checks the typed read that SettingsServiceBase adds over the untyped GetSettingValueAsync. The
 * stub returns a dictionary for "sample" and null for any other key, so one call yields Sample,
 * one yields the int default and one fails.
 */
using Calrara.Fx.Settings;
using Xunit;

namespace Calrara.Fx.Tests.Settings
{
    public class SettingsServiceBaseTests
    {
        private class Sample
        {
            public string Name { get; set; }
        }

        private class FixedSettings : SettingsServiceBase
        {
            public override ValueTask<object> GetSettingValueAsync(string key) =>
                ValueTask.FromResult<object>(key == "sample" ? new Dictionary<string, object> { ["Name"] = "x" } : null);
        }

        [Fact]
        public async Task TypedReadConvertsThroughJsonAndGivesDefaultWhenMissing()
        {
            var settings = new FixedSettings();

            Assert.Equal("x", (await settings.GetSettingValueAsync<Sample>("sample")).Name);
            Assert.Equal(0, await settings.GetSettingValueAsync<int>("missing"));
            // An empty key is refused with ArgumentNullException. It does not fall through to the
            // stub as a missing key, which would have given 0.
            await Assert.ThrowsAsync<ArgumentNullException>(() => settings.GetSettingValueAsync<int>("").AsTask());
        }
    }
}
