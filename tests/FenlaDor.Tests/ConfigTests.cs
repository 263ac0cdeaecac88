/*
 * Round-trips settings through App.SaveConfig and App.ReadConfig, then checks that unparseable
 * file content leaves the current App.Config object in place and that saving to a directory path
 * reports failure.
 */
using System.IO;
using Xunit;

namespace FenlaDor.Tests
{
    public class ConfigTests
    {
        [Fact]
        public void SettingsSurviveSaveAndRead()
        {
            App.Config = new App.AppConfig() { ListenPort = 7001, SaveLog = false, SaveMode = 2 };
            Assert.True(App.SaveConfig());
            App.Config = new App.AppConfig();
            App.ReadConfig();
            Assert.Equal(7001, App.Config.ListenPort);
            Assert.False(App.Config.SaveLog);
            Assert.Equal(2, App.Config.SaveMode);

            var current = App.Config;
            File.WriteAllText(App.ConfigPath, "{ not json");
            App.ReadConfig();
            Assert.Same(current, App.Config);

            var path = App.ConfigPath;
            App.ConfigPath = Path.GetTempPath();
            Assert.False(App.SaveConfig());
            // App.ConfigPath is static, so it is restored for any test that runs afterward.
            App.ConfigPath = path;
        }
    }
}
