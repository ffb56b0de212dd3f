/*
 * Checks that values written through Settings reach preferences.json and read back unchanged after
 * Preferences reloads that file, which is how an app restart looks. The constructor touches
 * DataDirectory first so the host data directory and HOME are set before Settings is used.
 */
using System.IO;
using System.Reflection;
using Microsoft.Maui.Storage;
using Xunit;

namespace VallaTro.Tests
{
    public class SettingsTests
    {
        public SettingsTests()
        {
            _ = TestEnvironment.DataDirectory;
        }

        /// <summary>preferences.json を読み直す（アプリ再起動と同じ）</summary>
        static void ReloadPreferences()
        {
            // Reload is private and static, so it is invoked through reflection with no target and
            // no arguments.
            typeof(Preferences).GetMethod("Reload", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        }

        [Fact]
        public void ValuesSurviveReload()
        {
            Settings.SetIsTermAgreed(true);
            Settings.SetIsWalkThrough(1);
            Settings.SetDeviceAuth(true);
            Settings.SetCloseErrorCode("WA0060_2004");

            ReloadPreferences();

            Assert.True(Settings.IsTermAgreed());
            Assert.Equal(1, Settings.GetIsWalkThrough());
            // The flag stored as true reads back as the string "ON".
            Assert.Equal("ON", Settings.GetDeviceAuthString());
            Assert.Equal("WA0060_2004", Settings.GetCloseErrorCode());
            // The raw file is read as well, showing the value was written to disk and not only
            // kept in memory.
            Assert.Contains("WA0060_2004", File.ReadAllText(Path.Combine(TestEnvironment.DataDirectory, "preferences.json")));
        }
    }
}
