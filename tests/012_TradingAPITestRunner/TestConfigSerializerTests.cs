/*
 * Checks that TestConfigSerializer writes a TestConfig to the per-user settings location and loads
 * the same values back, and that loading from a path with no file gives the default values instead
 * of failing.
 */
using System.IO;
using TradingAPITestRunner;
using Xunit;

namespace Tests.TradingAPITestRunner
{
    public class TestConfigSerializerTests
    {
        [Fact]
        public void SettingsSavedInTheUsersFolderLoadBack()
        {
            // For the length of the block, XDG_CONFIG_HOME points at a new temporary folder, so
            // the parameterless serializer saves and loads there.
            using (new TemporarySettingsFolder())
            {
                new TestConfigSerializer().Save(new TestConfig
                {
                    PluginDirectory = "/plugins/a",
                    ConnectionString = "user=u",
                    Timeout = 7,
                    TestCases = new[] { "Suite.Test" },
                    Symbols = new[] { new TestSymbol { UserInput = { OriginalUserInput = "ES" }, PriceScale = 100 } },
                });

                var loaded = new TestConfigSerializer().Load();
                Assert.Equal("/plugins/a", loaded.PluginDirectory);
                Assert.Equal("user=u", loaded.ConnectionString);
                Assert.Equal(7, loaded.Timeout);
                Assert.Equal(new[] { "Suite.Test" }, loaded.TestCases);
                Assert.Equal("ES", loaded.Symbols[0].UserInput.OriginalUserInput);
                Assert.Equal(100, loaded.Symbols[0].PriceScale);
            }
        }

        [Fact]
        public void MissingFileGivesDefaults()
        {
            // A random name under the temp folder names a file that does not exist yet, so Load
            // takes its missing-file path.
            var loaded = new TestConfigSerializer(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).Load();
            Assert.Equal(10, loaded.Timeout); // seconds, as BaseTestAction reads it
            Assert.Equal(string.Empty, loaded.ConnectionString);
            Assert.Null(loaded.PluginDirectory);
        }
    }
}
